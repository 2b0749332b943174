using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SharedUtilities.Geometry.PointCheck
{
    /// <summary> The outcome of a point check: inside or not, the tested point and the closest point on the outline. </summary>
    public class PointInsideCheckResult
    {
        public bool IsInside { get; set; }
        public Point3d TestPoint { get; set; }
        public Point3d ClosestPoint { get; set; }
    }

    /// <summary>
    /// Tests points against closed polylines (in the XY plane). The polylines' outlines, with arcs
    /// followed in short chords, are kept for the next tests of the same polyline until Dispose.
    /// </summary>
    public class PointLocationCheck : IDisposable
    {
        private readonly Dictionary<ObjectId, List<Point2d>> outlines = new Dictionary<ObjectId, List<Point2d>>();

        public PointInsideCheckResult CheckIsInside(Polyline pl, Point3d point)
        {
            if (pl.ObjectId.IsNull || !outlines.TryGetValue(pl.ObjectId, out var outline))
            {
                outline = GetOutline(pl);
                if (!pl.ObjectId.IsNull)
                    outlines[pl.ObjectId] = outline;
            }

            // Even-odd rule: a ray to +X crosses the outline an odd number of times from inside.
            bool inside = false;
            for (int i = 0, j = outline.Count - 1; i < outline.Count; j = i++)
            {
                Point2d a = outline[i], b = outline[j];
                if ((a.Y > point.Y) != (b.Y > point.Y)
                    && point.X < (b.X - a.X) * (point.Y - a.Y) / (b.Y - a.Y) + a.X)
                    inside = !inside;
            }
            return new PointInsideCheckResult
            {
                IsInside = inside,
                TestPoint = point,
                ClosestPoint = pl.GetClosestPointTo(new Point3d(point.X, point.Y, pl.Elevation), false),
            };
        }

        static List<Point2d> GetOutline(Polyline pl)
        {
            var outline = new List<Point2d>();
            int count = pl.Closed ? pl.NumberOfVertices : pl.NumberOfVertices - 1;
            for (int i = 0; i < count; i++)
            {
                outline.Add(pl.GetPoint2dAt(i));
                if (pl.GetBulgeAt(i) == 0)
                    continue;
                for (int k = 1; k < 16; k++)
                {
                    var p = pl.GetPointAtParameter(i + k / 16.0);
                    outline.Add(new Point2d(p.X, p.Y));
                }
            }
            return outline;
        }

        public void Dispose()
        {
            outlines.Clear();
        }
    }
}
