/*
 * Builds a 35-character DA21 line of station, height and radius, always for axis 01, through
 * chained calls after PrepareLine.
 */
using System;

namespace FileConverter.Models.DA40.Generator
{
    internal class DA21LineGenerator : DA40LineGeneratorBase
    {
        public DA21LineGenerator() : base(bufferSize: 35) { }
        public DA21LineGenerator PrepareLine()
        {
            this.Clear();
            this.Write("021", startIndex: 0);
            this.Write("01", startIndex: 3);
            return this;
        }

        public DA21LineGenerator AddStation(double station)
        {
            // Station fills columns 5 to 14 with three decimals.
            var e = FormatDouble(station, 3, 10);
            this.Write(e, startIndex: 5);
            return this;
        }

        public DA21LineGenerator AddHeight(double height)
        {
            var e = FormatDouble(height, 3, 8);
            this.Write(e, startIndex: 15);
            return this;
        }

        public DA21LineGenerator AddRadius(double radius)
        {
            // The sign is dropped and the magnitude is capped before formatting into the 11-column
            // field, e.g. -150000 becomes 99999.
            double absRadius = Math.Abs(radius);
            if (absRadius > 99999)
            {
                absRadius = 99999;
            }
            var x = FormatDouble(absRadius, 5, 11);
            this.Write(x, startIndex: 23);
            return this;
        }

        public string GetLine()
        {
            return this.GetLineInternal();
        }
    }
}
