/*
 * Keeps the global station selection for the profile view. It holds a mode (master, single or
 * multiple) with its display name, the station each mode resolves to, and a named history of range
 * selections, where the latest entry drives multiple mode. It also tracks separate display and
 * export flags for each levelline number. The static constructor and Dispose both run Initialize,
 * which takes the null and multiple stations from the Provider instance and returns to master mode
 * with empty history and flags. Factory helpers build SingleSelection filters whose names are
 * derived from their arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Profiler.Construction;
using Profiler.Enums;
using Profiler.IntersectionPoint;
using Profiler.Settings;

namespace Profiler.Select
{
    public class Selection
    {
        private static string masterSelectionName;
        private static string singleSelectionName;

        private static Station StationSingle;
        private static StationNull NullStation;
        private static StationMultiple MultipleStation;

        /// <summary>
        /// Ordered oldest to newest; names stay unique because AddSelection replaces any entry with
        /// the same name.
        /// </summary>
        internal static List<SingleSelection> SelectionHistory;

        #region Constructor

        static Selection()
        {
            masterSelectionName = BasicObjectsNames.MasterSelectionName;
            singleSelectionName = BasicObjectsNames.SingleSelectionName;
            Initialize();
        }

        private static void Initialize()
        {
            SelectedLevellinesForDisplay = new Dictionary<int, bool>();
            // Sorted so that GetAllLevellines returns level numbers in ascending order.
            SelectedLevellinesForExport = new SortedDictionary<int, bool>();
            StationSingle = null;
            MultipleStation = Profiler.Provider.Instance.MultipleStation;
            NullStation = Profiler.Provider.Instance.NullStation;
            SelectedType = SelectionOptions.MASTER;
            SelectionName = masterSelectionName;
            SelectionHistory = new List<SingleSelection>();
        }

        public static void Dispose()
        {
            Initialize();
        }

        public static SelectionOptions SelectedType { get; private set; }
        public static string SelectionName { get; private set; }

        private static Dictionary<int, bool> SelectedLevellinesForDisplay { get; set; }
        private static SortedDictionary<int, bool> SelectedLevellinesForExport { get; set; }
        #endregion
        public static List<int> GetAllLevellines()
        {
            // Returns every level that has an export entry, including those set to false; use
            // IsLevellineExported to test the flag itself.
            return SelectedLevellinesForExport.Keys.ToList();
        }
        public static void ClearLevellinesSelection()
        {
            SelectedLevellinesForDisplay.Clear();
            SelectedLevellinesForExport.Clear();
        }

        /// <summary>
        /// Adds the level if it is new, otherwise overwrites its flag; the display and export flags
        /// are kept independently.
        /// </summary>
        public static void SetLevellineDisplayed(int level, bool displayed)
        {
            if (!SelectedLevellinesForDisplay.ContainsKey(level))
            {
                SelectedLevellinesForDisplay.Add(level, displayed);
            }
            else
            {
                SelectedLevellinesForDisplay[level] = displayed;
            }
        }

        public static void SetLevellineExported(int level, bool exported)
        {
            if (!SelectedLevellinesForExport.ContainsKey(level))
            {
                SelectedLevellinesForExport.Add(level, exported);
            }
            else
            {
                SelectedLevellinesForExport[level] = exported;
            }
        }

        /// <summary>
        /// Levels never registered count as not displayed.
        /// </summary>
        public static bool IsLevellineDisplayed(int level)
        {
            return SelectedLevellinesForDisplay.ContainsKey(level) && SelectedLevellinesForDisplay[level];
        }

        public static bool IsLevellineExported(int level)
        {
            return SelectedLevellinesForExport.ContainsKey(level) && SelectedLevellinesForExport[level];
        }

        public static List<Station> SelectedStations { get; private set; }
        /// <summary>
        /// In multiple mode this is the ID list stored in the latest history entry; the other modes
        /// wrap the resolved station's ID in a one-element list.
        /// </summary>
        private static List<ID> SelectedStationsIds
        {
            get
            {
                if (SelectedType == SelectionOptions.MULTIPLE)
                {
                    return SelectionHistory.Last().Stations;
                }
                else if (SelectedType == SelectionOptions.SINGLE)
                {
                    return new List<ID> { SelectedStation.MyID };
                }
                else
                {
                    return new List<ID> { NullStation.MyID };
                }
            }
        }

        /// <summary>
        /// Resolves the current mode to a station object: the shared null station for master, the
        /// shared multiple station for multiple, and the station looked up by SetSingleStation for
        /// single. Any other enum value throws.
        /// </summary>
        public static Station SelectedStation
        {
            get
            {
                switch (SelectedType)
                {
                    case SelectionOptions.MASTER:
                        {
                            return NullStation;
                        }
                    case SelectionOptions.MULTIPLE:
                        {
                            return MultipleStation;
                        }
                    case SelectionOptions.SINGLE:
                        {
                            return StationSingle;
                        }
                    default: throw new Exception();
                }
            }
        }

        public static void SetMasterStation()
        {
            SelectedType = SelectionOptions.MASTER;
            SelectionName = masterSelectionName;
        }

        /// <summary>
        /// The station is found through the axis named by stationID.AxisID and kept until the next
        /// call.
        /// </summary>
        public static void SetSingleStation(ID stationID)
        {
            SelectedType = SelectionOptions.SINGLE;
            SelectionName = singleSelectionName;
            StationSingle = Profiler.Provider.Instance.GetAxis(stationID.AxisID).GetStation(stationID);
        }

        #region Single, Master or Multiple selection

        /// <summary>
        /// The range is added first because the stations are calculated from the last history
        /// entry, which is this range. MultipleStation applies the new selection only after
        /// SelectedStations is filled.
        /// </summary>
        public static void SetStationsRange(SingleSelection range)
        {
            SelectedType = SelectionOptions.MULTIPLE;
            SelectionName = range.Name;
            AddSelection(range);
            SelectedStations = SelectionHistory.Last().CalculateStations();
            MultipleStation.ApplyNewSelection();
        }

        #endregion

        #region Selections history

        /// <summary>
        /// A same-named entry is removed and the new one appended, so re-adding a name moves it to
        /// the end: with history [A, B, C], adding a new B gives [A, C, B].
        /// </summary>
        public static void AddSelection(SingleSelection range)
        {
            SingleSelection oldSel = null;
            foreach (SingleSelection ss in SelectionHistory)
            {
                if (ss.Name == range.Name)
                {
                    oldSel = ss;
                    break;
                }
            }
            if (oldSel != null)
            {
                SelectionHistory.Remove(oldSel);
            }
            SelectionHistory.Add(range);
        }

        /// <summary>
        /// Matches by exact, case-sensitive name; returns null when nothing matches.
        /// </summary>
        public static SingleSelection GetSelection(string name)
        {
            foreach (SingleSelection ss in SelectionHistory)
            {
                if (ss.Name == name)
                {
                    return ss;
                }
            }
            return null;
        }

        public static SingleSelection LastSelection
        {
            get
            {
                if (SelectionHistory.Count > 0)
                {
                    return SelectionHistory.Last();
                }
                return null;
            }
        }

        /// <summary>
        /// Removes only the first matching entry and ignores an unknown name; the current mode and
        /// SelectedStations are not changed.
        /// </summary>
        public static void RemoveSelection(string name)
        {
            for (int i = 0; i < SelectionHistory.Count; i++)
            {
                if (SelectionHistory[i].Name == name)
                {
                    SelectionHistory.RemoveAt(i);
                    return;
                }
            }
        }
        #endregion

        /// <summary>
        /// Registers a level as displayed and exported only where it has no entry yet, so an
        /// existing false flag is kept.
        /// </summary>
        internal static void AddLevellineNumber(int level)
        {
            if (!SelectedLevellinesForDisplay.ContainsKey(level))
            {
                SelectedLevellinesForDisplay.Add(level, true);
            }
            if (!SelectedLevellinesForExport.ContainsKey(level))
            {
                SelectedLevellinesForExport.Add(level, true);
            }
        }

        /// <summary>
        /// The name joins condition, side and value with hyphens, as in "name-&lt;side&gt;-True";
        /// the null station list makes the filter start from all stations of the displayed axes.
        /// </summary>
        internal static SingleSelection CreateSingleSelectionForCondition(string conditionName, DisplaySide conditionSide, bool value)
        {
            return new SingleSelection(conditionName + "-" + conditionSide.ToString() + "-" + value.ToString(),
                                       null,
                                       new List<StringBoolPair> { new StringBoolPair(conditionName, value, conditionSide) },
                                       new List<StringBoolPair>());
        }

        /// <summary>
        /// Uses the same naming, but the single pair is an intersection-point filter and the
        /// condition list is empty.
        /// </summary>
        internal static SingleSelection CreateSingleSelectionForIntersectionPoint(string intersectionName, DisplaySide intersectionSide, bool value)
        {
            return new SingleSelection(intersectionName + "-" + intersectionSide.ToString() + "-" + value.ToString(),
                                       null,
                                       new List<StringBoolPair>(),
                                       new List<StringBoolPair> { new StringBoolPair(intersectionName, value, intersectionSide) });
        }

        /// <summary>
        /// Named with an "-Alt" or "-NotAlt" suffix; the pair's value is always true, and the
        /// alternative flag is carried separately.
        /// </summary>
        internal static SingleSelectionAlternativePoints CreateSingleSelectionAlternativePoint(string intersectionName, DisplaySide intersectionSide,
            bool isAlternative)
        {
            return new SingleSelectionAlternativePoints(intersectionName + (isAlternative ? "-Alt" : "-NotAlt"),
                                                new StringBoolPair(intersectionName, true, intersectionSide),
                                                isAlternative);
        }

        /// <summary>
        /// Only the first two entries of each array are used, so each array needs at least two; a
        /// station must meet both conditions to be kept.
        /// </summary>
        internal static SingleSelection CreateSingleSelectionForConditions(string selectionName, string[] names, DisplaySide[] sides, bool[] values)
        {
            return new SingleSelection(selectionName,
                                       null,
                                       new List<StringBoolPair> { 
                                           new StringBoolPair(names[0], values[0], sides[0]), 
                                            new StringBoolPair(names[1], values[1], sides[1]) 
                                        },
                                       new List<StringBoolPair>());
        }
    }
}
