/*
 * Pairs a palette index with an opaque color, parsed from a packed 0xRRGGBB integer or from
 * "index_RRGGBB" text, which ToString produces again.
 */
using System;
using System.Windows.Media;
using System.Windows.Threading;

namespace Reggae.Views.ColorPaletteModels
{
    public class ColorIndex
    {
        public byte Index { get; set; }
        public Color Color { get; set; }

        public ColorIndex(byte index, int rgb)
        {
            Index = index;
            // Example: 0xFF8000 gives r=255, g=128, b=0; bits above the low 24 are dropped.
            byte r = (byte)((rgb >> 16) & 0xFF);
            byte g = (byte)((rgb >> 8) & 0xFF);
            byte b = (byte)(rgb & 0xFF);
            Color = Color.FromRgb(r, g, b);
        }

        public ColorIndex(string text)
        {
            // Malformed text is swallowed, leaving Index and Color as they were set before the
            // failure.
            try
            {
                var split = text.Split('_');
                Index = byte.Parse(split[0]);
                var r = byte.Parse(split[1].Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                var g = byte.Parse(split[1].Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                var b = byte.Parse(split[1].Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
                Color = Color.FromRgb(r, g, b);
            }
            catch (System.Exception)
            {
            }
        }

        public override string ToString()
        {
            // Index 5 with R=255, G=128, B=0 gives "5_FF8000".
            int number = ((Color.R << 0x10) | (Color.G << 8)) | (Color.B);
            var hex = number.ToString("X6");
            return string.Format("{0}_{1}", Index, hex);
        }
    }
}
