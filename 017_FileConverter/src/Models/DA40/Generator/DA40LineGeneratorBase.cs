/*
 * Fixed-width line builder: subclasses clear a char buffer to spaces, write right-aligned fields
 * at set column offsets, and read the buffer back as one string.
 */
using System;
using System.Linq;

namespace FileConverter.Models.DA40.Generator
{
    internal class DA40LineGeneratorBase
    {
        readonly char[] buffer;

        protected DA40LineGeneratorBase(int bufferSize = 80)
        {
            this.buffer = new char[bufferSize];
        }

        protected void Write(string text, int startIndex)
        {
            for (int i = 0; i < text.Length; i++)
            {
                buffer[i + startIndex] = text[i];
            }
        }

        protected void Clear()
        {
            // A new buffer holds '\0' characters, so PrepareLine must call this before writing.
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = ' ';
            }
        }

        protected static string FormatDouble(double d, int decimals, int padding)
        {
            string text = d.ToStringInvariant(decimals);
            // Magnitudes below 0.0001 are written as a bare 0 whatever the decimals. PadLeft only
            // pads, so longer text is written in full.
            if (Math.Abs(d) < 0.0001)
            {
                text = "0";
            }
            text = text.PadLeft(padding, ' ');
            return text;
        }

        protected string GetLineInternal()
        {
            return string.Join("", this.buffer);
        }
    }
}
