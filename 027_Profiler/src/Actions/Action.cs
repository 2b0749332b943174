/*
 * Builds and runs user commands on arcs, lines, conditions, intersection points, humus lines,
 * station clearing and 066 files. CreateAction picks a subclass from the category and then stamps
 * type, data and category onto it. Each subclass's Execute switches on Type to a private handler.
 * Handlers either take their input straight from Data while the static ConstructionLoading flag is
 * set, or ask a controller window or file dialog for it; a null or empty answer ends the handler
 * with no change. Most handlers then pass themselves and an ID to Project.Instance.AddAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Format066Holder;
using Profiler.Settings;
using Profiler.Enums;

namespace Profiler.Actions
{
    /// <summary>
    /// Base of all commands; the same Data property holds different concrete types depending on
    /// subclass, Type and the loading flag, so handlers cast it and a mismatched object raises
    /// InvalidCastException.
    /// </summary>
    public abstract class Action
    {
        public Construction.IActionData Data { get; protected set; }//information about the Action
        public ActionCategory Category { get; private set; }//category of the action
        public ActionType Type { get; private set; }//type of the action
        /// <summary>
        /// Shared by every action because it is static; while true, the add and duplicate handlers
        /// and the 066 load take their input from Data instead of opening a window or dialog.
        /// </summary>
        public static bool ConstructionLoading { get;  protected set; }

        /// <summary>
        /// Must be paired with EndConstructionLoading; if the flag were left set, later user
        /// commands would skip their dialogs and try to cast whatever Data they carry.
        /// </summary>
        internal static void StartConstructionLoading()
        {
            ConstructionLoading = true;
        }

        internal static void EndConstructionLoading()
        {
            ConstructionLoading = false;
        }

        static Action()
        {
            ConstructionLoading = false;
        }

        /// <summary>
        /// Several categories share one class, for example POINT and MIDDLE_POINT both yield
        /// ActionPoint, so Category is kept on the instance for handlers that branch on it. Type,
        /// Data and Category are assigned only after construction through their non-public setters.
        /// LOAD_PROJECT and any category not listed throw NotSupportedException before anything is
        /// set.
        /// </summary>
        public static Action CreateAction(ActionType type, ActionCategory category, Construction.IActionData data)
        {

            Action action = null;
            switch (category)
            {
                case ActionCategory.POINT:
                case ActionCategory.MIDDLE_POINT:
                    action = new ActionPoint();
                    break;
                case ActionCategory.LINE:
                    action = new ActionLine();
                    break;
                case ActionCategory.ARC:
                    action = new ActionArc();
                    break;
                case ActionCategory.POLYLINE:
                case ActionCategory.ALL_POLYLINES:
                    action = new ActionPolyline();
                    break;
                case ActionCategory.CONDITION:
                    action = new ActionCondition();
                    break;
                case ActionCategory.INTERSECTION_POINT:
                case ActionCategory.ALL_INTERSECTION_POINTS:
                    action = new ActionIntersectionPoint();
                    break;
                case ActionCategory.MASTER:
                case ActionCategory.SINGLE:
                case ActionCategory.MULTIPLE:
                case ActionCategory.CONDITIONS_SELECTION:
                case ActionCategory.INTERSECTION_POINT_SELECTION:
                case ActionCategory.LEVELLINES:
                case ActionCategory.CONSTRUCTION:
                case ActionCategory.GROUNDLEVEL:
                case ActionCategory.CROWN_OF_THE_ROAD:
                    action = new ActionSelect();
                    break;
                case ActionCategory.HUMUSLINE:
                    action = new ActionHumusLine();
                    break;
                case ActionCategory.FILE_066:
                    action = new File066Action();
                    break;

                // Both this category and APPLY give an ActionCutAndFill, whose Execute throws
                // NotSupportedException.
                case ActionCategory.CUT_AND_FILL:
                    action = new ActionCutAndFill();
                    break;
                case ActionCategory.LOAD_PROJECT:
                    throw new NotSupportedException();
                case ActionCategory.APPLY:
                    action = new ActionCutAndFill();
                    break;
                case ActionCategory.CLEAR_STATION:
                    action = new ActionClearStation();
                    break;
                default:
                    throw new NotSupportedException();
            }
            
            action.Type = type;
            action.Data = data;
            action.Category = category;
            return action;
        }

        /// <summary>
        /// Used by CreateAction; Data, Type and Category stay at their defaults until the factory
        /// fills them.
        /// </summary>
        public Action() { }

        /// <summary>
        /// Sets only Data; Type and Category keep their defaults because their setters are private
        /// to this class.
        /// </summary>
        protected Action(Construction.IActionData data)
        {
            this.Data = data;
        }

        /// <summary>
        /// Implementations switch on Type; in most of them a Type they do not handle does nothing,
        /// while ActionLine throws.
        /// </summary>
        public abstract void Execute();

    }

    public class ActionCutAndFill : Action
    {
        public override void Execute()
        {
            throw new NotSupportedException();
        }
    }

    public class ActionArc : Action
    {
        /// <summary>
        /// Types other than the four listed fall through and do nothing.
        /// </summary>
        public override void Execute()
        {
            switch (this.Type)
            {
                case ActionType.ADD:
                    add();
                    break;
                case ActionType.EDIT:
                    edit();
                    break;
                case ActionType.DELETE:
                    delete();
                    break;
                case ActionType.DUPLICATE:
                    duplicate();
                    break;
            }
        }

        /// <summary>
        /// While loading, Data must already be an ArcData. Otherwise only the ARC category opens
        /// the arc window; for any other category data stays null and the method returns without a
        /// change.
        /// </summary>
        private void add()
        {
            Construction.ArcData data = null;
            if (ConstructionLoading)
                data = (Construction.ArcData)Data;
            else if (Category == ActionCategory.ARC)
            {

                data = new Controllers.ControllerArcWindow().AddArc();
            }
            if (data == null) //user didn't select enought values or something else
                return;

            // The arc is added to whichever station is currently selected; the recorded ID carries
            // only name and side, with 0 in both numeric slots.
            Profiler.Select.Selection.SelectedStation.AddConstructionObject(data);
            Construction.Project.Instance.AddAction(this, new ID(0, 0, data.Name, data.Side));
        }

        /// <summary>
        /// Outside loading Data must be an ID naming the arc to copy, while during loading it must
        /// be the finished ArcData, so one property carries two types here.
        /// </summary>
        private void duplicate()
        {
            Construction.ArcData data = null;
            if (ConstructionLoading)
            {
                data = (Construction.ArcData)Data;
            }
            else
            {
                data = new Controllers.ControllerArcWindow().AddArcDuplicate(((ID)Data).ObjectName, ((ID)Data).ObjectSide);
            }

            if (data == null) //user didn't select enought values or something else
                return;

            Profiler.Select.Selection.SelectedStation.AddConstructionObject(data);
            Construction.Project.Instance.AddAction(this, new ID(0, 0, data.Name, data.Side));
        }

        private void edit()
        {
            // ConstructionLoading is not consulted, so edit always opens the window and Data must
            // be an ID.
            Construction.ArcData data = new Controllers.ControllerArcWindow().EditArc(((ID)Data).ObjectName, ((ID)Data).ObjectSide);
            if (data == null) //user didnt select anything
                return;
            Profiler.Select.Selection.SelectedStation.EditConstructionObject(data);
            Construction.Project.Instance.AddAction(this, new ID(0, 0, data.Name, data.Side));
        }

        private void delete()
        {

            // The ID that was passed in is recorded as-is, not rebuilt from name and side.
            Profiler.Select.Selection.SelectedStation.DeleteConstructionObject(((ID)Data).ObjectName, ((ID)Data).ObjectSide);
            Construction.Project.Instance.AddAction(this, (ID)Data);
        }

    }

    /// <summary>
    /// Handles selecting an existing humus line (SELECT) and creating a new one (CREATE); other
    /// types do nothing.
    /// </summary>
    class ActionHumusLine : Action
    {
        public override void Execute()
        {
            switch (Type)
            {
                case ActionType.SELECT:
                    hl();
                    break;
                case ActionType.CREATE:
                    create();
                    break;
            }
        }

        internal void create()
        {
            // Data must be an OtherActionData<double>; its value is passed to the provider, which
            // returns the new line's id.
            double value = ((OtherActionData<double>)Data).value;
            int id = Provider.Instance.CreateHumusLine(value);

            // The returned id fills both numeric slots of the ID, and the formatted value serves
            // as its name.
            Construction.Project.Instance.AddAction(this, new ID(id, id, AppSettings.FormatDoubleForDisplay(value), Enums.DisplaySide.MIDDLE));
        }

        private void hl()
        {
            // Data must be an OtherActionData<int> holding the index of the humus line to select;
            // that index fills both numeric slots of the recorded ID, with an empty name.
            int index = ((OtherActionData<int>)Data).value;
            Provider.Instance.SetHumusLine(((OtherActionData<int>)Data).value);

            Construction.Project.Instance.AddAction(this, new ID(index, index, "", Enums.DisplaySide.MIDDLE));
        }
    }

    /// <summary>
    /// Loads levellines from a 066 file into the current axis, or writes the axis out to one.
    /// </summary>
    public class File066Action : Action
    {
        public override void Execute()
        {
            switch (Type)
            {
                case ActionType.LOAD:
                    load066file();
                    break;
                case ActionType.SAVE:
                    save066File();
                    break;
            }
        }

        private void load066file()
        {
            string path = "";
            // During loading the path comes from Data as an OtherActionData<string>; otherwise the
            // dialog supplies it and a cancel returns at once.
            if (ConstructionLoading)
                path = ((OtherActionData<String>)Data).value;
            else
            {
                OpenFileDialog openFileDialog = new OpenFileDialog
                {
                    InitialDirectory = AppSettings.Default066Folder,
                    Filter = "066 files (*.66, *.066)|*.66;*.066|All files|*.*"
                };

                if (openFileDialog.ShowDialog() != DialogResult.OK)
                    return;
                path = openFileDialog.FileName;
            }
            if (path == "")
                return;

            // Exactly one loaded axis is required, because only the first axis of both the
            // provider and the file is used below.
            if (Provider.Instance.AxesCount != 1)
            {
                System.Windows.Forms.MessageBox.Show("Loading 66 file allowed only when one axis is loaded!");
                return;
            }

            // Any further axes in the file are ignored.
            Axis066 axis = File066.LoadFile(path).GetAllAxes()[0];

            Axis myAxis = Provider.Instance.GetAllAxes()[0];
            // Stations are matched by index, not by distance. The file needs at least as many
            // stations as the axis, or the user is warned and nothing changes. Only level numbers
            // that the station lacks are added. Existing ones are never overwritten.
            if (axis.GetStations().Count() < myAxis.NumberOfStations)
            {
                System.Windows.Forms.MessageBox.Show("66 file has fewer stations than the loaded axis!");
                return;
            }
            // Example: an axis with 10 stations and a file with 12 uses file stations 0 to 9 and
            // ignores the last two.
            for (int i = 0; i < myAxis.NumberOfStations; i++)
            {
                Station066 newStation = axis.GetStations()[i];
                Profiler.Construction.Station oldStation = myAxis.GetAllStations()[i];
                foreach (Level066 level in newStation.GetLevels())
                {
                    if (!oldStation.DoesLevellineExists(level.LevelNumber))
                        oldStation.AddNewLevelline(level.LevelNumber, level.Points);
                }
            }

            // The file path is stored as the ID's name.
            Profiler.Construction.Project.Instance.AddAction(this, new ID(0, 0, path, DisplaySide.MIDDLE));
        }

        /// <summary>
        /// The save dialog opens even while ConstructionLoading is set, and no action is recorded
        /// here. Data must be an OtherActionData&lt;Export066Order&gt;.
        /// </summary>
        private void save066File()
        {
            string path = "";
            SaveFileDialog save = new SaveFileDialog();
            save.Filter = "066 files (*.66, *.066)|*.066;*.66|All files (*.*)|*.*";
            save.InitialDirectory = AppSettings.Default066Folder;
            if (save.ShowDialog() != DialogResult.OK)
                return;
            path = save.FileName;

            if (path == "")
                return;

            if (Provider.Instance.AxesCount != 1)
            {
                System.Windows.Forms.MessageBox.Show("Saving 66 file allowed only when one axis is loaded!");
                return;
            }

            Export066Order export = ((OtherActionData<Export066Order>)Data).value;
            // Level numbers flagged for export are gathered into a set so duplicates collapse,
            // then copied to a list sorted ascending for SaveFile.
            HashSet<int> allLevelines = new HashSet<int>();
            foreach (int levelline in Profiler.Select.Selection.GetAllLevellines())
            {
                if (Profiler.Select.Selection.IsLevellineExported(levelline))
                    allLevelines.Add(levelline);
            }

            List<int> allExportedLevelines = allLevelines.ToList();
            allExportedLevelines.Sort((i1, i2) => i1 - i2);

            AxesHolder axesHolder = new AxesHolder();
            Axis066 axe = new Axis066("");
            Axis axis = Provider.Instance.GetAllAxes()[0];
            {
                List<Construction.Station> stationsSorted = new List<Construction.Station>();
                foreach (Construction.Station station in axis.GetAllStations())
                    stationsSorted.Add(station);
                // Stations are written in ascending order of distance rather than list order; a
                // difference that passes IsZero counts as equal. Example: distances 20, 0 and 10
                // give the order 0, 10, 20.
                stationsSorted.Sort((s1, s2) =>
                {
                    if ((s1.DistanceOfStation - s2.DistanceOfStation) < 0d)
                        return -1;
                    else if ((s1.DistanceOfStation - s2.DistanceOfStation).IsZero())
                        return 0;
                    return 1;
                });
                foreach (Construction.Station station in stationsSorted)
                {
                    Station066 station066 = new Station066(station.DistanceOfStation);
                    List<Construction.Levelline> exportedLevelline = new List<Construction.Levelline>();
                    // Per station only exported levellines are kept, ordered by level number, so
                    // every station lists its levels in the same ascending order.
                    foreach (Construction.Levelline levelline in station.GetAllLevellines())
                    {
                        if (Profiler.Select.Selection.IsLevellineExported(levelline.Level))
                            exportedLevelline.Add(levelline);
                    }
                    exportedLevelline.Sort((l1, l2) => l1.Level - l2.Level);
                    foreach (Construction.Levelline levelline in exportedLevelline)
                    {
                        Level066 level066 = new Level066(levelline.Name, levelline.Level, levelline.GetPoints());
                        station066.AddLevel(level066);
                    }
                    axe.AddStation(station066);
                }
                axesHolder.AddAxis(axe);
                // The built axis is assigned to the static File066.axis before SaveFile is called
                // with the sorted level list and the export order.
                File066.axis = axesHolder.GetAllAxes()[0];
                File066.SaveFile(path, allExportedLevelines, export);
            }
        }
    }

    public class ActionClearStation : Action
    {
        public override void Execute()
        {
            // Ignores Type and Data: it always clears the selected station and records a null ID.
            Profiler.Select.Selection.SelectedStation.Clear();
            Construction.Project.Instance.AddAction(this, null);
        }
    }

    /// <summary>
    /// Follows the same add, edit, delete and duplicate pattern as ActionArc, but stores conditions
    /// in the Conditions.Instance singleton instead of the selected station.
    /// </summary>
    public class ActionCondition : Action
    {
        public override void Execute()
        {
            switch (this.Type)
            {
                case ActionType.ADD:
                    add();
                    break;
                case ActionType.EDIT:
                    edit();
                    break;
                case ActionType.DELETE:
                    delete();
                    break;
                case ActionType.DUPLICATE:
                    duplicate();
                    break;
            }
        }

        private void add()
        {
            Condition.ConditionData data = null;
            // While loading, Data must be a ConditionData; otherwise only the CONDITION category
            // opens the window.
            if (ConstructionLoading)
                data = (Condition.ConditionData)Data;
            else if (Category == ActionCategory.CONDITION)
            {

                data = new Controllers.ControllerConditionWindow().AddCondition();
            }
            if (data == null) //user didn't select enought values or something else
                return;

            Condition.Conditions.Instance.AddCondition(data);
            Construction.Project.Instance.AddAction(this, new ID(0, 0, data.Name, data.Side));
        }

        private void duplicate()
        {
            Condition.ConditionData data = null;
            if (ConstructionLoading)
            {
                data = (Condition.ConditionData)Data;
            }
            else
            {
                // Outside loading Data must be an ID naming the condition to copy.
                data = new Controllers.ControllerConditionWindow().DuplicateCondition(((ID)Data).ObjectName, ((ID)Data).ObjectSide);
            }

            if (data == null) //user cancelled
                return;

            Condition.Conditions.Instance.AddCondition(data);
            Construction.Project.Instance.AddAction(this, new ID(0, 0, data.Name, data.Side));
        }

        private void edit()
        {
            // The edit window always opens; Data must be an ID, and a null result leaves the
            // condition unchanged.
            Condition.ConditionData data = new Controllers.ControllerConditionWindow().EditCondition(((ID)Data).ObjectName, ((ID)Data).ObjectSide);
            if (data == null) //user didnt select anything
                return;
            Condition.Conditions.Instance.EditCondition(data);
            Construction.Project.Instance.AddAction(this, new ID(0, 0, data.Name, data.Side));
        }

        private void delete()
        {
            // The incoming ID is recorded unchanged.
            Condition.Conditions.Instance.DeleteCondition(((ID)Data).ObjectName, ((ID)Data).ObjectSide);
            Construction.Project.Instance.AddAction(this, (ID)Data);
        }
    }

    /// <summary>
    /// Adds the APPLY type, which copies intersection points onto the selected station.
    /// </summary>
    public class ActionIntersectionPoint : Action
    {
        public override void Execute()
        {
            switch (this.Type)
            {
                case ActionType.ADD:
                    add();
                    break;
                case ActionType.EDIT:
                    edit();
                    break;
                case ActionType.DELETE:
                    delete();
                    break;
                case ActionType.APPLY:
                    // APPLY branches on Category: a single point by ID, or every stored point; any
                    // other category does nothing.
                    if(Category == ActionCategory.INTERSECTION_POINT)
                        applyIntersectionPoint();
                    else if(Category == ActionCategory.ALL_INTERSECTION_POINTS)
                        applyAllIntersectionPoints();
                    break;
                
                case ActionType.DUPLICATE:
                    duplicate();
                    break;
            }
        }

        private void add()
        {
            IntersectionPoint.IntersectionPointData data = null;
            // While loading, Data must be an IntersectionPointData; otherwise only the
            // INTERSECTION_POINT category opens the window.
            if (ConstructionLoading)
                data = (IntersectionPoint.IntersectionPointData)Data;
            else if (Category == ActionCategory.INTERSECTION_POINT)
            {
                data = new Controllers.ControllerIntersectionPoint().AddIntersectionPoint();
            }
            if (data == null) //user didn't select enought values or something else
                return;

            IntersectionPoint.IntersectionPoints.Instance.AddIntersectionPoint(data);
            Construction.Project.Instance.AddAction(this, new ID(0, 0, data.Name, data.Side));
        }

        private void duplicate()
        {
            IntersectionPoint.IntersectionPointData data = null;
            if (ConstructionLoading)
            {
                data = (IntersectionPoint.IntersectionPointData)Data;
            }
            else
            {
                // Outside loading Data must be an ID naming the intersection point to copy.
                data = new Controllers.ControllerIntersectionPoint().DuplicateIntersectionPoint(((ID)Data).ObjectName, ((ID)Data).ObjectSide);
            }

            if (data == null) //user cancelled
                return;

            IntersectionPoint.IntersectionPoints.Instance.AddIntersectionPoint(data);
            Construction.Project.Instance.AddAction(this, new ID(0, 0, data.Name, data.Side));
        }

        private void edit()
        {
            // The window always opens; Data must be an ID.
            IntersectionPoint.IntersectionPointData data = new Controllers.ControllerIntersectionPoint().EditIntersectionPoint(((ID)Data).ObjectName, ((ID)Data).ObjectSide);
            if (data == null) //user didnt select anything
                return;
            IntersectionPoint.IntersectionPoints.Instance.EditIntersectionPoint(data);
            Construction.Project.Instance.AddAction(this, new ID(0, 0, data.Name, data.Side));
        }

        private void delete()
        {
            IntersectionPoint.IntersectionPoints.Instance.DeleteIntersectionPoint(((ID)Data).ObjectName, ((ID)Data).ObjectSide);
            Construction.Project.Instance.AddAction(this, (ID)Data);
        }

        private void applyIntersectionPoint()
        {
            // The point is found by name and side from the ID in Data, applied to the selected
            // station, and the station is refreshed before the action is recorded.
            IntersectionPoint.IntersectionPoints.Instance.GetIntersectionPoint(((ID)Data).ObjectName, ((ID)Data).ObjectSide).ApplyIntersectionPoint(Select.Selection.SelectedStation);
            Select.Selection.SelectedStation.Refresh();
            Construction.Project.Instance.AddAction(this, (ID)Data);
        }

        private void applyAllIntersectionPoints()
        {
            // Each entry is cast to IntersectionPointSingle, applied to the selected station and
            // recorded under its own MyID, so one action entry is added per point; with no points
            // only the refresh runs.
            foreach (IntersectionPoint.IIntersectionPoint intersectionPoint in IntersectionPoint.IntersectionPoints.Instance.GetAllIntersectionPoints())
            {
                ((IntersectionPoint.IntersectionPointSingle)intersectionPoint).ApplyIntersectionPoint(Select.Selection.SelectedStation);
                Construction.Project.Instance.AddAction(this, intersectionPoint.MyID);
            }
            // The station is refreshed once after all points are applied, not after each one.
            Select.Selection.SelectedStation.Refresh();
        }
    }

    public class ActionLine : Action
    {
        public override void Execute()
        {
            // Only ADD, DELETE and DUPLICATE are handled; EDIT and any other type throw
            // NotSupportedException.
            switch (this.Type)
            {
                case ActionType.ADD:
                    add();
                    break;
                case ActionType.DELETE:
                    delete();
                    break;
                case ActionType.DUPLICATE:
                    duplicate();
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        private void add()
        {
            // While loading, Data must be a LineData; otherwise only the LINE category opens the
            // line window.
            Construction.LineData data = null;
            if (ConstructionLoading)
                data = (Construction.LineData)Data;
            else if (Category == ActionCategory.LINE)
            {

                data = new Controllers.ControllerLineWindow().AddLine();
            }
            if (data == null) //user didn't select enought values or something else
                return;

            Profiler.Select.Selection.SelectedStation.AddConstructionObject(data);
            Construction.Project.Instance.AddAction(this, new ID(0, 0, data.Name, data.Side));
        }

        private void duplicate()
        {
            Construction.LineData data = null;
            if (ConstructionLoading)
            {
                data = (Construction.LineData)Data;
            }
            else
            {
                // Outside loading Data must be an ID naming the line to copy.
                data = new Controllers.ControllerLineWindow().AddDuplicateLine(((ID)Data).ObjectName, ((ID)Data).ObjectSide);
            }

            if (data == null) //user didn't select enought values or something else
                return;

            Profiler.Select.Selection.SelectedStation.AddConstructionObject(data);
            Construction.Project.Instance.AddAction(this, new ID(0, 0, data.Name, data.Side));
        }

        private void delete()
        {

            // Removes the named line from the selected station and records the incoming ID
            // unchanged.
            Profiler.Select.Selection.SelectedStation.DeleteConstructionObject(((ID)Data).ObjectName, ((ID)Data).ObjectSide);
            Construction.Project.Instance.AddAction(this, (ID)Data);
        }

    }
}
