/*
 * Wraps either a 2D line segment or a 2D circular arc behind one type, so callers can intersect,
 * measure distance, pick a point on, or draw a boundary piece without checking its kind. Each
 * method branches on isLine and forwards to the matching geometry object, while the unused field
 * stays null. Every instance takes its id from one static counter shared by all instances.
 */
using Autodesk.AutoCAD.Geometry;

namespace Alvolor.Hatches
{
    public class WraperEntity
    {
        public readonly LineSegment2d lineSegment;
        public readonly CircularArc2d arcSegment;
        /// <summary>
        /// Read, then incremented, on each construction, so the first wrapper gets id 0, the next
        /// 1, and so on.
        /// </summary>
        private static int staticId = 0;
        public readonly int id=0;
        public readonly bool isLine;

        public WraperEntity(LineSegment2d lineSegment2d) 
        {
            lineSegment = lineSegment2d;
            isLine = true;
            id = staticId ++;
        }
        public WraperEntity(CircularArc2d circularArc2d) 
        { 
            arcSegment = circularArc2d;
            isLine = false;
            id = staticId++;
        }

        public Point2d[] IntersectWith(LinearEntity2d lineEntity)
        {
            if (isLine)
            {
                return lineSegment.IntersectWith(lineEntity);
            }
            else
            {
                var res = arcSegment.IntersectWith(lineEntity);
                // A null result means no crossing and is passed back unchanged, so callers must
                // handle null.
                if (res == null)
                    return res;

                // A result whose second point is exactly (0,0) is treated as a single intersection
                // and trimmed to one point, so a real crossing at the origin is dropped.
                // This host returns a single point as an array of one.
                if (res.Length > 1 && res[1].X == 0 && res[1].Y == 0)
                {
                    Point2d first = res[0];
                    res = new Point2d[1];
                    res[0] = first;
                }

                return res;
            }
        }

        public Point2d GetRandomPoint()
        {
            if (isLine)
            {
                return lineSegment.PointOnLine;
            }
            else
            {
                // The direction is the arc's start angle plus 0.1 degree, for example 0 rad
                // becomes 0.1°, converted back to radians.
                double rad = arcSegment.StartAngle;
                double deg = Helper.RadToDegree(rad);
                deg = deg + 0.1;
                rad = Helper.DegreeToRad(deg);

                Vector2d v = Vector2d.XAxis.RotateBy(rad);

                // An unbounded line through the centre crosses the full circle twice, and res[0]
                // is whichever crossing the library lists first.
                Line2d line2d = new Line2d(arcSegment.Center, v);
                var res = arcSegment.IntersectWith(line2d);
                return res[0];
            }
        }

        public double GetDistanceTo(Line2d line2d)
        {
            if (isLine)
            {
                return lineSegment.GetDistanceTo(line2d);
            }
            else
            {
                return arcSegment.GetDistanceTo(line2d);
            }
        }

        public double GetDistanceTo(Point2d point2d)
        {
            if (isLine)
            {
                return lineSegment.GetDistanceTo(point2d);
            }
            else
            {
                return arcSegment.GetDistanceTo(point2d);
            }
        }

        public void Draw()
        {
            if (this.isLine)
            {
                Helper.DrawLine(Helper.ToPoint3d_Em(lineSegment.StartPoint),
                    Helper.ToPoint3d_Em(lineSegment.EndPoint));
            }
            else
            {
                // The arc's start and end angles are passed on in radians, as the arc stores them.
                Helper.DrawArc(Helper.ToPoint3d_Em(arcSegment.Center),
                    arcSegment.Radius, arcSegment.StartAngle, arcSegment.EndAngle);
            }
        }
    }
}
