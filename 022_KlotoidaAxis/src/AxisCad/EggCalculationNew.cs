using System;
using Autodesk.AutoCAD.Geometry;

namespace AxisCad
{
    /// <summary>
    /// The egg clothoid from the first circle (radius R1) to the second (R2 &lt; R1) lying inside it:
    /// the piece of one clothoid between the lengths L1 = A²/R1 and L2 = A²/R2 whose centres of
    /// curvature there are the two centres. The gap (R1 − R2 − D) grows with A, which is solved
    /// for it; the clothoid then is moved and turned onto the circles (mirrored when the circles
    /// run clockwise).
    /// </summary>
    public class EggCalculationNew
    {
        public double R1;
        public double R2;
        public double L1;
        public double L2;
        public double A;
        public double D;
        public Point2d firstInterPoint;
        public Point2d secondInterPoint;
        public Point2d _startClotPoint;
        /// <summary> The clothoid's tangent at its origin (length 1 along it). </summary>
        public LineInfo axisLine;

        readonly double gap;
        readonly CircularArc2d circle1;
        readonly CircularArc2d circle2;
        readonly bool isClockWise;

        public EggCalculationNew(double r1, double r2, double gap, CircularArc2d circle1, CircularArc2d circle2, bool isClockWise)
        {
            R1 = r1;
            R2 = r2;
            this.gap = gap;
            this.circle1 = circle1;
            this.circle2 = circle2;
            this.isClockWise = isClockWise;
            D = circle1.Center.GetDistanceTo(circle2.Center);
        }

        /// <summary> A for the gap; 0 when the second circle does not lie inside the first without touching it. </summary>
        public double ClothoidParametar()
        {
            A = 0;
            if (gap <= 0 || R2 >= R1)
                return A;
            // the turn between the two points, A²·(1/R2² − 1/R1²)/2, is kept below 180°
            double high = Math.Sqrt(2 * Math.PI / (1 / (R2 * R2) - 1 / (R1 * R1)));
            double low = 0;
            for (int i = 0; i < 100 && high - low > 1e-10; i++)
            {
                double mid = (low + high) / 2;
                if (Gap(mid) < gap)
                    low = mid;
                else
                    high = mid;
            }
            A = (low + high) / 2;
            return A;
        }

        double Gap(double a) => R1 - R2 - Centre(a, a * a / R1, R1).GetDistanceTo(Centre(a, a * a / R2, R2));

        /// <summary> Point at length l of the clothoid in its own frame (origin, x along its start tangent, turning left). </summary>
        static Point2d Local(double a, double l) => new Point2d(ClothoidCalculationNew.X(l, a), ClothoidCalculationNew.Y(l, a));

        static Point2d Centre(double a, double l, double r)
        {
            double tau = l * l / (2 * a * a);
            return Local(a, l) + new Vector2d(-Math.Sin(tau), Math.Cos(tau)) * r;
        }

        /// <summary> Places the clothoid of parameter A onto the two circles. </summary>
        public void CalcPoints()
        {
            L1 = A * A / R1;
            L2 = A * A / R2;
            double mirror = isClockWise ? -1 : 1;
            Func<Point2d, Point2d> flip = p => new Point2d(p.X, p.Y * mirror);
            Point2d m1 = flip(Centre(A, L1, R1)), m2 = flip(Centre(A, L2, R2));
            double turn = (circle2.Center - circle1.Center).Angle - (m2 - m1).Angle;
            Func<Point2d, Point2d> place = p => circle1.Center + (p - m1).RotateBy(turn);
            _startClotPoint = place(Point2d.Origin);
            firstInterPoint = place(flip(Local(A, L1)));
            secondInterPoint = place(flip(Local(A, L2)));
            Point2d along = place(new Point2d(1, 0));
            axisLine = new LineInfo(Helper.ToPoint3d_Em(along), Helper.ToPoint3d_Em(_startClotPoint));
        }

        /// <summary> Places the clothoid of the given A (e.g. read from a file) and returns its start tangent. </summary>
        public LineInfo CalcLineInfoFromClothParameter(double parA)
        {
            A = parA;
            CalcPoints();
            return axisLine;
        }
    }
}
