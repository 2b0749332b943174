using System;
using System.Collections.Generic;
using _draviTix.Models.NAS.Models.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;

namespace _draviTix.Models.Drawing.Drawers
{
    /// <summary> Draws a NAS outline (its segments) as one polyline. </summary>
    public static class PolylineDrawer
    {
        /// <summary>
        /// A polyline in model space on the layer, through the segments' points in order (a point
        /// shared by two segments once); an arc segment becomes a bulge. When the last point meets
        /// the first, the polyline is closed.
        /// </summary>
        public static Polyline Create(TransactionWrapper tw, string layer, System.Drawing.Color color, List<NASSegment> segments)
        {
            var vertices = new List<PolylineVertex<Point2d>>();
            foreach (var segment in segments)
            {
                var points = segment.Points;
                for (int i = 0; i < points.Count - 1; i++)
                {
                    var point = new Point2d(points[i].X, points[i].Y);
                    // A segment starting where the last ended does not repeat the point.
                    if (i == 0 && vertices.Count > 0 && vertices[vertices.Count - 1].Point.IsEqualTo(point))
                        vertices.RemoveAt(vertices.Count - 1);
                    double bulge = segment.IsArc ? GetBulge(points[0], points[1], points[2]) : 0.0;
                    vertices.Add(new PolylineVertex<Point2d>(point, bulge));
                    if (segment.IsArc)
                        break;
                }
                var last = points[points.Count - 1];
                vertices.Add(new PolylineVertex<Point2d>(new Point2d(last.X, last.Y)));
            }

            var polyline = tw.CreateEntity<Polyline>(layer);
            polyline.Color = Autodesk.AutoCAD.Colors.Color.FromColor(color);
            bool closed = vertices.Count > 2 && vertices[0].Point.IsEqualTo(vertices[vertices.Count - 1].Point);
            if (closed)
                vertices.RemoveAt(vertices.Count - 1);
            polyline.AddPoints(vertices);
            polyline.Closed = closed;
            return polyline;
        }

        /// <summary>
        /// The bulge of the arc from start through mid to end: tan of a quarter of its angle,
        /// positive when it turns counterclockwise.
        /// </summary>
        static double GetBulge(MyUtilities.Geometry.Point2d start, MyUtilities.Geometry.Point2d mid, MyUtilities.Geometry.Point2d end)
        {
            double ax = start.X - mid.X, ay = start.Y - mid.Y, bx = end.X - mid.X, by = end.Y - mid.Y;
            // The angle at the middle point is half the angle of the arc's other side.
            double angleAtMid = Math.Abs(Math.Atan2(ax * by - ay * bx, ax * bx + ay * by));
            double arcAngle = 2 * (Math.PI - angleAtMid);
            double cross = (end.X - start.X) * (mid.Y - start.Y) - (end.Y - start.Y) * (mid.X - start.X);
            return (cross < 0 ? 1 : -1) * Math.Tan(arcAngle / 4);
        }
    }

    public static class HatchHelper
    {
        /// <summary>
        /// Fills the hatch (already in the drawing) solid in the colour, bounded by the polyline.
        /// When the outline cannot be hatched, the hatch is erased and null returned.
        /// </summary>
        public static Hatch TryCreateHatch(TransactionWrapper tw, ObjectId polylineId, System.Drawing.Color color, Hatch hatch)
        {
            try
            {
                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                hatch.Color = Autodesk.AutoCAD.Colors.Color.FromColor(color);
                hatch.AppendLoop(HatchLoopTypes.Outermost, new ObjectIdCollection(new[] { polylineId }));
                hatch.EvaluateHatch(true);
                return hatch;
            }
            catch (Exception)
            {
                hatch.Erase();
                return null;
            }
        }
    }
}
