using System;
using Autodesk.AutoCAD.Geometry;
using FileConverter.Models.LandXML.Calculations;

namespace AxisCad
{
    /// <summary>
    /// The clothoid that leaves the line (along its direction) and ends tangent on the circle.
    /// The circle lies "shift" away from the line (distance of the centre less R); the clothoid's
    /// length L follows from it (shift = y(L) + R·cos(Tau) − R, Tau = L/(2R)), and A² = R·L.
    /// </summary>
    public class ClothoidCalculationNew
    {
        public double R;
        public double L;
        public double A;
        public double _Tau;
        public Point2d startPoint;
        public Point2d endPoint;

        readonly double shift;
        readonly LineInfo line;
        readonly CircularArc2d circle;

        public ClothoidCalculationNew(double r, double shift, LineInfo line, CircularArc2d circle)
        {
            R = r;
            this.shift = shift;
            this.line = line;
            this.circle = circle;
        }

        /// <summary>
        /// Solves the length for the shift (by halving, Tau up to 90°) and returns A. A circle that
        /// touches or cuts the line (shift ≤ 0, or a rounding residue up to 1e-9) gives no
        /// clothoid: L = A = 0.
        /// </summary>
        public double ClothoidParametar()
        {
            L = 0;
            if (shift > 1e-9)
            {
                double low = 0, high = Math.PI * R;
                for (int i = 0; i < 100 && high - low > 1e-10; i++)
                {
                    double mid = (low + high) / 2;
                    if (Shift(mid) < shift)
                        low = mid;
                    else
                        high = mid;
                }
                L = (low + high) / 2;
            }
            A = Math.Sqrt(R * L);
            _Tau = R == 0 ? 0 : L / (2 * R);
            return A;
        }

        double Shift(double length)
        {
            double a = Math.Sqrt(R * length);
            return Y(length, a) + R * Math.Cos(length / (2 * R)) - R;
        }

        /// <summary>
        /// Start on the line, X_M = x(L) − R·sin(Tau) before the foot of the centre; end on the
        /// circle, x(L) along the line and y(L) towards the centre from the start.
        /// </summary>
        public void CalculateClotPoints()
        {
            Vector2d dirX = line.GetVector2d().GetNormal();
            Point2d foot = line.GetLine2d().GetClosestPointTo(circle.Center).Point;
            Vector2d dirY = dirX.GetPerpendicularVector();
            if ((circle.Center - foot).DotProduct(dirY) < 0)
                dirY = dirY.Negate();
            double x = X(L, A), y = Y(L, A);
            startPoint = foot - dirX * (x - R * Math.Sin(_Tau));
            endPoint = startPoint + dirX * x + dirY * y;
        }

        /// <summary> x(l) = ∫₀ˡ cos(s²/(2A²)) ds. </summary>
        internal static double X(double length, double a) =>
            length == 0 ? 0 : SimpsonIntegrator.Integrate(s => Math.Cos(s * s / (2 * a * a)), 0, length, 1e-8);

        /// <summary> y(l) = ∫₀ˡ sin(s²/(2A²)) ds. </summary>
        internal static double Y(double length, double a) =>
            length == 0 ? 0 : SimpsonIntegrator.Integrate(s => Math.Sin(s * s / (2 * a * a)), 0, length, 1e-8);
    }
}
