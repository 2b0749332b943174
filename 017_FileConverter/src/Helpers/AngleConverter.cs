/*
 * Converts angles between radians, degrees and gons (400 per full turn). The radian conversions
 * pass through degrees, combining one library call with a local linear scale.
 */
using MyUtilities.Helpers;

namespace FileConverter.Helpers
{
    class AngleConverter
    {
        public static double RadToGon(double angleRad)
        {
            double deg = Calculations.RadiansToDegrees(angleRad);
            return DegToGon(deg);
        }

        public static double GonToRad(double angleGon)
        {
            double deg = GonToDeg(angleGon);
            return Calculations.DegreesToRadians(deg);
        }

        public static double DegToGon(double angleDeg)
        {
            // Example: 90 / 360 * 400 = 100 gon.
            return angleDeg / 360 * 400;
        }

        public static double GonToDeg(double angleGon)
        {
            return angleGon / 400 * 360;
        }
    }
}
