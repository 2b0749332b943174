// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's Colors.Color, ColorMethod and Transparency. A colour is by layer, by block,
// an index of the 256-entry index palette (computed below from its hue/shade layout) or a true RGB colour.
using System;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod
    {
        ByBlock = 0xC1,
        ByLayer = 0xC0,
        ByColor = 0xC2,
        ByAci = 0xC3,
        ByPen = 0xC4,
        Foreground = 0xC5,
        LayerOff = 0xC6,
        LayerFrozen = 0xC7,
        None = 0xC8,
    }

    public sealed class Color : RXObject
    {
        private readonly byte r, g, b;
        private readonly short index;

        private Color(ColorMethod method, short index, byte r, byte g, byte b)
        {
            ColorMethod = method;
            this.index = index;
            this.r = r; this.g = g; this.b = b;
        }

        public ColorMethod ColorMethod { get; }

        public static Color FromRgb(byte red, byte green, byte blue) => new Color(ColorMethod.ByColor, -1, red, green, blue);

        public static Color FromColor(System.Drawing.Color color) => FromRgb(color.R, color.G, color.B);

        /// <summary>ByLayer → index 256, ByBlock → index 0, ByAci/ByColor → the palette index given.</summary>
        public static Color FromColorIndex(ColorMethod colorMethod, short colorIndex)
        {
            switch (colorMethod)
            {
                case ColorMethod.ByLayer: return new Color(ColorMethod.ByLayer, 256, 0, 0, 0);
                case ColorMethod.ByBlock: return new Color(ColorMethod.ByBlock, 0, 0, 0, 0);
                case ColorMethod.ByAci:
                case ColorMethod.ByColor:
                    if (colorIndex == 256) return new Color(ColorMethod.ByLayer, 256, 0, 0, 0);
                    if (colorIndex == 0) return new Color(ColorMethod.ByBlock, 0, 0, 0, 0);
                    if (colorIndex < 0 || colorIndex > 256) throw new ArgumentOutOfRangeException(nameof(colorIndex));
                    var c = Palette.Rgb(colorIndex);
                    return new Color(ColorMethod.ByAci, colorIndex, c.R, c.G, c.B);
                default:
                    return new Color(colorMethod, colorIndex, 0, 0, 0);
            }
        }

        public bool IsByLayer => ColorMethod == ColorMethod.ByLayer;
        public bool IsByBlock => ColorMethod == ColorMethod.ByBlock;
        public bool IsByColor => ColorMethod == ColorMethod.ByColor;

        /// <summary>The palette index; for a true colour the nearest palette entry.</summary>
        public short ColorIndex => index >= 0 ? index : Palette.Nearest(r, g, b);

        public byte Red => ColorMethod == ColorMethod.ByColor || ColorMethod == ColorMethod.ByAci ? r : (byte)0;
        public byte Green => ColorMethod == ColorMethod.ByColor || ColorMethod == ColorMethod.ByAci ? g : (byte)0;
        public byte Blue => ColorMethod == ColorMethod.ByColor || ColorMethod == ColorMethod.ByAci ? b : (byte)0;

        public System.Drawing.Color ColorValue
        {
            get
            {
                if (ColorMethod == ColorMethod.ByColor || ColorMethod == ColorMethod.ByAci) return System.Drawing.Color.FromArgb(r, g, b);
                var w = Palette.Rgb(7);
                return System.Drawing.Color.FromArgb(w.R, w.G, w.B);
            }
        }

        public string ColorNameForDisplay
        {
            get
            {
                switch (ColorMethod)
                {
                    case ColorMethod.ByLayer: return "BYLAYER";
                    case ColorMethod.ByBlock: return "BYBLOCK";
                    case ColorMethod.ByColor: return r + "," + g + "," + b;
                    default: return index.ToString();
                }
            }
        }

        public override string ToString() => ColorNameForDisplay;

        public override bool Equals(object obj) =>
            obj is Color c && c.ColorMethod == ColorMethod && c.index == index && c.r == r && c.g == g && c.b == b;

        public override int GetHashCode() => ((int)ColorMethod << 24) ^ (index << 12) ^ (r << 16) ^ (g << 8) ^ b;

        public static bool operator ==(Color a, Color b) => ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
        public static bool operator !=(Color a, Color b) => !(a == b);
    }

    /// <summary>The index palette: 1–9 basic colours, 10–249 24 hues × 5 shades × (full, pale), 250–255 greys.</summary>
    internal static class Palette
    {
        private static readonly System.Drawing.Color[] table = Build();

        public static System.Drawing.Color Rgb(int i) => table[Math.Max(0, Math.Min(255, i))];

        public static short Nearest(byte r, byte g, byte b)
        {
            short best = 7;
            int bestD = int.MaxValue;
            for (short i = 1; i < 256; i++)
            {
                var c = table[i];
                int d = (c.R - r) * (c.R - r) + (c.G - g) * (c.G - g) + (c.B - b) * (c.B - b);
                if (d < bestD) { bestD = d; best = i; }
            }
            return best;
        }

        /// <summary>
        /// This stub computes the palette from hue, shade and grey steps instead of holding the
        /// host's fixed table, so the RGB values here may differ slightly from the host's for the
        /// same index.
        /// </summary>
        private static System.Drawing.Color[] Build()
        {
            var t = new System.Drawing.Color[256];
            t[0] = System.Drawing.Color.Black;
            t[1] = Rgb(255, 0, 0); t[2] = Rgb(255, 255, 0); t[3] = Rgb(0, 255, 0);
            t[4] = Rgb(0, 255, 255); t[5] = Rgb(0, 0, 255); t[6] = Rgb(255, 0, 255);
            t[7] = Rgb(255, 255, 255); t[8] = Rgb(128, 128, 128); t[9] = Rgb(192, 192, 192);
            double[] value = { 1.0, 0.8, 0.6, 0.5, 0.3 };
            for (int i = 10; i < 250; i++)
            {
                double hue = (i / 10 - 1) * 15.0;
                int shade = i % 10;
                double v = value[shade / 2];
                double s = shade % 2 == 0 ? 1.0 : 0.5;
                t[i] = FromHsv(hue, s, v);
            }
            for (int i = 250; i < 256; i++)
            {
                int gr = 51 + (i - 250) * 40;
                t[i] = Rgb(gr, gr, gr);
            }
            return t;
        }

        private static System.Drawing.Color Rgb(int r, int g, int b) => System.Drawing.Color.FromArgb(r, g, b);

        private static System.Drawing.Color FromHsv(double h, double s, double v)
        {
            double c = v * s, x = c * (1 - Math.Abs(h / 60 % 2 - 1)), m = v - c;
            double r, g, b;
            if (h < 60) { r = c; g = x; b = 0; }
            else if (h < 120) { r = x; g = c; b = 0; }
            else if (h < 180) { r = 0; g = c; b = x; }
            else if (h < 240) { r = 0; g = x; b = c; }
            else if (h < 300) { r = x; g = 0; b = c; }
            else { r = c; g = 0; b = x; }
            return Rgb((int)Math.Round((r + m) * 255), (int)Math.Round((g + m) * 255), (int)Math.Round((b + m) * 255));
        }
    }

    public enum TransparencyMethod { ByLayer = 0, ByBlock = 1, ByAlpha = 2, ErrorValue = 3 }

    public struct Transparency
    {
        /// <summary>Alpha 255 is opaque, 0 fully clear.</summary>
        public Transparency(byte alpha) { Alpha = alpha; Method = TransparencyMethod.ByAlpha; }
        public Transparency(TransparencyMethod method) { Alpha = 255; Method = method; }

        public byte Alpha { get; }
        public TransparencyMethod Method { get; }
        public bool IsByAlpha => Method == TransparencyMethod.ByAlpha;
        public bool IsByLayer => Method == TransparencyMethod.ByLayer;
        public bool IsByBlock => Method == TransparencyMethod.ByBlock;

        public override string ToString() => IsByAlpha ? Alpha.ToString() : Method.ToString();
    }
}
