/*
 * Stateless numeric helpers: degree–radian conversion through one shared factor, a direction
 * angle, the height at an XY position on a plane through three 3D points, slopes as drop over
 * horizontal distance, the center of a circle through three points, and a bulge factor from a
 * sweep angle.
 */
using System;

namespace MyUtilities.Helpers
{
    using Geometry;

    public class Calculations
    {
        #region Properties

        /// <summary>
        /// Degrees per radian, about 57.2958.
        /// </summary>
        private static double radianDegrees = 180 / Math.PI;

        #endregion Properties

        /// <summary>
        /// Parameters run x1, x2, y1, y2. Atan keeps the result within ±π/2, so (0,0) to (−1,−1)
        /// gives π/4 like (1,1) does, and equal X returns π/2 whatever dy is.
        /// </summary>
        public static double AngleBetweenPointsRAD(double x1, double x2, double y1, double y2)
        {
            x2 = x2 - x1;
            x1 = 0;

            y2 = y2 - y1;
            y1 = 0;

            if (x2 == 0)
            {
                return (Math.PI / 2);
            }

            return Math.Atan(y2 / x2);
        }

        public static double DegreesToRadians(double deg)
        {
            return deg / radianDegrees;
        }

        public static double RadiansToDegrees(double rad)
        {
            return rad * radianDegrees;
        }

        /// <summary>
        /// Solves a(x − p1.X) + b(y − p1.Y) + c(z − p1.Z) = 0 for z, with (a,b,c) the normal; a
        /// vertical plane has c 0 and divides by zero.
        /// </summary>
        public static double PointHeightInPlane(Point3d p1, Point3d p2, Point3d p3, Point2d current)
        {
            Vector3d side1 = p1.GetVectorTo(p2);
            Vector3d side2 = p1.GetVectorTo(p3);
            Vector3d normal = side1.CrossProduct(side2);

            var a = normal.X;
            var b = normal.Y;
            var c = normal.Z;

            var x = p1.X;
            var y = p1.Y;
            var z = p1.Z;

            var currentX = current.X;
            var currentY = current.Y;

            return (a * x + b * y + c * z - a * currentX - b * currentY) / c;
        }

        public static double PointHeightIn3dTriangle(
            double p1x, double p1y, double p1z,
            double p2x, double p2y, double p2z,
            double p3x, double p3y, double p3z,
            double currentX, double currentY) 
        {
            var s1x = p2x - p1x;
            var s1y = p2y - p1y;
            var s1z = p2z - p1z;

            var s2x = p3x - p1x;
            var s2y = p3y - p1y;
            var s2z = p3z - p1z;

            var bx = currentX;
            var by = currentY;

            // Solves current − p1 = fac·s1 + gac·s2 in XY, then mixes Z the same way; p1 (0,0,0),
            // p2 (1,0,1), p3 (0,1,2) and current (0.5,0.5) give 1.5.
            var vAngle = s2x/s2y;

            var fac = (bx - p1x - (by - p1y) * vAngle)/(s1x - s1y * vAngle);
            var gac = (by - p1y - s1y * fac) / s2y;

            return p1z + (fac) * s1z + (gac) * s2z; 
        }

        public static double GetSlope(Point3d p1, Point3d p2)
        {
            Vector2d vector = new Point2d(p1.X, p1.Y).GetVectorTo(new Point2d(p2.X, p2.Y));

            var length = vector.Length;

            //If the vector is zero the points are the same
            //return NaN
            if (length == 0)
            {
                return double.NaN;
            }

            // Positive when p1 is higher: p1 (0,0,10) and p2 (3,4,5) give 5/5 = 1.
            return (p1.Z - p2.Z) / (length);
        }

        public static double GetSlope(Vector3d v)
        {
            Vector2d vector = new Vector2d(v.X, v.Y);

            var length = vector.Length;

            //If the vector is zero use a tiny length instead
            if (length == 0)
            {
                length = 0.000001;
            }

            // The minus makes the vector from p1 to p2 agree with GetSlope(p1, p2): (3,4,−5) gives
            // 1, and a vertical vector gives −v.Z × 1000000.
            return -v.Z / (length);
        }

        public static double GetAngleUserTextAdjustedRad(Vector2d v1)
        {
            Vector2d v2 = new Vector2d(1, 0);

            return v2.GetAngleRad(v1);
        }

        public static Point2d GetArcCenter(Point2d p1, Point2d p2, Point2d p3)
        {
            return GetArcCenter(p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y);
        }

        public static Point2d GetArcCenter(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            double y = 0.0;

            y = (x1 - x2) * (x1 * x1 - x3 * x3 + y1 * y1 - y3 * y3) - (x1 - x3) * (x1 * x1 - x2 * x2 + y1 * y1 - y2 * y2);
            // This is zero for collinear points, leaving y infinite or NaN, which the checks below
            // turn into an ArithmeticException; (1,0), (0,1), (−1,0) give y = 0/4 = 0 and x 0.
            y /= 2 * ((y1 - y3) * (x1 - x2) - (x1 - x3) * (y1 - y2));

            // Divides by x1 - x2, or by x1 - x3 when the first two points share the same X.
            double x = (x1 == x2)
                ? (x1 * x1 - x3 * x3 + y1 * y1 - y3 * y3 - 2 * y * (y1 - y3)) / (2 * (x1 - x3))
                : (x1 * x1 - x2 * x2 + y1 * y1 - y2 * y2 - 2 * y * (y1 - y2)) / (2 * (x1 - x2));

            if (double.IsInfinity(y) || double.IsNaN(y))
            {
                throw new ArithmeticException("Not possible to create a circle!");
            }
            if (double.IsInfinity(x) || double.IsNaN(x))
            {
                throw new ArithmeticException("Not possible to create a circle!");
            }

            return new Point2d(x, y);
        }

        public static double GetBulge(double deltaAngleRad)
        {
            // The sign is dropped; a half turn, π, gives 1.
            return Math.Tan(Math.Abs(deltaAngleRad) / 4);
        }
    }
}
