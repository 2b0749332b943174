using System;

namespace BlocksAttributes
{
    /// <summary>
    /// Tolerance checks on doubles, used with the Precision values (C123Block).
    /// </summary>
    public static class DoubleExtensions
    {
        /// <summary> True when |d| is below precision. </summary>
        public static bool IsZero(this double d, double precision)
        {
            return Math.Abs(d) < precision;
        }
    }
}
