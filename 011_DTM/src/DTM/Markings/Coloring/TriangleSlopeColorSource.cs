using System.Collections.Generic;
using System.Linq;

namespace DTM.DTM.Markings.Coloring
{
    /// <summary>A slope range from Start (in percent) up to the next range's start, and its colour.</summary>
    public class ColorRange
    {
        public double Start { get; set; }
        public System.Drawing.Color Color { get; set; }

        public ColorRange(double start, System.Drawing.Color color)
        {
            Start = start;
            Color = color;
        }
    }

    /// <summary>
    /// The slope colour ranges of the triangle slope colouring, sorted by start. The first range
    /// has no lower bound, the last none above.
    /// </summary>
    public class TriangleSlopeColorSource
    {
        /// <summary>Decimals a slope (in percent) is rounded to before its range is looked up.</summary>
        public static int SlopePrecision = 1;

        public List<ColorRange> Ranges { get; } = new List<ColorRange>();

        /// <summary>Adds a range starting at the value (rounded), with the colour of the range it splits; returns its index.</summary>
        public int AddRange(double start)
        {
            start = System.Math.Round(start, SlopePrecision);
            if (Ranges.Any(r => r.Start == start))
                return -1;
            ColorRange range = new ColorRange(start, GetRange(start)?.Color ?? System.Drawing.Color.White);
            Ranges.Add(range);
            Ranges.Sort((a, b) => a.Start.CompareTo(b.Start));
            return Ranges.IndexOf(range);
        }

        public void RemoveRange(ColorRange range)
        {
            Ranges.Remove(range);
        }

        /// <summary>The range the slope (in percent) falls into: the last one starting at or below it, else the first.</summary>
        public ColorRange GetRange(double slope)
        {
            slope = System.Math.Round(slope, SlopePrecision);
            return Ranges.LastOrDefault(r => r.Start <= slope) ?? Ranges.FirstOrDefault();
        }
    }

    /// <summary>The slope colour ranges in use.</summary>
    public static class ColorSourceManager
    {
        public static TriangleSlopeColorSource Current { get; private set; } = CreateDefault();

        public static void Reset()
        {
            Current = CreateDefault();
        }

        /// <summary>Green for flat, through yellow and orange, to red for steep slopes.</summary>
        private static TriangleSlopeColorSource CreateDefault()
        {
            TriangleSlopeColorSource source = new TriangleSlopeColorSource();
            source.Ranges.Add(new ColorRange(0, System.Drawing.Color.FromArgb(0, 176, 80)));
            source.Ranges.Add(new ColorRange(5, System.Drawing.Color.FromArgb(255, 255, 0)));
            source.Ranges.Add(new ColorRange(15, System.Drawing.Color.FromArgb(255, 165, 0)));
            source.Ranges.Add(new ColorRange(30, System.Drawing.Color.FromArgb(255, 0, 0)));
            return source;
        }
    }
}
