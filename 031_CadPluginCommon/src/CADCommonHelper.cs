using System.Collections.Generic;

using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.Common
{
    public static class CADCommonHelper
    {
        /// <summary>
        /// The points of the line through the given points moved sideways by offset: a positive
        /// offset goes to the right of the direction of travel, a negative one to the left. Inner
        /// points sit where the two moved segments meet.
        /// </summary>
        public static List<Point2d> CreateOffsetPoints(IList<Point2d> points, double offset)
        {
            var result = new List<Point2d>();
            for (int i = 0; i < points.Count; i++)
            {
                var v = OffsetVector(points, i, offset);
                result.Add(new Point2d(points[i].X + v.X, points[i].Y + v.Y));
            }
            return result;
        }

        /// <summary> As for 2d points, moved in the XY plane; each point keeps its Z. </summary>
        public static List<Point3d> CreateOffsetPoints(IList<Point3d> points, double offset)
        {
            var flat = new List<Point2d>();
            foreach (var p in points)
                flat.Add(new Point2d(p.X, p.Y));
            var result = new List<Point3d>();
            for (int i = 0; i < flat.Count; i++)
            {
                var v = OffsetVector(flat, i, offset);
                result.Add(new Point3d(points[i].X + v.X, points[i].Y + v.Y, points[i].Z));
            }
            return result;
        }

        private static Vector2d OffsetVector(IList<Point2d> points, int i, double offset)
        {
            var before = RightNormal(points, i, -1);
            var after = RightNormal(points, i, 1);
            if (before == null && after == null)
                return new Vector2d(0, 0);
            if (before == null || after == null)
                return (before ?? after).Value * offset;

            // The meeting point of the two moved segments lies along the sum of their normals,
            // offset / cos(half the turn) away; a full turn back keeps the plain normal.
            var n1 = before.Value;
            var n2 = after.Value;
            double dot = n1.X * n2.X + n1.Y * n2.Y;
            if (1 + dot < 1e-9)
                return n1 * offset;
            return (n1 + n2) * (offset / (1 + dot));
        }

        /// <summary> The unit normal to the right of the segment before (-1) or after (1) point i. </summary>
        private static Vector2d? RightNormal(IList<Point2d> points, int i, int side)
        {
            int j = i + side;
            while (j >= 0 && j < points.Count)
            {
                var d = side > 0 ? points[j] - points[i] : points[i] - points[j];
                if (d.Length > 1e-12)
                    return new Vector2d(d.Y, -d.X) / d.Length;
                j += side;
            }
            return null;
        }
    }
}
