/*
 * Holds the prefix, suffix, height, decimals and offsets of a numeric label and turns a value into
 * its label text.
 */
using System;

namespace DTM.DTM.Models
{
    public class TextFormatter
    {
        public string Prefix { get; set; }
        public string Suffix { get; set; }
        public double TextHeight { get; set; }
        public int Decimals { get; set; }
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }
        public TextFormatter()
        {
            TextHeight = 1;
            Decimals = 2;
        }
        public string Format(double value)
        {
            // With Decimals 2, 1234.5 becomes "1,234.50" before the prefix and suffix are added; a
            // null prefix or suffix adds nothing.
            var result = DoubleHelper.ToStringInvariant(value, "N" + Decimals);
            return Prefix + result + Suffix;
        }
    }
}
