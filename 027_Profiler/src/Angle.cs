/*
 * Stores an angle in both radians and degrees, built only through two factory methods that convert
 * the given unit with the shared factor OneRadian, and adds a tolerance test for doubles near
 * zero.
 */
using System;

namespace Profiler
{
    public class Angle
    {
        public double Degrees
        {
            get;
            private set;
        }

        public double Radians
        {
            get;
            private set;
        }

        public static Angle CreateFromRadians(double radians)
        {
            return new Angle(radians, ToDegrees(radians));
        }

        public static Angle CreateFromDegrees(double degrees)
        {
            return new Angle(ToRadians(degrees), degrees);
        }

        private Angle(double radians, double degrees)
        {
            Degrees = degrees;
            Radians = radians;
        }

        /// <summary>
        /// Degrees in one radian; for example 90 / OneRadian gives about 1.5708, which is π/2.
        /// </summary>
        public const double OneRadian = 180 / Math.PI; // 57.29577951308232

        public static double ToRadians(double degrees)
        {
            return degrees / OneRadian;
        }

        public static double ToDegrees(double radians)
        {
            return radians * OneRadian;
        }

        public const string DegreeSymbol = "°";

    }

    public static class DoubleExtension
    {
        public static bool IsZero(this double value)
        {
            // Magnitudes below 0.0001 count as zero: 0.00005 gives true, -0.0002 gives false.
            return System.Math.Abs(value) < 0.0001;
        }
    }
}
