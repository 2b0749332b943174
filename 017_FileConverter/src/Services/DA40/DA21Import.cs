/*
 * Reads fixed-column text lines into LandXML profile points with station, height and radius, and
 * marks each point as a circular curve or a PVI according to its radius. Numbers are parsed with
 * the invariant culture, so a malformed field throws a FormatException and ends the whole import.
 */
using FileConverter.Models.LandXML.Profiles;
using FileConverter.Services.Formats;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace FileConverter.Services.DA40
{
    internal class DA21Import
    {
        public List<LandXMLProfile> Import(string filename)
        {
            var lines = File.ReadAllLines(filename);
            return parseLines(lines);
        }

        private List<LandXMLProfile> parseLines(string[] lines)
        {
            var points = new List<LandXMLProfile>();
            foreach (var line in lines)
            {
                // A line under 33 characters is treated as a non-data line and skipped without
                // error.
                if (line.Length < 33) continue;

                var point = new LandXMLProfile();

                // Fixed columns: station 5..14, height 15..22, radius 23..33. A 33-character line
                // is accepted, and the radius field is then read up to the end of the line.
                var station = Parse(line.Substring(5, 10));
                var height = Parse(line.Substring(15, 8));
                var radius = Parse(line.Substring(23, System.Math.Min(11, line.Length - 23)));
                point.Station = station;
                point.Height = height;
                point.Radius = radius;
                // The tolerance 1e-9 decides the type. A radius of 2500 gives CircCurve, while a
                // radius of 0 or any negative value gives PVI.
                point.Profile = radius > 0.000000001 ? LandXMLProfileType.CircCurve : LandXMLProfileType.PVI;

                points.Add(point);
            }

            return points;
        }

        private double Parse(string line) => double.Parse(line, CultureInfo.InvariantCulture);
    }
}
