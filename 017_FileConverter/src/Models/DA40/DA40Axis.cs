/*
 * Holds one alignment axis of a DA40 model: its name, index, station range, length, export flag
 * and the ordered list of its sections. EnsureDataIsValid walks neighbouring sections and throws a
 * DA40FormatException when one section's end point or end station differs from the next one's
 * start by more than 0.0001, naming both positions.
 */
using System;
using System.Collections.Generic;

namespace FileConverter.Models.DA40
{
    internal class DA40Axis
    {
        public string AxisName { get; set; }
        public int AxisIndex { get; set; }
        public double StationStart { get; set; }
        public double StationEnd { get; set; }
        public double Length { get; set; }
        public bool Export { get; set; } = true;
        public List<DA40Section> Sections { get; } = new List<DA40Section>();

        public void EnsureDataIsValid()
        {
            // An empty Sections list makes this indexer throw ArgumentOutOfRangeException before
            // any check.
            DA40Section previous = Sections[0];
            for (int i = 1; i < Sections.Count; i++)
            {
                DA40Section current = Sections[i];

                var coordinateDiff = previous.EndPoint.GetVectorTo(current.StartPoint);
                if (coordinateDiff.Length > 0.0001)
                {
                    string message = $"Sections {i-1} and {i} (of {Sections.Count}) end and start points do not match (by {coordinateDiff.Length:0.0000})";
                    throw new DA40FormatException(message);
                }

                var stationDiff = Math.Abs(current.StartStation - previous.EndStation);
                if (stationDiff > 0.0001)
                {
                    string message = $"Sections {i-1} and {i} (of {Sections.Count}) end and start station do not match (by {stationDiff:0.0000})";
                    throw new DA40FormatException(message);
                }

                previous = current;
            }
        }
    }
}
