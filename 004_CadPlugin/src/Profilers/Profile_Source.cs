/*
 * Stores profile level lines that carry drawing polyline ids, grouped by axis, then by profile,
 * then by level number. It then writes them back into the cross sections of existing axes through
 * a COM wrapper. Add builds this tree and rejects a second level line with the same level in one
 * profile. ApplyDataToExistingAxes walks the tree axis by axis. It matches each profile to a
 * section by its rounded station and replaces or adds section terrains from the stored polylines,
 * asking the user through message boxes along the way. CustomSettings holds the fixed-point
 * station conversion that Add's callers and the station matching both rely on.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using C123InteropWrapper;
using MyLog;
using MyUtilities.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace CadPlugin.Profilers
{
    internal class AxisEntities
    {
        /// <summary>
        /// Axes keyed by axis index; each wrapper owns its own profile and level line dictionaries.
        /// </summary>
        private Dictionary<int, AxisWrapper> axes = new Dictionary<int, AxisWrapper>();

        public void Add(SingleAxis axis, ProfileData profile, LevelLine levelLine, ObjectId polylineId)
        {
            // Wrappers are created the first time an axis or profile index appears, so later calls
            // with the same indices extend the same branch.
            if (!axes.ContainsKey(axis.Index)) {
                axes.Add(axis.Index, new AxisWrapper(axis));
            }

            var axisWr = axes[axis.Index];

            if (!axisWr.Profiles.ContainsKey(profile.Index)) {
                axisWr.Profiles.Add(profile.Index, new ProfileWrapper(profile));
            }

            var profileWr = axisWr.Profiles[profile.Index];

            var levelLines = profileWr.Levellines;
            if (!levelLines.ContainsKey(levelLine.Level)) {
                levelLines.Add(levelLine.Level, new LevellineWrapper(levelLine, polylineId));
            } else throw new MyExceptions.DuplicateObjectException($"Axis <{axis.Name}/{axis.Index}> already has levelline <{levelLine.Level}> set!");
        }

        private class AxisWrapper
        {
            public int Id { get { return Axis.Index; } }
            public SingleAxis Axis { get; set; }
            public Dictionary<int, ProfileWrapper> Profiles { get; } = new Dictionary<int, ProfileWrapper>();

            public AxisWrapper(SingleAxis axis)
            {
                Axis = axis;
            }
        }

        private class ProfileWrapper
        {
            /// <summary>
            /// Reports the station distance, not the profile index used as this wrapper's
            /// dictionary key; it appears only in the not-found debug message.
            /// </summary>
            public int Id { get { return Data.Distance; } }
            public ProfileData Data { get; set; }
            public Dictionary<int, LevellineWrapper> Levellines { get; } = new Dictionary<int, LevellineWrapper>();

            public ProfileWrapper(ProfileData data)
            {
                Data = data;
            }
        }

        private class LevellineWrapper
        {
            public int Id { get { return Level.Level; } }
            public LevelLine Level { get; set; }
            public ObjectId PolylineId { get; set; }

            public LevellineWrapper(LevelLine level, ObjectId polylineId)
            {
                Level = level;
                PolylineId = polylineId;
            }
        }


        public void ApplyDataToExistingAxes()
        {
            MyTraceSource.Information("Started applying levellines from profiler to drawing");

            COM123CADWrapper rec = new COM123CADWrapper();

            // Cancel stops the whole run before BeginUpdate is called, so no update bracket is
            // left open; No skips only this axis.
            foreach (var axi in axes) {
                var ask = MessageBox.Show($"Hinzu Achse <{axi.Value.Axis.Name}> ?", "", MessageBoxButton.YesNoCancel);

                switch (ask) {
                    case MessageBoxResult.Cancel:
                        return;

                    case MessageBoxResult.No:
                        continue;

                    default:
                        break;
                }

                int[] sections = rec.Dwg.GetAxisQSects((short)axi.Value.Axis.Index);
                Dictionary<int, int> sectionSations = new Dictionary<int, int>();
                // Every section of the axis is made active once just to read its station, so the
                // active section changes; the matching loop below re-activates the section it
                // needs.
                for (short j = 0; j < sections.Length; j++) {
                    short idx22 = (short)sections[j];
                    rec.Sect.SetActiveQSect(idx22);

                    var distance = rec.Sect.QSStation;
                    // Same fixed-point scaling as CustomSettings.DistanceToInt, so stations match
                    // ProfileData.Distance as integers, e.g. 12.34567 becomes 123456.7 and rounds
                    // to 123457. Two sections that round to the same value make Add throw.
                    var roundedDistance = (int)Math.Round(distance * 10 * 1000, 0);
                    sectionSations.Add(roundedDistance, (int)idx22);
                }

                // EndUpdate in the finally block runs even when an exception from the terrain
                // lookup escapes the profile loop.
                rec.Sect.BeginUpdate();
                try {

                // Shared by all profiles of this axis and reset for the next axis; the
                // all-or-single question is asked only once, at the first existing terrain that
                // would be replaced.
                bool force = true;
                bool asked = false;
                foreach (var profi in axi.Value.Profiles) {
                    // Profiles whose station has no section on this axis are skipped silently,
                    // apart from a debug line.
                    if (!sectionSations.ContainsKey(profi.Value.Data.Distance)) {
                        Debug.WriteLine($"Axis {axi.Value.Id} station {profi.Value.Id} not found!");
                        continue;
                    }

                    var idx = sectionSations[profi.Value.Data.Distance];
                    rec.Sect.SetActiveQSect((short)idx);

                    string[] terr = rec.Sect.GetTerrains();
                    // Maps each terrain's borderline number to its terrain name, so a level line
                    // can find the terrain that already uses its level number.
                    Dictionary<string, string> terrains = new Dictionary<string, string>();
                    foreach (var tr in terr) {
                        rec.SectTerrain.SetTerrain(tr);
                        string lineNumber = rec.SectTerrain.BorderlineNumber;
                        terrains.Add(lineNumber, tr);
                    }

                    foreach (var linie in profi.Value.Levellines) {
                        // Failures are caught per level line, shown to the user, and the loop goes
                        // on with the next level line.
                        try {
                            var plId = linie.Value.PolylineId.Handle.ConvertToString();
                            var lineName = linie.Value.Level.Name;
                            var nr = linie.Value.Level.Level.ToString();

                            // An existing terrain with the same number is removed before the new
                            // one is added; if the user declines, the old terrain stays and the
                            // new level line is not added.
                            if (terrains.ContainsKey(nr)) {
                                bool change = true;
                                if (!asked) {
                                    var ask2 = MessageBox.Show($"Aktualisiere Alle Horizonte oder <Nein>für Einzelne Profile?", "", MessageBoxButton.YesNo);
                                    force = ask2 == MessageBoxResult.Yes;
                                    asked = true;
                                }

                                if (!force) {
                                    rec.Sect.ZoomExtents();
                                    var ask2 = MessageBox.Show($"Aktualisiere Horizont <{nr}> in Profil <{profi.Value.Data.Name}>?", "", MessageBoxButton.YesNo);
                                    change = ask2 == MessageBoxResult.Yes;
                                }

                                if (change) {
                                    rec.Sect.RemoveTerrain(terrains[nr]);
                                    MyTraceSource.Information($"Deleted existing levelline <{nr}> on profile <{profi.Value.Data.Name}>");
                                } else {
                                    MyTraceSource.Information($"Skipped deleting <{nr}> on profile <{profi.Value.Data.Name}>. New levelline not applied.");
                                    continue;
                                }
                            }

                            string newTerrain = rec.Sect.AddNewTerrainFromPolyline(plId, lineName, nr);
                        } catch (Exception ex) {
                            Debug.WriteLine("Error when creating terrain. " + ex.Message);
                            MessageBox.Show($"Fehler bei Horizont <{linie.Value.Level.Level}> in Profil <{profi.Value.Data.Name}>: {ex.Message}", "", MessageBoxButton.OK);
                        }
                    }
                }

                } finally {
                    rec.Sect.EndUpdate();
                }
            }

            MyTraceSource.Information("Finished profiler!");
        }
    }

    public static class CustomSettings
    {
        public const int GroundLevelIndex = 10;
        public const int CrownOfTheRoadIndex = 20;
        public const int LinksIndex = 30;
        public const int RechtIndex = 40;

        public const string ProfilerPolylinesName = "123_Qschnitt_KZ_";

        /// <summary>
        /// Example: index 10 gives "123_Qschnitt_KZ_10".
        /// </summary>
        public static string CreateLevellineName(int index)
        {
            return ProfilerPolylinesName + index;
        }

        /// <summary>
        /// Stores a distance as an integer in units of 1/10000, e.g. 1.23456 becomes 12346;
        /// Math.Round uses its default midpoint rounding.
        /// </summary>
        public static int DistanceToInt(Double distance)
        {
            return (int)Math.Round(distance * 10 * 1000);
        }

        public static double DistanceFromInt(int distance)
        {
            // Inverse of DistanceToInt up to rounding: 12346 gives 1.2346.
            return distance / 10000d;
        }

    }
}
