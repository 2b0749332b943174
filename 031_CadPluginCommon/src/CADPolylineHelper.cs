using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.Common
{
    public static class CADPolylineHelper
    {
        /// <summary>
        /// Points from start to end along the segment with the given bulge (straight for 0),
        /// about step apart, with Z running evenly from startZ to endZ; both ends included.
        /// </summary>
        public static IEnumerable<Point3d> Interpolate(Point2d start, Point2d end, double bulge, double startZ, double endZ, double step = 0.1)
        {
            double length = SegmentLength(start, end, bulge);
            int count = Math.Max(1, (int)Math.Ceiling(length / step));
            var points = new List<Point3d>();
            for (int i = 0; i <= count; i++)
            {
                double f = (double)i / count;
                var p = PointAt(start, end, bulge, f);
                points.Add(new Point3d(p.X, p.Y, startZ + (endZ - startZ) * f));
            }
            return points;
        }

        /// <summary>
        /// The vertex points of a polyline (2d ones at their elevation), a 2d or 3d polyline, or
        /// a line; null for other entities.
        /// </summary>
        public static IEnumerable<Point3d> GetPoints(Entity entity, Transaction tr)
        {
            switch (entity)
            {
                case Polyline pl:
                    return Enumerable.Range(0, pl.NumberOfVertices)
                        .Select(i => pl.GetPoint2dAt(i)).Select(p => new Point3d(p.X, p.Y, pl.Elevation)).ToList();
                case Polyline3d pl3d:
                    var points3d = new List<Point3d>();
                    foreach (ObjectId id in pl3d)
                        points3d.Add(((PolylineVertex3d)tr.GetObject(id, OpenMode.ForRead)).Position);
                    return points3d;
                case Polyline2d pl2d:
                    var points2d = new List<Point3d>();
                    foreach (ObjectId id in pl2d)
                        points2d.Add(((Vertex2d)tr.GetObject(id, OpenMode.ForRead)).Position);
                    return points2d;
                case Line line:
                    return new[] { line.StartPoint, line.EndPoint };
                default:
                    return null;
            }
        }

        /// <summary> Replaces all vertices of the 3d polyline by the given points. </summary>
        public static void ReplacePoints(Polyline3d pl, Transaction tr, params Point3d[] points)
        {
            if (!pl.IsWriteEnabled)
                pl.UpgradeOpen();
            var old = new List<ObjectId>();
            foreach (ObjectId id in pl)
                old.Add(id);
            foreach (var p in points)
            {
                var vertex = new PolylineVertex3d(p);
                pl.AppendVertex(vertex);
                tr.AddNewlyCreatedDBObject(vertex, true);
            }
            foreach (var id in old)
                tr.GetObject(id, OpenMode.ForWrite).Erase();
        }

        /// <summary>
        /// The vertices with one more inserted at the given 2d distance from the start; the
        /// segment it falls on is split in two, each part keeping its share of the arc. index is
        /// set to the new vertex's position, and stays as it was (with the vertices returned
        /// unchanged) when the distance is not inside the polyline.
        /// </summary>
        public static IEnumerable<PolylineVertex<Point2d>> SplitPolylineAtDistances2d(IEnumerable<PolylineVertex<Point2d>> vertices, ref int index, double distance)
        {
            var list = vertices.ToList();
            double walked = 0;
            for (int k = 0; k + 1 < list.Count; k++)
            {
                var a = list[k];
                var b = list[k + 1];
                double length = SegmentLength(a.Point, b.Point, a.Bulge);
                if (distance > walked && distance < walked + length)
                {
                    double f = (distance - walked) / length;
                    double angle = 4 * Math.Atan(a.Bulge);
                    var point = PointAt(a.Point, b.Point, a.Bulge, f);
                    var result = list.Take(k).ToList();
                    result.Add(new PolylineVertex<Point2d>(a.Point, Math.Tan(angle * f / 4), a.StartWidth, a.EndWidth));
                    result.Add(new PolylineVertex<Point2d>(point, Math.Tan(angle * (1 - f) / 4), a.StartWidth, a.EndWidth));
                    result.AddRange(list.Skip(k + 1));
                    index = k + 1;
                    return result;
                }
                walked += length;
            }
            return list;
        }

        private static double SegmentLength(Point2d a, Point2d b, double bulge)
        {
            double chord = a.GetDistanceTo(b);
            if (Math.Abs(bulge) < 1e-12 || chord < 1e-12)
                return chord;
            double angle = 4 * Math.Atan(bulge);
            double radius = chord / (2 * Math.Sin(Math.Abs(angle) / 2));
            return radius * Math.Abs(angle);
        }

        /// <summary> The point at fraction f of the segment's length (an arc for a bulge). </summary>
        private static Point2d PointAt(Point2d a, Point2d b, double bulge, double f)
        {
            if (Math.Abs(bulge) < 1e-12)
                return new Point2d(a.X + (b.X - a.X) * f, a.Y + (b.Y - a.Y) * f);
            double angle = 4 * Math.Atan(bulge);
            double chord = a.GetDistanceTo(b);
            // The centre is off the chord's middle towards the left for a counter-clockwise arc.
            double d = chord / (2 * Math.Tan(angle / 2));
            var mid = new Point2d((a.X + b.X) / 2, (a.Y + b.Y) / 2);
            var left = new Vector2d(-(b.Y - a.Y) / chord, (b.X - a.X) / chord);
            var center = mid + left * d;
            double t = angle * f;
            double vx = a.X - center.X, vy = a.Y - center.Y;
            return new Point2d(center.X + vx * Math.Cos(t) - vy * Math.Sin(t), center.Y + vx * Math.Sin(t) + vy * Math.Cos(t));
        }
    }
}
