/*
 * Converts between System.Drawing.Color and HSLColor. ToRGB picks a 60-degree hue sector and
 * places the chroma and a second component into red, green and blue, then lifts all three by m.
 * ToHSL reads hue, saturation and brightness from Color.
 */
namespace System.Drawing
{
    using MyUtilities.Drawing;

    public static class ColorExtensions
    {
        /// <summary>
        /// https://de.wikipedia.org/wiki/HSL-Farbraum
        /// </summary>
        public static Color ToRGB(this HSLColor hsl)
        {
            //HSL
            double h = hsl.Hue;
            double s = hsl.Saturation;
            double l = hsl.Luminance;

            //RGB
            var c = (1 - Math.Abs(2 * l - 1)) * s;
            // x uses h before wrapping and still gets the same value, since h/60 mod 2 repeats
            // every 360 degrees.
            var x = c * (1 - Math.Abs(((h / 60.0) % 2) - 1));
            var m = l - c / 2.0;

            int n = 0;

            while (h >= 360)
            {
                h -= 360;
            }

            if (h < 60)      n = 0;
            else if (h < 120) n = 1;
            else if (h < 180) n = 2;
            else if (h < 240) n = 3;
            else if (h < 300) n = 4;
            else if (h < 360) n = 5;

            double r = 0, g = 0, b = 0;

            var set = new Action<double, double, double>((p1, p2, p3) =>
            {
                r = p1;
                g = p2;
                b = p3;
            });

            switch (n)
            {
                case 0: set(c, x, 0); break;
                case 1: set(x, c, 0); break;
                case 2: set(0, c, x); break;
                case 3: set(0, x, c); break;
                case 4: set(x, 0, c); break;
                case 5: set(c, 0, x); break;
            }

            // Casting truncates, so gray with s 0 and l 0.5 becomes 127 in each channel; pure
            // green, with h 120, s 1 and l 0.5, falls in sector 2 and gives (0,255,0).
            var r255 = (int)((r + m) * 255);
            var g255 = (int)((g + m) * 255);
            var b255 = (int)((b + m) * 255);

            return Color.FromArgb(r255, g255, b255);
        }

        public static HSLColor ToHSL(this Color rgb)
        {
            var h = rgb.GetHue();
            var b = rgb.GetBrightness();
            var s = rgb.GetSaturation();

            // Color.GetBrightness gives the HSL lightness, passed third after hue and saturation.
            return new HSLColor(h,s,b);
        }
    }
}
