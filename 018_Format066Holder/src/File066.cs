/*
 * Reads and writes a fixed-column text format whose data lines start with "66", turning it into
 * one axis of stations, each holding numbered levels of X/Y points. LoadFile makes two passes:
 * _readStations first creates one station per distinct distance, then the main loop fills those
 * stations with levels and points, and at the end the stations are sorted by distance and scaled
 * down from thousandths. Saving works the other way, from the static axis field: SaveFile picks
 * stations and level numbers in the requested order and hands each level to writeSingleLevelline,
 * which packs four points per line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Format066Holder
{
    /// <summary>
    /// Sets the nesting in SaveFile: BY_STATIONS writes all requested levels of one station before
    /// the next, and BY_LEVELS writes one level number across all stations before the next number.
    /// </summary>
    public enum Export066Order
    {
        BY_STATIONS,
        BY_LEVELS
    }

    public class File066
    {
        /// <summary>
        /// SaveFile reads its stations from this shared field, and LoadFile never assigns it, so a
        /// caller must set it before saving.
        /// </summary>
        public static Axis066 axis;

        /// <summary>
        /// Returns a holder with a single axis named by an empty string. Parse failures inside a
        /// data line are rethrown as FormatException with the 1-based line number and the inner
        /// message, but errors from reading the file or from _readStations are not wrapped.
        /// </summary>
        public static AxesHolder LoadFile(string fileName)
        {
            AxesHolder newHolder = new AxesHolder();
            Axis066 newAxis = new Axis066("");
            var lines = File.ReadAllLines(fileName, Encoding.ASCII);
            var tmpStations = new Hashtable();
            // Stations are keyed by the raw integer distance, so each data line below can find its
            // station by the same unscaled number.
            tmpStations = _readStations(lines);
            // These hold the distance and level number of the previous data line, with -1 meaning
            // none yet; a line with the same pair adds to the current level.
            int currentDist = -1;
            int currentLevel = -1;
            int number = 0;
            int tmpLevelNumber = 0;
            Level066 level = null;
            int current_line = 0;

            foreach (var line in lines)
            {
                var tmpLine = line.Trim();

                // Only trimmed lines longer than 20 characters that start with "66" are parsed;
                // other lines are skipped but still counted in current_line.
                if (tmpLine.Length > 20)
                {
                    if ((tmpLine[0] == '6') && (tmpLine[1] == '6'))
                    {
                        try
                        {
                            //Distance
                            number = Int32.Parse(tmpLine.Substring(9, 9));
                            // The level number is in columns 7-8 and the distance in columns 9-17;
                            // Int32.Parse accepts the padding spaces around the digits.
                            tmpLevelNumber = Int32.Parse(tmpLine.Substring(7, 2));

                            // A new level starts whenever the distance or the level number changes
                            // from the previous line, so consecutive lines for one level extend
                            // the same Level066. If a level number comes back for a station after
                            // other lines, AddLevel rejects the repeated number and the load fails
                            // with FormatException.
                            if (number != currentDist || tmpLevelNumber != currentLevel)
                            {
                                level = new Level066("", tmpLevelNumber);
                                ((Station066)tmpStations[number]).AddLevel(level);

                                currentDist = number;
                                currentLevel = tmpLevelNumber;
                            }

                            //Point 1
                            string x;
                            string y;
                            Point2D p;
                            // Each point takes two 7-character fields, and a point with either
                            // field blank is left out. Values are thousandths, so "  12345"
                            // becomes 12.345. A blank Y at the end of the line was trimmed off.
                            x = tmpLine.Substring(21, 7).Trim();
                            y = tmpLine.Length > 28 ? tmpLine.Substring(28, 7).Trim() : "";
                            if (!string.IsNullOrEmpty(x) && !string.IsNullOrEmpty(y))
                            {
                                p = new Point2D(0, 0);
                                p.X = (Convert.ToDouble(tmpLine.Substring(21, 7), CultureInfo.InvariantCulture) / 1000);
                                p.Y = (Convert.ToDouble(tmpLine.Substring(28, 7), CultureInfo.InvariantCulture) / 1000);
                                level.AddPoint(p);
                            }

                            //Point 2
                            if (tmpLine.Length > 47)
                            {
                                // Later points sit at 15-character strides (36/43, 51/58, 66/73),
                                // and each one is read only inside the previous point's length
                                // check.
                                x = tmpLine.Substring(36, 7).Trim();
                                y = tmpLine.Substring(43, 7).Trim();
                                if (!string.IsNullOrEmpty(x) && !string.IsNullOrEmpty(y))
                                {
                                    p = new Point2D(0, 0);
                                    p.X = (Convert.ToDouble(tmpLine.Substring(36, 7), CultureInfo.InvariantCulture) / 1000);
                                    p.Y = (Convert.ToDouble(tmpLine.Substring(43, 7), CultureInfo.InvariantCulture) / 1000);
                                    level.AddPoint(p);
                                }

                                //Point 3
                                if (tmpLine.Length > 62)
                                {
                                    x = tmpLine.Substring(51, 7).Trim();
                                    y = tmpLine.Substring(58, 7).Trim();
                                    if (!string.IsNullOrEmpty(x) && !string.IsNullOrEmpty(y))
                                    {
                                        p = new Point2D(0, 0);
                                        p.X = (Convert.ToDouble(tmpLine.Substring(51, 7), CultureInfo.InvariantCulture) / 1000);
                                        p.Y = (Convert.ToDouble(tmpLine.Substring(58, 7), CultureInfo.InvariantCulture) / 1000);
                                        level.AddPoint(p);
                                    }
                                    //Point 4
                                    if (tmpLine.Length > 76)
                                    {
                                        x = tmpLine.Substring(66, 7).Trim();
                                        y = tmpLine.Substring(73, 7).Trim();
                                        if (!string.IsNullOrEmpty(x) && !string.IsNullOrEmpty(y))
                                        {
                                            p = new Point2D(0, 0);
                                            p.X = (Convert.ToDouble(tmpLine.Substring(66, 7), CultureInfo.InvariantCulture) / 1000);
                                            p.Y = (Convert.ToDouble(tmpLine.Substring(73, 7), CultureInfo.InvariantCulture) / 1000);
                                            level.AddPoint(p);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception e1)
                        {
                            // current_line counts every line, skipped ones included, so the number
                            // matches the file's own numbering.
                            throw new FormatException("Line " + (current_line + 1) + " has data in invalid format\n" + e1.Message);
                        }
                    }
                }
                current_line++;
            }

            // Упорядочиваем пикеты
            var sortedStations = new List<Station066>();
            // The values are copied out and sorted because Hashtable enumeration order is
            // unspecified.
            Station066[] tmpSortStation = new Station066[tmpStations.Count];
            tmpStations.Values.CopyTo(tmpSortStation, 0);
            foreach (var element in tmpSortStation)
            {
                sortedStations.Add(element as Station066);
            }
            // Stations are sorted ascending by raw distance, and no two are equal because
            // _readStations keys them by distance.
            sortedStations.Sort((s1, s2) => s1.Distance != s2.Distance ? s1.Distance < s2.Distance ? -1 : 1 : 0);


            foreach (var station in sortedStations)
            {
                // Scaling comes after sorting and after all lookups by raw key; for example, 12500
                // becomes 12.5. Stations whose lines gave no parsed data still appear, with no
                // levels.
                station.Distance = station.Distance / 1000;
            }

            // Загружаем пикеты
            newAxis.AddStations(sortedStations);

            // Загружаем данные в холдер
            newHolder.AddAxis(newAxis);

            return newHolder;
        }

        /// <summary>
        /// This first pass creates one Station066 per distinct distance in columns 9-17 of
        /// untrimmed "66" lines. A repeat of the previous line's distance is skipped early, and
        /// ContainsKey stops a distance that comes back later from making a second station. A short
        /// or malformed line throws here.
        /// </summary>
        private static Hashtable _readStations(string[] source)
        {
            var previousDistance = -1;
            var stations = new Hashtable();
            int distance;
            foreach (var line in source)
            {
                if (line.Length <= 2 || line[0] != '6' || line[1] != '6') continue;
                distance = Int32.Parse(line.Substring(9, 9));
                if (previousDistance == distance) continue;
                previousDistance = distance;
                if (!stations.ContainsKey(distance))
                {
                    stations.Add(distance, new Station066(distance));
                }
            }
            return stations;
        }

        #region Save

        /// <summary>
        /// Stations are written in the axis's list order, and only the level numbers in
        /// orderedLevellines are written, in that list's order; a station without a level is passed
        /// over. Any other order value writes an empty file.
        /// </summary>
        public static void SaveFile(string fileName, List<int> orderedLevellines, Export066Order order)
        {
            var builder = new StringBuilder();
            var stations = axis.GetStations();
            if (order == Export066Order.BY_STATIONS)
            {
                foreach (var station in stations)
                {
                    foreach (var levelNumber in orderedLevellines)
                    {
                        var currentLevel = station.GetLevel(levelNumber);
                        if (currentLevel != null)
                        {
                            writeSingleLevelline(builder, currentLevel, station.Distance);
                        }
                    }
                }
            }
            else if (order == Export066Order.BY_LEVELS)
            {
                foreach (var levelNumber in orderedLevellines)
                {
                    foreach (var station in stations)
                    {
                        var currentLevel = station.GetLevel(levelNumber);
                        if (currentLevel != null)
                        {
                            writeSingleLevelline(builder, currentLevel, station.Distance);
                        }
                    }
                }
            }
            File.WriteAllText(fileName, builder.ToString());
        }

        /// <summary>
        /// Writes one level as ceil(n/4) lines: 4 points give one line, 6 points give two (points
        /// 0-3, then 4-5), and an empty level writes nothing. Each line repeats the level number
        /// and distance and carries a 1-based line index.
        /// </summary>
        private static void writeSingleLevelline(StringBuilder destination, Level066 level, double distance)
        {
            // формируем неполные строки
            int fullLineCount = level.NumberOfPoints / 4;
            int partialLineCount;
            if (level.NumberOfPoints % 4 == 0)
                partialLineCount = 0;
            else
                partialLineCount = 1;
            // String.Format alignment pads but never truncates, so a value longer than its width
            // pushes every later column to the right, away from the offsets LoadFile reads.
            for (int j = 0; j < fullLineCount + partialLineCount; j++)
            {
                // The fields are "66", five spaces, then the level number (width 2), the distance
                // (width 9) and the line index (width 2). Each point follows as X (width 8) and Y
                // (width 7). Values are multiplied by 1000 and rounded to int, reversing the
                // load scaling.
                destination.Append("66     " +
                    String.Format("{0,2}", level.LevelNumber) +
                    String.Format("{0,9}", (int)Math.Round(distance * 1000)) +
                    String.Format("{0,2}", j + 1) +
                    String.Format("{0,8}", (int)Math.Round(level.Points[j * 4].X * 1000)) +
                    String.Format("{0,7}", (int)Math.Round(level.Points[j * 4].Y * 1000)));
                // A further point is appended only while its index is below NumberOfPoints, so the
                // last line holds just the one to three points left over.
                if (j * 4 + 1 < level.NumberOfPoints)
                {
                    destination.Append(String.Format("{0,8}", (int)Math.Round(level.Points[j * 4 + 1].X * 1000)) +
                                       String.Format("{0,7}", (int)Math.Round(level.Points[j * 4 + 1].Y * 1000)));
                    if (j * 4 + 2 < level.NumberOfPoints)
                    {
                        destination.Append(String.Format("{0,8}", (int)Math.Round(level.Points[j * 4 + 2].X * 1000)) +
                                           String.Format("{0,7}", (int)Math.Round(level.Points[j * 4 + 2].Y * 1000)));
                        if (j * 4 + 3 < level.NumberOfPoints)
                        {
                            destination.Append(String.Format("{0,8}", (int)Math.Round(level.Points[j * 4 + 3].X * 1000)) +
                                               String.Format("{0,7}", (int)Math.Round(level.Points[j * 4 + 3].Y * 1000)));
                        }
                    }
                }

                destination.Append("\r\n");

            }
        }

        /// <summary>
        /// Writes the given axis with every level number found on any station, sorted ascending,
        /// level by level across stations. Distances and coordinates pass through a plain (int)
        /// cast, which truncates toward zero. It returns true once the file is written, and
        /// failures come out as exceptions.
        /// </summary>
        private static bool SaveFileByLevellines(Axis066 axis, String path)
        {
            var levelNumbers = new List<int>();
            foreach (var station in axis.GetStations())
            {
                foreach (var level in station.GetLevels())
                {
                    if (!levelNumbers.Contains(level.LevelNumber))
                    {
                        levelNumbers.Add(level.LevelNumber);
                    }
                }
            }
            // упорядочиваем номера линий жестко
            levelNumbers.Sort((p, q) => p < q ? -1 : p == q ? 0 : 1);

            var builder = new StringBuilder();
            var stations = axis.GetStations();
            foreach (var levelNumber in levelNumbers)
            {
                for (int i = 0; i < stations.Count; i++)
                {
                    // FindIndex looks the level up by number; -1 means this station lacks it, so
                    // the station is skipped.
                    var currentLevelId = stations[i].GetLevels().FindIndex(a => a.LevelNumber == levelNumber);
                    if (currentLevelId <= -1) continue;
                    var tmpLevel = stations[i].GetLevels()[currentLevelId];
                    // формируем неполные строки
                    int fullLineCount = tmpLevel.NumberOfPoints / 4;
                    int partialLineCount;
                    if (tmpLevel.NumberOfPoints % 4 == 0)
                        partialLineCount = 0;
                    else
                        partialLineCount = 1;
                    for (int j = 0; j < fullLineCount + partialLineCount; j++)
                    {
                        // The column layout and the split into four points per line match
                        // writeSingleLevelline.
                        builder.Append("66     " +
                            String.Format("{0,2}", tmpLevel.LevelNumber) +
                            String.Format("{0,9}", (int)stations[i].Distance) +
                            String.Format("{0,2}", j + 1) +
                            String.Format("{0,8}", (int)tmpLevel.Points[j * 4].X) +
                            String.Format("{0,7}", (int)tmpLevel.Points[j * 4].Y));
                        if (j * 4 + 1 < tmpLevel.NumberOfPoints)
                        {
                            builder.Append(String.Format("{0,8}", (int)tmpLevel.Points[j * 4 + 1].X) +
                                               String.Format("{0,7}", (int)tmpLevel.Points[j * 4 + 1].Y));
                            if (j * 4 + 2 < tmpLevel.NumberOfPoints)
                            {
                                builder.Append(String.Format("{0,8}", (int)tmpLevel.Points[j * 4 + 2].X) +
                                               String.Format("{0,7}", (int)tmpLevel.Points[j * 4 + 2].Y));
                                if (j * 4 + 3 < tmpLevel.NumberOfPoints)
                                {
                                    builder.Append(String.Format("{0,8}", (int)tmpLevel.Points[j * 4 + 3].X) +
                                                       String.Format("{0,7}", (int)tmpLevel.Points[j * 4 + 3].Y));
                                }
                            }
                        }

                        builder.Append("\r\n");

                    }
                }
            }

            File.WriteAllText(path, builder.ToString());
            return true;
        }
        #endregion
    }
}
