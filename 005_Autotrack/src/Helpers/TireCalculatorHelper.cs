/*
 * Computes default tire outer diameters in metres from tire width, aspect ratio and rim size, and
 * gives default tire widths for cars, trucks and trailers.
 */
using System.Reflection.Emit;

namespace Autotrack.Helpers
{
    class TireCalculatorHelper
    {
        /// <summary>
        /// The width in metres is converted to millimetres, and the cast to int truncates any
        /// fraction.
        /// </summary>
        public static double DefaultCarTireLength => GetWheelDiameter((int)(DefaultCarTireWidth * 1000), 55, 16);
        public static double DefaultTruckTireLength => GetWheelDiameter((int)(DefaultTruckTireWidth * 1000), 80, 22.5);
        public static double DefaultTrailerTireLength => GetWheelDiameter((int)(DefaultTrailerTireWidth * 1000), 80, 22.5);

        public static double DefaultCarTireWidth => 0.195;
        public static double DefaultTruckTireWidth => 0.295;
        public static double DefaultTrailerTireWidth => 0.315;
        
        /// <summary>
        /// Width is in millimetres, profile is the sidewall height as a percent of width, and rim
        /// size is in inches. Example: 195, 55, 16 gives 0.195*0.55 = 0.10725 m of sidewall, plus
        /// 16*0.0254 = 0.4064 m of rim, for 2*0.10725 + 0.4064 = 0.6209 m.
        /// </summary>
        public static double GetWheelDiameter(int width, int profile, double rimDiameterInch)
        {
            double tire_height = width / 1000.0 * profile / 100.0;
            double rim_diameter = rimDiameterInch * 0.0254;
            return tire_height * 2 + rim_diameter;
        }
    }
}
