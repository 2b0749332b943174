using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.Common
{
    /// <summary>
    /// Draws helices in model space: the sweep paths of arc pipe segments and of pipe joints
    /// (SewageHelpers/Geometry).
    /// </summary>
    public static class CADHelixHelper
    {
        /// <summary>
        /// The arc from start to end with the given bulge (in plan) as a helix around the arc's
        /// centre, rising from start's height to end's.
        /// </summary>
        public static Helix DrawHelix(TransactionWrapper tw, Point3d start, Point3d end, double bulge)
        {
            var chord = new Vector2d(end.X - start.X, end.Y - start.Y);
            // Swept angle of the arc, positive counterclockwise.
            var sweep = 4 * Math.Atan(bulge);
            var radius = chord.Length / (2 * Math.Sin(Math.Abs(sweep) / 2));
            var left = new Vector2d(-chord.Y, chord.X).GetNormal();
            var centre = new Point2d((start.X + end.X) / 2, (start.Y + end.Y) / 2) + left * (chord.Length / 2 / Math.Tan(sweep / 2));
            return CreateHelix(tw, new Point3d(centre.X, centre.Y, start.Z), start, radius, Math.Abs(sweep) / (2 * Math.PI), end.Z - start.Z,
                bulge > 0 ? HelixDirection.Counterclockwise : HelixDirection.Clockwise);
        }

        /// <summary>
        /// A helix of the given radius and turns from start, around the centre of the circle
        /// through start, mid and end (the middle of start and end when they are on one line).
        /// </summary>
        public static Helix DrawHelixInTurns(TransactionWrapper tw, Point3d start, Point3d end, Point3d mid, double turns, double radius, HelixDirection direction)
        {
            double ax = start.X, ay = start.Y, bx = mid.X, by = mid.Y, cx = end.X, cy = end.Y;
            double d = 2 * (ax * (by - cy) + bx * (cy - ay) + cx * (ay - by));
            Point2d centre;
            if (Math.Abs(d) < 1e-12)
                centre = new Point2d((ax + cx) / 2, (ay + cy) / 2);
            else
            {
                double a2 = ax * ax + ay * ay, b2 = bx * bx + by * by, c2 = cx * cx + cy * cy;
                centre = new Point2d((a2 * (by - cy) + b2 * (cy - ay) + c2 * (ay - by)) / d,
                                     (a2 * (cx - bx) + b2 * (ax - cx) + c2 * (bx - ax)) / d);
            }
            return CreateHelix(tw, new Point3d(centre.X, centre.Y, start.Z), start, radius, turns, end.Z - start.Z, direction);
        }

        private static Helix CreateHelix(TransactionWrapper tw, Point3d axisPoint, Point3d start, double radius, double turns, double height, HelixDirection direction)
        {
            var helix = tw.CreateEntity<Helix>();
            helix.Constrain = ConstrainType.Height;
            helix.SetAxisPoint(axisPoint, false);
            helix.StartPoint = start;
            helix.BaseRadius = radius;
            helix.TopRadius = radius;
            helix.Turns = turns;
            helix.Height = height;
            helix.Twist = direction == HelixDirection.Counterclockwise;
            helix.CreateHelix();
            return helix;
        }
    }
}
