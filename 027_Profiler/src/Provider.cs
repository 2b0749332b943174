/*
 * Holds the project's axes in one lazily created instance and answers questions about them. Axes
 * live in a dictionary sorted by ID, and a separate set of IDs marks which are displayed; every
 * query for displayed axes filters the sorted values through that set. Level changes are broadcast
 * to every axis, displayed or not. The name checks combine rules from the selected station, the
 * condition and intersection point registries and the reserved base names. Dispose drops the
 * instance, so the next access starts with no axes and level lines shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Format066Holder;
using Profiler.Enums;
using Profiler.Settings;
using Profiler.Select;
using System.Resources;
using Profiler.Construction;
using System.Windows.Threading;

namespace Profiler
{
    public enum DisplayedOptions
    {
        LEVELLINES,
        CONSTRUCTION
    }

    public enum ProgramType
    {
        AUTOCAD,
        BRICSCAD
    }

    /// <summary>
    /// The axes of the project and the rules for names across them. A singleton, reset by Dispose.
    /// </summary>
    public class Provider
    {
        private static Provider instance;

        /// <summary> Axis of the master (null) station. </summary>
        public static readonly Axis NullAxis = new Axis(-10, "Master");

        /// <summary> Axis of the multiple-selection station. </summary>
        public static readonly Axis MultipleAxis = new Axis(-20, "Selection");

        /// <summary>
        /// Sorted by ID, so GetAllAxes and GetDisplayedAxes return axes in ascending ID order.
        /// </summary>
        private readonly SortedDictionary<int, Axis> axes = new SortedDictionary<int, Axis>();
        /// <summary>
        /// IDs of displayed axes; it can hold IDs with no axis, which the queries ignore because
        /// they start from the axes.
        /// </summary>
        private readonly HashSet<int> displayedAxes = new HashSet<int>();
        /// <summary>
        /// Both stations are created on first use and belong to the instance, so Dispose discards
        /// them too.
        /// </summary>
        private StationNull nullStation;
        private StationMultiple multipleStation;

        private Provider()
        {
            Displayed = DisplayedOptions.LEVELLINES;
        }

        public static Provider Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Provider();
                }
                return instance;
            }
        }

        /// <summary>
        /// Only the instance is dropped; the static NullAxis and MultipleAxis stay.
        /// </summary>
        public static void Dispose()
        {
            instance = null;
        }

        /// <summary> Whether level lines or the construction is shown. </summary>
        public DisplayedOptions Displayed { get; set; }

        public StationNull NullStation
        {
            get
            {
                if (nullStation == null)
                {
                    nullStation = new StationNull();
                }
                return nullStation;
            }
        }

        public StationMultiple MultipleStation
        {
            get
            {
                if (multipleStation == null)
                {
                    multipleStation = new StationMultiple();
                }
                return multipleStation;
            }
        }

        /// <summary> Shows every axis when the main window starts. </summary>
        public void Initialize()
        {
            SetAllAxesDisplayed(true);
        }

        /// <summary>
        /// Add throws ArgumentException when the ID is already in use; a new axis starts displayed.
        /// </summary>
        public void CreateAxis(int id, string name)
        {
            axes.Add(id, new Axis(id, name));
            displayedAxes.Add(id);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an ID that has no axis.
        /// </summary>
        public Axis GetAxis(int id)
        {
            return axes[id];
        }

        public List<Axis> GetAllAxes()
        {
            return axes.Values.ToList();
        }

        public List<Axis> GetDisplayedAxes()
        {
            return axes.Values.Where(a => displayedAxes.Contains(a.MyId)).ToList();
        }

        public int AxesCount
        {
            get { return axes.Count; }
        }

        /// <summary>
        /// HashSet add and remove make this idempotent: showing a shown axis or hiding a hidden one
        /// changes nothing.
        /// </summary>
        public void SetAxisDisplayed(int id, bool displayed)
        {
            if (displayed)
            {
                displayedAxes.Add(id);
            }
            else
            {
                displayedAxes.Remove(id);
            }
        }

        /// <summary>
        /// Only IDs of existing axes are touched; IDs in the set that have no axis stay as they
        /// are.
        /// </summary>
        public void SetAllAxesDisplayed(bool displayed)
        {
            foreach (int id in axes.Keys)
            {
                SetAxisDisplayed(id, displayed);
            }
        }

        public bool IsAxisDisplayed(Axis axis)
        {
            return displayedAxes.Contains(axis.MyId);
        }

        public Station GetStation(ID id)
        {
            return GetAxis(id.AxisID).GetStation(id);
        }

        /// <summary>
        /// Looks only at displayed axes, so hidden axes with stations don't count, and having no
        /// axes gives false.
        /// </summary>
        public bool IsThereAtLeastOneLoadedStation()
        {
            return GetDisplayedAxes().Any(a => a.NumberOfStations > 0);
        }

        /// <summary>
        /// Sets the same level on every axis, hidden ones included.
        /// </summary>
        public void SetGroundLevel(int level)
        {
            foreach (Axis axis in axes.Values)
            {
                axis.SetGroundLevel(level);
            }
        }

        public void SetCrownOfTheRoad(int level)
        {
            foreach (Axis axis in axes.Values)
            {
                axis.SetCrownOfTheRoad(level);
            }
        }

        public void SetHumusLine(int level)
        {
            foreach (Axis axis in axes.Values)
            {
                axis.SetHumusLine(level);
            }
        }

        /// <summary>
        /// Makes a humus line in every station: the ground level moved down by the offset, under the
        /// first free level number above those in use. It becomes the humus line; its number is
        /// returned. Needs the ground level to be chosen.
        /// </summary>
        public int CreateHumusLine(double offset)
        {
            if (!Level.IsGroundLevelSet)
            {
                throw new Exception("Select ground level");
            }
            // The first pass finds one number above every existing level in all stations, so each
            // station gets the humus line under the same number; for levels 0, 1 and 3 it is 4,
            // and with no level lines it stays 0.
            int level = 0;
            foreach (Axis axis in axes.Values)
            {
                foreach (Station station in axis.GetAllStations())
                {
                    foreach (Levelline line in station.GetAllLevellines())
                    {
                        level = Math.Max(level, line.Level + 1);
                    }
                }
            }
            foreach (Axis axis in axes.Values)
            {
                foreach (Station station in axis.GetAllStations())
                {
                    // Each ground level point is moved down by the offset: with offset 0.3, (12,
                    // 100.5) becomes (12, 100.2).
                    List<Point2D> points = station.GetGroundlevelPoints().Select(p => new Point2D(p.X, p.Y - offset)).ToList();
                    station.AddNewLevelline(level, points, BasicObjectsNames.HumusLine);
                }
            }
            // Only after every station has the new line is it set as the humus line on all axes.
            SetHumusLine(level);
            return level;
        }

        public bool IsNameAllowedInSelectedStations(string name, DisplaySide side)
        {
            return Selection.SelectedStation.IsNameAllowed(name, side);
        }

        /// <summary> The base points and reference lines every station has. </summary>
        public bool IsNameReserved(string name)
        {
            return name == BasicObjectsNames.PointA || name == BasicObjectsNames.PointL || name == BasicObjectsNames.PointR
                || name == BasicObjectsNames.GroundLevel || name == BasicObjectsNames.CrownOfTheRoad || name == BasicObjectsNames.HumusLine;
        }

        /// <summary>
        /// Only the condition registry is consulted; the default cut and fill names are tested
        /// separately by IsConditionNameDefault.
        /// </summary>
        public bool IsConditionNameAllowed(string name, DisplaySide side)
        {
            return !Condition.Conditions.Instance.DoesConditionExist(name, side);
        }

        /// <summary> The names of the conditions cut and fill creates. </summary>
        public bool IsConditionNameDefault(string name)
        {
            return name == BasicObjectsNames.CutAndFillConditionForP1 || name == BasicObjectsNames.CutAndFillCondition
                || name == BasicObjectsNames.ConditionNameFillFill || name == BasicObjectsNames.ConditionNameFillCut
                || name == BasicObjectsNames.ConditionNameCutFill || name == BasicObjectsNames.ConditionNameCutCut;
        }

        /// <summary>
        /// Allowed only when no intersection point of that name exists on the side and the name is
        /// not one of the reserved base names.
        /// </summary>
        public bool IsIntersectionPointAllowed(string name, DisplaySide side)
        {
            return !IntersectionPoint.IntersectionPoints.Instance.DoesIntersectionPointExist(name, side) && !IsNameReserved(name);
        }
    }
}
