/*
 * Applies the clothoid relations A² = R·L and θ = L/(2R) = L²/(2A²) to solve for R, θ or L from
 * exactly two known values. Each public method picks its formula by which two arguments are
 * non-null; any other combination, including all three or only one, throws NotSupportedException.
 * Near-zero inputs return 0 instead of dividing, so radius 0 stands for the straight start of a
 * spiral.
 */
using System; using Cad = Autodesk.AutoCAD;
namespace FileConverter.Clothoide
{
    static class ClothoideHelper
    {
        /// <summary>
        /// Example: A=100 and L=50 give R = 10000/50 = 200.
        /// </summary>
        public static double GetR(double? A = null, double? L = null, double? Theta = null)
        {
            double epsilon = 0.0001;
            if (A != null && L != null && Theta == null)
            {
                // A length below epsilon is the spiral's straight start, reported as radius 0.
                if (L < epsilon) return 0;
                return GetR_AL(A.Value, L.Value);
            }
            else if (L != null && Theta != null && A == null)
            {
                // A near-zero or negative angle returns 0 before the division by Theta.
                if (Theta < epsilon) return 0;
                return GetR_LTheta(L.Value, Theta.Value);
            }
            else if (A != null && Theta != null && L == null)
            {
                if (Theta < epsilon) return 0;
                return GetR_ATheta(A.Value, Theta.Value);
            }
            throw new NotSupportedException("Provided combination of L, A, Theta is not allowed!");
        }
        private static double GetR_AL(double A, double L) => A * A / L;
        private static double GetR_LTheta(double L, double Theta) => L / (2 * Theta);
        /// <summary>
        /// Follows from R = A²/L with L = √(2θA²).
        /// </summary>
        private static double GetR_ATheta(double A, double Theta) => Math.Sqrt(A * A / (2 * Theta));
        public static double GetTheta(double? A = null, double? L = null, double? R = null)
        {
            double epsilon = 0.0001;
            if (L != null && R != null && A == null)
            {
                if (R < epsilon) return 0;
                return GetTheta_LR(L.Value, R.Value);
            }
            else if (L != null && A != null && R == null)
            {
                // A near-zero A returns 0 instead of dividing by A².
                if (A < epsilon) return 0;
                return GetTheta_LA(L.Value, A.Value);
            }
            else if (A != null && R != null && L == null)
            {
                if (R < epsilon) return 0;
                return GetTheta_AR(A.Value, R.Value);
            }
            throw new NotSupportedException("Provided combination of A, L, R is not allowed!");
        }
        private static double GetTheta_LR(double L, double R) => L / (2 * R);
        private static double GetTheta_LA(double L, double A) => L * L / (2 * A * A);
        private static double GetTheta_AR(double A, double R) => A * A / (2 * R * R);
        /// <summary>
        /// Only the A,R branch guards its divisor; the other two formulas have none.
        /// </summary>
        public static double GetL(double? A = null, double? Theta = null, double? R = null)
        {
            double epsilon = 0.0001;
            if (A != null && R != null && Theta == null)
            {
                if (R < epsilon) return 0;
                return GetL_AR(A.Value, R.Value);
            }
            else if (R != null && Theta != null && A == null)
                return GetL_RTheta(R.Value, Theta.Value);
            else if (A != null && Theta != null && R == null)
                return GetL_ATheta(A.Value, Theta.Value);
            throw new NotSupportedException("Provided combination of A, L, R is not allowed!");
        }
        private static double GetL_AR(double A, double R) => A * A / R;
        private static double GetL_RTheta(double R, double Theta) => 2 * R * Theta;
        /// <summary>
        /// Example: A=100 and θ=0.5 give √(2·0.5·10000) = 100.
        /// </summary>
        private static double GetL_ATheta(double A, double Theta) => Math.Sqrt(2 * Theta * A * A);
    }
}
