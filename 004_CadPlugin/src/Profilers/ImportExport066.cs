using System;
using System.Collections.Generic;
using System.Globalization;
using MyUtilities.Geometry;

namespace CadPlugin.Profilers
{
    /// <summary>
    /// Reads the records of a .066 file (cross-section points) into stations, as 123AxOrtho66
    /// needs them.
    /// </summary>
    public static class ImportExport066
    {
        /// <summary>
        /// One station per distinct distance; each level line of a station becomes one of its other
        /// point lists, whose first point holds the level number in X and whose next points are
        /// (offset, height). The record columns are those of Format066Holder.File066: a line starting
        /// with "66", level number in columns 7-8, distance in thousandths in columns 9-17, then up to
        /// four points of two 7-character fields in thousandths (from columns 21, 36, 51, 66).
        /// A line that cannot be read gives an empty list.
        /// </summary>
        public static List<TStation> LoadFileSimple(string[] lines)
        {
            var stations = new List<TStation>();
            var byDistance = new Dictionary<int, TStation>();
            List<Point2d> level = null;
            int currentDist = -1;
            int currentLevel = -1;
            try
            {
                foreach (var line in lines)
                {
                    var tmpLine = line.Trim();
                    if (tmpLine.Length <= 20 || tmpLine[0] != '6' || tmpLine[1] != '6')
                        continue;
                    int distance = int.Parse(tmpLine.Substring(9, 9));
                    int levelNumber = int.Parse(tmpLine.Substring(7, 2));
                    if (!byDistance.TryGetValue(distance, out var station))
                    {
                        station = new TStation { Distance = distance / 1000d };
                        byDistance.Add(distance, station);
                        stations.Add(station);
                    }
                    if (distance != currentDist || levelNumber != currentLevel)
                    {
                        level = new List<Point2d> { new Point2d(levelNumber, 0) };
                        station.AddOtherPoints(level);
                        currentDist = distance;
                        currentLevel = levelNumber;
                    }
                    foreach (int start in new[] { 21, 36, 51, 66 })
                    {
                        if (tmpLine.Length < start + 14)
                            break;
                        string x = tmpLine.Substring(start, 7).Trim();
                        string y = tmpLine.Substring(start + 7, 7).Trim();
                        if (x.Length == 0 || y.Length == 0)
                            continue;
                        level.Add(new Point2d(double.Parse(x, CultureInfo.InvariantCulture) / 1000,
                                              double.Parse(y, CultureInfo.InvariantCulture) / 1000));
                    }
                }
            }
            catch (FormatException)
            {
                return new List<TStation>();
            }
            return stations;
        }
    }
}
