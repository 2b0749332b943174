/*
 * Solves circle problems in the plane: the tangent points from an outside point, the line y = kx +
 * n through two points, and where a line meets a circle. The tangent and intersection methods
 * shift every point by minus the circle center, solve with the circle at the origin, then add the
 * center back. GetIntersectionArcLine treats an ArithmeticException from GetLine as the sign of a
 * vertical line and solves x = constant instead. GetIntersectionArcPoint calls it with the line
 * through the center and the given point.
 */
namespace MyUtilities.Geometry
{
    using System;

    public class GeometryCalculation
    {
        #region Methods

        public static Tuple<Point2d, Point2d> GetTangentPointsWithPoint(Point2d circleCenter, double circleRadius, Point2d outsidePoint)
        {
            var d = circleCenter.GetVectorTo(outsidePoint).Length;
            // A point within 0.00001 of the circle is its own tangent point, so it is returned as
            // both items.
            if (d.AreEqual(circleRadius, 0.00001))
            {
                return new Tuple<Point2d, Point2d>(outsidePoint, outsidePoint);
            }

            // Inside the circle no tangent exists, and K below would be negative.
            if (d < circleRadius)
            {
                throw new NotSupportedException("OutsidePoint must not be inside circle!");
            }

            //create point referenced to the origin
            Vector2d offset = circleCenter.GetAsVector();
            Point2d center = circleCenter.Add(offset.Negate());
            Point2d external = outsidePoint.Add(offset.Negate());

            var R = circleRadius;

            // K is the squared tangent length, |external|² − R²; for R 1 and external (2,0) it is
            // 3.
            var K = external.X * external.X + external.Y * external.Y - R * R;

            // Slopes of the two tangent lines through external.
            var tan1 = (external.X * external.Y + R * Math.Sqrt(K)) / (external.X * external.X - R * R);
            var tan2 = (external.X * external.Y - R * Math.Sqrt(K)) / (external.X * external.X - R * R);

            var cot1 = -1 / tan1;
            var cot2 = -1 / tan2;

            var i1 = external.Y - tan1 * external.X;
            var i2 = external.Y - tan2 * external.X;

            // Each tangent point is taken from external and the radius directly, so vertical or
            // horizontal tangents also work.
            // E.g. R 1 and external (2,0) give (0.5, -0.866) and (0.5, 0.866).
            var icot1 = center.Y - cot1 * center.X;
            var icot2 = center.Y - cot2 * center.X;

            var d2 = external.X * external.X + external.Y * external.Y;
            var x1 = (R * R * external.X + R * Math.Sqrt(K) * external.Y) / d2;
            var x2 = (R * R * external.X - R * Math.Sqrt(K) * external.Y) / d2;

            var y1 = (R * R * external.Y - R * Math.Sqrt(K) * external.X) / d2;
            var y2 = (R * R * external.Y + R * Math.Sqrt(K) * external.X) / d2;

            Point2d result1 = new Point2d(x1, y1);
            Point2d result2 = new Point2d(x2, y2);

            //Add the referenced point to the result
            result1 = result1.Add(offset);
            result2 = result2.Add(offset);

            return new Tuple<Point2d, Point2d>(result1, result2);
        }

        /// <summary>
        /// Writes slope k and intercept n; for p1 (0,1) and p2 (2,5) that gives k 2 and n 1.
        /// </summary>
        public static void GetLine(Point2d p1, Point2d p2, ref double k, ref double n)
        {
            // An X difference under 0.001 counts as vertical; GetIntersectionArcLine catches this
            // exception, and k and n stay unchanged.
            if (Math.Abs(p2.X - p1.X) < 0.001)
            {
                throw new ArithmeticException("Line is vertical! k is infinite.");
            }
            k = (p2.Y - p1.Y) / (p2.X - p1.X);
            n = p1.Y - k * p1.X;
        }

        /// <summary>
        /// Center (0,0), radius 2 and point (3,4) give (1.2,1.6) rather than (−1.2,−1.6); when both
        /// are equally far, p2 is returned.
        /// </summary>
        public static Point2d GetIntersectionArcPoint(
            Point2d circleCenter,
            double radius,
            Point2d point)
        {
            Point2d linePoint1 = circleCenter;
            Point2d linePoint2 = point;

            var tuple = GetIntersectionArcLine(circleCenter, radius, linePoint1, linePoint2);

            var p1 = tuple.Item1;
            var p2 = tuple.Item2;

            var v1 = p1.GetVectorTo(point);
            var v2 = p2.GetVectorTo(point);

            return v1.Length < v2.Length ? p1 : p2;
        }

        public static Tuple<Point2d, Point2d> GetIntersectionArcLine(
            Point2d circleCenter,
            double radius,
            Point2d linePoint1,
            Point2d linePoint2)
        {
            var v = circleCenter.GetAsVector();

            linePoint1 = linePoint1.Add(v.Negate());
            linePoint2 = linePoint2.Add(v.Negate());

            double r = radius;
            // From here r holds the squared radius, while radius keeps the plain value for the
            // vertical case.
            r = r * r;

            double x1 = 0;
            double x2 = 0;
            double y1 = 0;
            double y2 = 0;

            double k = 0;
            double n = 0;

            try
            {
                GetLine(linePoint1, linePoint2, ref k, ref n); // y = kx + n

                // Putting y = kx + n into x² + y² = r² gives a·x² + b·x + c = 0 with these
                // coefficients.
                double a = 1 + k * k;
                double b = 2 * k * n;
                double c = n * n - r;

                var discriminant = b * b - 4 * a * c;
                // A discriminant within 0.00001 of zero is a tangent and yields one point twice; a
                // negative one returns null.
                if (discriminant.AreEqual(0, 0.00001))
                {
                    x1 = -b / (2 * a);
                    y1 = k * x1 + n;

                    x2 = x1;
                    y2 = y1;
                }
                else if (discriminant < 0)
                {
                    return null;
                }
                else
                {
                    // Radius 5 and the line y = 3 give a 1, b 0, c −16 and discriminant 64, so
                    // Item1 is (4,3) and Item2 is (−4,3).
                    var sqD = Math.Sqrt(discriminant);

                    x1 = (-b + sqD) / (2 * a);
                    x2 = (-b - sqD) / (2 * a);

                    // linePoint1.Y − k·linePoint1.X equals the intercept n.
                    y1 = k * x1 + linePoint1.Y - k * linePoint1.X;
                    y2 = k * x2 + linePoint1.Y - k * linePoint1.X;
                }
            }
            catch (ArithmeticException)
            {
                // For the vertical line x = linePoint1.X within radius plus 0.0001, y = ±√(radius²
                // − x²); x 3 and radius 5 give (3,4), then (3,−4).
                if (-radius - 0.0001 < linePoint1.X && linePoint1.X < radius + 0.0001)
                {
                    x1 = x2 = linePoint1.X;
                    y1 = Math.Sqrt(radius * radius - x1 * x1);
                    y2 = -y1;
                }
                else
                {
                    return null;
                }
            }

            linePoint1 = new Point2d(x1, y1).Add(v);
            linePoint2 = new Point2d(x2, y2).Add(v);

            return new Tuple<Point2d, Point2d>(linePoint1, linePoint2);
        }
        #endregion Methods
    }
}
