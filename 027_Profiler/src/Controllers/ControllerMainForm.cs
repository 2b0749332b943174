/*
 * Drives the main profile-editing window: the form forwards user gestures to methods here, which
 * change model state through Action.CreateAction(...).Execute(), Selection, drawing options or
 * Drawer, then rebuild the affected grids, trees and lists and repaint the picture-box layers.
 * Three lookup fields keep the station trees, the axis check list and the range grid in step with
 * the shared Selection state. PopulateStations rebuilds those lookups, and UpdateSelectedNodes and
 * SetSelectedFromAndTo read them. Each refresh refills the object grids wholesale from the
 * selected station, and most rows carry the object ID in their Tag for the edit, delete and label
 * handlers to read back. Drawer owns the layer bitmaps that DrawingResized creates and that Redraw
 * or RedrawTopLayer repaint.
 */
using System;
using System.Collections.Specialized;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Globalization;
using Format066Holder;
using Profiler.Drawing;
using Action = Profiler.Actions.Action;

namespace Profiler.Controllers
{
    /// <summary>
    /// Holds no model data of its own besides the station-node lookups and the axis ID list; the
    /// model lives in the Provider, Selection, Conditions, IntersectionPoints and Drawer
    /// singletons, and refreshes re-read them.
    /// </summary>
    public class ControllerMainForm
    {
        /// <summary>
        /// Axis IDs in the same order as the axis check-list entries after the leading "Toggle all"
        /// item, so list index n maps to axesIds[n - 1]; rebuilt by PopulateAxes.
        /// </summary>
        private List<int> axesIds;

        /// <summary>
        /// Maps each station ID on a displayed axis to its node in the multiselect tree, not the
        /// plain tree; UpdateSelectedNodes needs every selected station to have an entry here.
        /// </summary>
        private Dictionary<ID, TreeNode> stationsNodes;
        /// <summary>
        /// Reverse of stationsNodes, filled in the same loop so both hold the same pairs.
        /// </summary>
        private Dictionary<TreeNode, ID> nodesStations;
        /// <summary>
        /// Per axis ID, an ordered map from station ID to a selected flag, in the axis's station
        /// order; SetSelectedFromAndTo walks this order to merge neighbouring selected stations
        /// into ranges.
        /// </summary>
        private Dictionary<int, OrderedDictionary> selectedStations;

        private Forms.MainForm form { get; set; }

        /// <summary>
        /// Cleared for the duration of StationSelectionSwitched and set again at its end.
        /// </summary>
        private bool AllowSelectionSwitch = true;

        /// <summary>
        /// Runs the full initialization at once, so the passed form must already have its controls
        /// created and sized, because DrawingResized builds bitmaps from their current sizes.
        /// </summary>
        public ControllerMainForm(Forms.MainForm obj)
        {
            form = obj;
            Initialize();
        }

        /// <summary>
        /// Order matters: the provider is initialized before anything queries axes, and
        /// DrawingResized creates the layer bitmaps and hands them to Drawer before the later
        /// populate steps call Redraw.
        /// </summary>
        public void Initialize()
        {
            Provider.Instance.Initialize();
            DrawingResized();
            PopulateAxes();
            PopulateStations();
            PopulateLevellinesAndPLAP();
        }

        /// <summary>
        /// Selects the configured default crown-of-the-road, groundlevel and humusline levels, each
        /// only if the matching list from Construction.Level contains it; a default that is missing
        /// from its list is left unset without notice.
        /// </summary>
        internal void TrySetDefaultLevellines()
        {
            int gl = Profiler.Settings.AppSettings.GroundlevelDefaultLevel;
            int cotr = Profiler.Settings.AppSettings.CrownOfTheRoadDefaultLevel;
            int hl = Profiler.Settings.AppSettings.HumuslineDefaultLevel;
            // The first COTR match is selected and the scan stops.
            foreach (int level in Construction.Level.GetLevellinesForCOTR())
            {
                if (level == cotr)
                {
                    Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.CROWN_OF_THE_ROAD, new OtherActionData<int>(level)).Execute();
                    break;
                }
            }
            bool wasGLSet = false;
            bool wasHLSet = false;
            // GL and HL share one list. Because of the else-if, when the default GL and HL are the
            // same level, the first occurrence goes to GL, and HL is set only if that level
            // appears again later in the list.
            foreach (int level in Construction.Level.GetLevellinesForGLAndHL())
            {
                if (level == gl && !wasGLSet)
                {
                    Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.GROUNDLEVEL, new OtherActionData<int>(level)).Execute();
                    wasGLSet = true;
                }
                else if (level == hl)
                {
                    Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.HUMUSLINE, new OtherActionData<int>(level)).Execute();
                    wasHLSet = true;
                }
                // Stops once both are set; if either is never found, the loop simply runs to the
                // end.
                if (wasHLSet && wasGLSet)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Applies a selection mode chosen in the form, then switches the form's panel to the mode
        /// the selection actually ended in, which can differ from the one requested. The work runs
        /// between StartUpdate and EndUpdate; an unknown option throws NotSupportedException.
        /// </summary>
        public void StationSelectionSwitched(Enums.SelectionOptions name, bool newSelection)
        {
            form.StartUpdate();
            this.AllowSelectionSwitch = false;
            // Captured before any action runs, so a failed switch to MULTIPLE can put the form
            // back on the panel of the previous mode.
            Enums.SelectionOptions currentSelection = Profiler.Select.Selection.SelectedType;
            switch (name)
            {
                case Enums.SelectionOptions.MASTER:
                    SelectMasterStation();
                    form.SelectMasterStation();
                    break;
                case Enums.SelectionOptions.SINGLE:
                    // Without a loaded station there is nothing to select singly, so it falls back
                    // to the master selection.
                    if (!Provider.Instance.IsThereAtLeastOneLoadedStation())
                    {
                        this.SelectMasterStation();
                        form.SelectMasterStation();
                    }
                    else
                    {
                        // With nothing picked in the station tree, the first station under the
                        // first axis node is used; this needs that node to have at least one
                        // child.
                        if (form.TreeViewStations.SelectedNode == null)
                        {
                            form.TreeViewStations.SelectedNode = form.TreeViewStations.Nodes[0].Nodes[0];
                        }
                        this.SelectSingleStation((ID)form.TreeViewStations.SelectedNode.Tag);
                        // The SINGLE action may leave another selection type in place, so the form
                        // follows Selection.SelectedType rather than the requested mode.
                        if (Profiler.Select.Selection.SelectedType == Enums.SelectionOptions.SINGLE)
                        {
                            form.SelectSingleStation();
                        }
                        else
                        {
                            form.SelectMasterStation();
                        }
                    }
                    break;
                case Enums.SelectionOptions.MULTIPLE:
                    if (!Provider.Instance.IsThereAtLeastOneLoadedStation())
                    {
                        this.SelectMasterStation();
                        form.SelectMasterStation();
                    }
                    else
                    {
                        this.SelectRanges(newSelection);
                        // Only in multiple mode are the multiselect tree highlights and the range
                        // grid refreshed.
                        if (Profiler.Select.Selection.SelectedType == Enums.SelectionOptions.MULTIPLE)
                        {
                            form.SelectRangesStations();
                            UpdateSelectedNodes();
                        }
                        else
                        {
                            // The multiple selection did not take, so the panel of the mode active
                            // on entry is restored; any entry mode other than MASTER, including
                            // MULTIPLE itself, shows the single panel.
                            if (currentSelection == Enums.SelectionOptions.MASTER)
                            {
                                form.SelectMasterStation();
                            }
                            else
                            {
                                form.SelectSingleStation();
                            }
                        }
                    }
                    break;
                default:
                    throw new NotSupportedException();
            }
            this.AllowSelectionSwitch = true;
            form.EndUpdate();
        }

        /// <summary>
        /// Rebuilds the axis check list from the provider: item 0 is a "Toggle all" entry that is
        /// added checked, followed by one entry per axis, checked when that axis is displayed.
        /// axesIds is rebuilt in the same order.
        /// </summary>
        internal void PopulateAxes()
        {
            form.StartUpdate();
            form.CheckedListBoxAxes.Items.Clear();
            axesIds = new List<int>();
            form.CheckedListBoxAxes.Items.Add("Toggle all", true);

            foreach (Axis axis in Provider.Instance.GetAllAxes())
            {
                form.CheckedListBoxAxes.Items.Add(axis.Name, Provider.Instance.IsAxisDisplayed(axis));
                axesIds.Add(axis.MyId);
            }
            form.EndUpdate();
        }

        /// <summary>
        /// Handles a check change at list index, where oldValue is the state before the change.
        /// Returns false to refuse the change and true otherwise.
        /// </summary>
        internal bool AxesSelectionChanged(int index, bool oldValue)
        {
            // Checking "Toggle all" displays every axis and rebuilds the list, which checks every
            // entry; unchecking it changes nothing and still returns true.
            if (index == 0)
            {
                if (oldValue == false)
                {
                    Provider.Instance.SetAllAxesDisplayed(true);
                    PopulateAxes();
                }
            }
            else
            {
                CheckedListBox.CheckedIndexCollection axes = form.CheckedListBoxAxes.CheckedIndices;
                // After PopulateAxes item 0 is checked. Two checked entries with this index second
                // therefore mean this is the only displayed axis, so hiding it is refused and the
                // model is left untouched.
                if (axes.Count == 2 && axes[1] == index)
                {
                    return false;
                }
                // index - 1 skips the "Toggle all" entry; both lists are rebuilt so the station
                // trees show only displayed axes.
                Provider.Instance.SetAxisDisplayed(axesIds[index - 1], !oldValue);
                PopulateAxes();
                PopulateStations();
            }
            return true;
        }

        /// <summary>
        /// Full repaint: Drawer regenerates every layer bitmap, then each picture box is refreshed
        /// to show the new content.
        /// </summary>
        private void Redraw()
        {
            Drawer.Instance.RedrawAll();
            form.PictureBoxTopLayer.Refresh();
            form.PictureBoxMiddleLayer.Refresh();
            form.PictureBoxBottomLayer.Refresh();
            form.PictureBoxZoom.Refresh();
        }

        /// <summary>
        /// Lighter repaint used for mouse tracking and highlights: only the top layer and the zoom
        /// view are regenerated and refreshed.
        /// </summary>
        private void RedrawTopLayer()
        {
            Drawer.Instance.RedrawTopLayer();
            form.PictureBoxTopLayer.Refresh();
            form.PictureBoxZoom.Refresh();
        }

        /// <summary>
        /// Switches the shared selection to the multiple-station ranges, with newSelection handed
        /// to the action as its data.
        /// </summary>
        internal void SelectRanges(bool newSelection)
        {
            Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.MULTIPLE, new OtherActionData<bool>(newSelection)).Execute();
        }

        internal void SelectSingleStation(ID id)
        {
            Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.SINGLE, id).Execute();
        }

        /// <summary>
        /// Switches to the master station, then works out the highlighted object again from the
        /// grid the form reports as selected.
        /// </summary>
        internal void SelectMasterStation()
        {
            Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.MASTER, null).Execute();
            this.SelectedObjectChanged(form.GetSelectedGridView());
        }

        /// <summary>
        /// Valid only in SINGLE mode; any other mode throws. The node's Tag must be the station ID
        /// set by PopulateStations, and the grids are refilled for the new station.
        /// </summary>
        internal void SelectedStationChanged(TreeNode selectedNode)
        {
            if (Profiler.Select.Selection.SelectedType != Enums.SelectionOptions.SINGLE)
            {
                throw new Exception();
            }
            Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.SINGLE, (ID)selectedNode.Tag).Execute();
            PopulateLevellinesAndPLAP();
        }

        internal string GetCurrentSelectionName()
        {
            return Profiler.Select.Selection.SelectionName;
        }

        /// <summary>
        /// Refills every object grid from the selected station, then the conditions and
        /// intersection grids (which also clear the highlighted object), then repaints. All grid
        /// refills run inside one StartUpdate/EndUpdate pair.
        /// </summary>
        internal void PopulateLevellinesAndPLAP()
        {
            form.StartUpdate();
            displayPoints();
            displayLines();
            displayArcs();
            displayPolylines(); 
            displayLevellines();
            PopulateConditionsAndIntersection();
            form.EndUpdate();
            this.Redraw();
        }

        /// <summary>
        /// Refills the two global grids: conditions and intersection points come from their
        /// singletons, not from the selected station. Row numbers start at 0 in each grid.
        /// </summary>
        internal void PopulateConditionsAndIntersection()
        {
            DataGridView view = form.DataGridViewConditions;
            List<Condition.IConditionData> conditions = Condition.Conditions.Instance.GetConditions();
            view.Rows.Clear();
            int i = 0;
            foreach (Condition.IConditionData item in conditions)
            {
                DataGridViewRow row = new DataGridViewRow();
                // Conditions have no object ID of their own, so the row Tag is built from name and
                // side, with the two leading ID arguments set to zero; the edit, delete, duplicate
                // and selection handlers read it back from CurrentRow.
                row.Tag = new ID(0, 0, item.Name, item.Side);
                row.CreateCells(view, i++, item.Name, item.Properties, item.FirstPoint, item.Operation, item.SecondPoint, ControllerMainForm.SideToString(item.Side));
                view.Rows.Add(row);
            }
            view = form.DataGridViewIntersection;
            List<IntersectionPoint.IIntersectionPoint> parameters = IntersectionPoint.IntersectionPoints.Instance.GetAllIntersectionPoints();
            view.Rows.Clear();
            i = 0;
            foreach (IntersectionPoint.IIntersectionPoint item in parameters)
            {
                DataGridViewRow row = new DataGridViewRow();
                row.Tag = item.MyID;
                row.CreateCells(view, i++, item.Name, item.FirstLine, item.SecondLine, ControllerMainForm.SideToString(item.Side));
                view.Rows.Add(row);
            }
            // Old highlights may point to rows that no longer exist, so the highlighted object is
            // cleared before the repaint.
            this.ClearSelectedObject();
            this.Redraw();
        }

        /// <summary>
        /// Rebuilds both station trees and the three lookup fields from the displayed axes, then
        /// restores the multiselect highlights and the level combo boxes. Every station gets two
        /// separate nodes, one in the plain tree and a clone in the multiselect tree, and only the
        /// clone is registered in the lookups.
        /// </summary>
        internal void PopulateStations()
        {
            form.StartUpdate();
            form.TreeViewStations.BeginUpdate();
            form.TreeViewStations.Nodes.Clear();
            form.TreeViewStationsMultiselect.BeginUpdate();
            form.TreeViewStationsMultiselect.ClearSelectedNodes();
            form.TreeViewStationsMultiselect.Nodes.Clear();
            stationsNodes = new Dictionary<ID, TreeNode>();
            nodesStations = new Dictionary<TreeNode, ID>();
            selectedStations = new Dictionary<int, OrderedDictionary>();
            form.TreeViewStationsMultiselect.Font = Settings.AppSettings.TreeViewMonospaceFont;
            foreach (Axis axis in Provider.Instance.GetDisplayedAxes())
            {
                TreeNode axisNode = new TreeNode(axis.Name);
                axisNode.NodeFont = Settings.AppSettings.TreeViewNormalFont;
                axisNode.Nodes.Clear();
                selectedStations.Add(axis.MyId, new OrderedDictionary());
                // Cloned before any station is added, so the multiselect axis node starts empty
                // instead of carrying copies of the plain tree's children.
                TreeNode axisMultiNode = (TreeNode)axisNode.Clone();
                foreach (Construction.Station station in axis.GetAllStations())
                {
                    TreeNode tmpNode = new TreeNode();
                    // The distance text is right-aligned in 10 characters with three decimals and
                    // invariant culture, so the values line up in the monospace font; for example,
                    // a distance of 12.5 becomes "    12.500".
                    tmpNode.Text = string.Format(NumberFormatInfo.InvariantInfo, "{0,10:0.000}", Construction.Station.CreateDistanceFromId(station.MyID.StationId));
                    tmpNode.Tag = station.MyID;
                    tmpNode.NodeFont = Settings.AppSettings.TreeViewMonospaceFont;
                    tmpNode.BackColor = Color.White;
                    axisNode.Nodes.Add(tmpNode);
                    // A separate clone is needed because a TreeNode can belong to only one tree;
                    // the clone keeps the same Tag.
                    TreeNode multiNode = (TreeNode)tmpNode.Clone();
                    stationsNodes.Add(station.MyID, multiNode);
                    nodesStations.Add(multiNode, station.MyID);
                    axisMultiNode.Nodes.Add(multiNode);
                    // The key is the boxed int station ID. The value starts false, and
                    // UpdateSelectedNodes sets the real flags.
                    selectedStations[axis.MyId].Add(station.MyID.StationId, false);
                }
                form.TreeViewStations.Nodes.Add(axisNode);
                form.TreeViewStationsMultiselect.Nodes.Add(axisMultiNode);
            }
            form.TreeViewStations.EndUpdate();
            form.TreeViewStations.ExpandAll();
            form.TreeViewStationsMultiselect.EndUpdate();
            form.TreeViewStationsMultiselect.ExpandAll();
            // Highlights are applied again because the multiselect tree was just rebuilt with
            // fresh nodes.
            UpdateSelectedNodes();
            // Levellines
            if (Construction.Level.IsCrownOfTheRoadSet)
            {
                // Each combo is replaced only when its level is set; otherwise it keeps the items
                // it had before.
                form.ComboBoxCOTR.Items.Clear();
                form.ComboBoxCOTR.Items.Add(Construction.Level.CrownOfTheRoad);
                form.ComboBoxCOTR.SelectedIndex = 0;
            }
            if (Construction.Level.IsGroundLevelSet)
            {
                form.ComboBoxGL.Items.Clear();
                form.ComboBoxGL.Items.Add(Construction.Level.Groundlevel);
                form.ComboBoxGL.SelectedIndex = 0;
            }
            if (Construction.Level.IsHumusLineSet)
            {
                form.ComboBoxHL.Items.Clear();
                form.ComboBoxHL.Items.Add(Construction.Level.HumusLevel);
                form.ComboBoxHL.SelectedIndex = 0;
            }
            // The check boxes mirror the current drawing options.
            form.CheckBoxDrawCOTR.Checked = Drawing.ConstructionDrawingOptions.DrawCrownOfTheRoad;
            form.CheckBoxDrawGL.Checked = Drawing.ConstructionDrawingOptions.DrawGroundLevel;
            form.CheckBoxDrawHL.Checked = Drawing.ConstructionDrawingOptions.DrawHumusLine;
            form.EndUpdate();
        }

        /// <summary>
        /// Does anything only in MULTIPLE mode. Resets every flag in selectedStations, sets the
        /// flags of the selection's stations, highlights their multiselect nodes and refreshes the
        /// range grid.
        /// </summary>
        private void UpdateSelectedNodes()
        {
            if (Profiler.Select.Selection.SelectedType != Enums.SelectionOptions.MULTIPLE)
            {
                return;
            }
            List<Construction.Station> selectedStationsTmp = Profiler.Select.Selection.SelectedStations;
            List<TreeNode> result = new List<TreeNode>(selectedStationsTmp.Count);
            foreach (var item in selectedStations)
            {
                // The int indexer of OrderedDictionary addresses entries by position, which here
                // resets every entry.
                for (int i = 0; i < item.Value.Count; i++)
                {
                    item.Value[i] = false;
                }
            }
            foreach (var item in selectedStationsTmp)
            {
                ID id = item.MyID;
                // A selected station must be on a displayed axis: stationsNodes and
                // selectedStations hold only those, and the Dictionary lookup throws
                // KeyNotFoundException otherwise.
                result.Add(stationsNodes[id]);
                // The cast to object forces OrderedDictionary's key indexer; with a plain int the
                // positional indexer would be chosen and would set the entry at that position
                // instead.
                selectedStations[item.MyID.AxisID][(object)id.StationId] = true;
            }
            form.TreeViewStationsMultiselect.BeginUpdate();
            form.TreeViewStationsMultiselect.ClearSelectedNodes();
            form.TreeViewStationsMultiselect.AddSelectedNodes(result);
            form.TreeViewStationsMultiselect.ExpandAll();
            form.TreeViewStationsMultiselect.EndUpdate();
            form.TreeViewStationsMultiselect.Refresh();
            SetSelectedFromAndTo();
        }

        /// <summary>
        /// Collapses each axis's runs of consecutive selected stations into ranges and lists them
        /// in the ranges grid. ranges is a flat list of triples: axis ID, first station ID, last
        /// station ID.
        /// </summary>
        internal void SetSelectedFromAndTo()
        {
            List<int> ranges = new List<int>();
            foreach (var item in selectedStations)
            {
                bool wasStartSet = false;
                int startStationId = 0;
                int endStationId = 0;
                // Entries come in axis station order. Worked example: stations 100, 200, 300, 400
                // flagged true, true, false, true give the triples (axis, 100, 200) and (axis,
                // 400, 400).
                foreach (DictionaryEntry value in item.Value)
                {
                    if ((bool)value.Value)
                    {
                        if (wasStartSet == false)
                        {
                            startStationId = (int)value.Key;
                            endStationId = startStationId;
                            wasStartSet = true;
                        }
                        else
                        {
                            endStationId = (int)value.Key;
                        }
                    }
                    else
                    {
                        // A false entry closes any open run.
                        if (wasStartSet)
                        {
                            wasStartSet = false;
                            ranges.Add(item.Key);
                            ranges.Add(startStationId);
                            ranges.Add(endStationId);
                        }
                    }
                }
                // A run that reaches the last station is closed here.
                if (wasStartSet)
                {
                    ranges.Add(item.Key);
                    ranges.Add(startStationId);
                    ranges.Add(endStationId);
                }
            }
            form.DataGridViewRanges.SuspendLayout();
            form.DataGridViewRanges.Rows.Clear();
            for (int i = 0; i < ranges.Count; i += 3)
            {
                string start = Settings.AppSettings.FormatDoubleForDisplay(Construction.Station.CreateDistanceFromId(ranges[i + 1]));
                string end = Settings.AppSettings.FormatDoubleForDisplay(Construction.Station.CreateDistanceFromId(ranges[i + 2]));
                // A single-station range shows only its start. The comparison is on the formatted
                // text, so two IDs that format the same also count as one station.
                if (start == end)
                {
                    end = "";
                }
                // One grid row per triple; the axis name is looked up again by ID.
                form.DataGridViewRanges.Rows.Add(Provider.Instance.GetAxis(ranges[i]).Name, start, end);
            }
            // Layout is suspended during the refill and performed once afterwards.
            form.DataGridViewRanges.ResumeLayout(false);
            form.DataGridViewRanges.PerformLayout();
        }

        /// <summary>
        /// Entering, leaving and moving over the drawing affect only the top layer, so these
        /// handlers use the lighter repaint.
        /// </summary>
        internal void MouseEnteredDrawingArea()
        {
            Drawer.Instance.MouseEnteredDrawingArea();
            this.RedrawTopLayer();
        }

        internal void MouseExitedDrawingArea()
        {
            Drawer.Instance.MouseExitedDrawingArea();
            this.RedrawTopLayer();
        }

        internal void MouseMoveOnDrawingArea(int x, int y)
        {
            Drawer.Instance.MouseMoved(x, y);
            this.RedrawTopLayer();
        }

        /// <summary>
        /// A press is followed by a full repaint, unlike movement.
        /// </summary>
        internal void MouseDownOnDrawingArea(int x, int y)
        {
            Drawer.Instance.MousePressed(x, y);
            this.Redraw();
        }

        /// <summary>
        /// A release only notifies Drawer; nothing is repainted here.
        /// </summary>
        internal void MouseUpOnDrawingArea()
        {
            Drawer.Instance.MouseReleased();
        }

        internal void MouseClickOnZoom()
        {
            Drawer.Instance.ToggleZoom();
            this.Redraw();
        }

        /// <summary>
        /// Check-list items read "level name", so the level is parsed from the text before the
        /// first space; for example, "12 Groundlevel" gives 12. Item text without a space would
        /// make Substring throw.
        /// </summary>
        internal void LevellineDisplayToggled(int index, bool oldValue)
        {
            string text = (string)form.CheckedListBoxLevellines.Items[index];
            text = text.Substring(0, text.IndexOf(' '));
            Select.Selection.SetLevellineDisplayed(int.Parse(text), !oldValue);

            this.Redraw();
        }

        /// <summary>
        /// Export items are built as the level, a space and an empty name, so the text still
        /// contains the space this parse needs.
        /// </summary>
        internal void LevellineExportToggled(int index, bool oldValue)
        {
            string text = (string)form.CheckedListBoxLevellinesExport.Items[index];
            text = text.Substring(0, text.IndexOf(' '));
            Select.Selection.SetLevellineExported(int.Parse(text), !oldValue);
            this.Redraw();
        }

        internal void ChangeDisplaySide(Enums.DisplaySide side)
        {
            Drawing.ConstructionDrawingOptions.SetDrawingSide(side);
            this.Redraw();
        }

        /// <summary>
        /// Label visibility per object kind; every change is followed by a full repaint.
        /// </summary>
        internal void ChangeDrawingLabels(bool points, bool lines, bool arcs, bool polylines)
        {
            Drawing.ConstructionDrawingOptions.DrawLabelsPoints = points;
            Drawing.ConstructionDrawingOptions.DrawLabelsLines = lines;
            Drawing.ConstructionDrawingOptions.DrawLabelsArcs = arcs;
            Drawing.ConstructionDrawingOptions.DrawLabelsPolylines = polylines;
            this.Redraw();
        }

        internal void ChangeDrawingObjects(bool points, bool lines, bool arcs, bool polylines)
        {
            Drawing.ConstructionDrawingOptions.DrawPoints = points;
            Drawing.ConstructionDrawingOptions.DrawLines = lines;
            Drawing.ConstructionDrawingOptions.DrawArcs = arcs;
            Drawing.ConstructionDrawingOptions.DrawPolylines = polylines;
            this.Redraw();
        }

        internal void ChangeMainLinesDrawing(bool cotr, bool gl, bool hl)
        {
            Drawing.ConstructionDrawingOptions.DrawCrownOfTheRoad = cotr;
            Drawing.ConstructionDrawingOptions.DrawGroundLevel = gl;
            Drawing.ConstructionDrawingOptions.DrawHumusLine = hl;
            this.Redraw();
        }

        /// <summary>
        /// Pushes the current row's cells 9 and 10, the Drawed and Label columns filled by
        /// displayPoints, to the selected station for the row's ID. Both cell values must already
        /// be bool.
        /// </summary>
        internal void PointDrawLabelChanged()
        {
            DataGridView view = form.DataGridViewPoints;
            Profiler.Select.Selection.SelectedStation.PointDrawLabelChanged((ID)view.CurrentRow.Tag, (bool)view.CurrentRow.Cells[9].Value, (bool)view.CurrentRow.Cells[10].Value);
            this.Redraw();
        }

        /// <summary>
        /// Header-click handler in which only columns 9 and 10 (Drawed and Label) react. The new
        /// value is the inverse of the first row's value and is applied to every row, so a mixed
        /// column becomes uniform; for example, a first row of true sets all rows to false.
        /// </summary>
        internal void TogglePointsDrawLabel(int index)
        {
            if (index != 9 && index != 10)
            {
                return;
            }
            DataGridView view = form.DataGridViewPoints;
            if (view.Rows.Count < 1)
            {
                return;
            }
            form.StartUpdate();
            bool newValue = !(bool)view.Rows[0].Cells[index].Value;
            // Each row updates the model first and then its cells, keeping the grid and the
            // station in step.
            foreach (DataGridViewRow row in view.Rows)
            {
                ID id = (ID)row.Tag;
                bool labelDraw = (bool)row.Cells[9].Value;
                bool lengthDraw = (bool)row.Cells[10].Value;
                if (index == 9)
                {
                    labelDraw = newValue;
                }
                else
                {
                    lengthDraw = newValue;
                }
                Profiler.Select.Selection.SelectedStation.PointDrawLabelChanged(id, labelDraw, lengthDraw);
                row.Cells[9].Value = labelDraw;
                row.Cells[10].Value = lengthDraw;
            }
            form.EndUpdate();
            this.Redraw();
        }

        /// <summary>
        /// Same as the point version, but the lines grid keeps Drawed and Label in cells 7 and 8.
        /// </summary>
        internal void LineDrawLabelChanged()
        {
            DataGridView view = form.DataGridViewLines;
            Profiler.Select.Selection.SelectedStation.LineDrawLabelChanged((ID)view.CurrentRow.Tag, (bool)view.CurrentRow.Cells[7].Value, (bool)view.CurrentRow.Cells[8].Value);
            this.Redraw();
        }

        /// <summary>
        /// Lines variant of the header toggle, on columns 7 and 8; unlike the point version, it
        /// runs without StartUpdate/EndUpdate.
        /// </summary>
        internal void ToggleLinesDrawLabel(int index)
        {
            if (index != 7 && index != 8)
            {
                return;
            }
            DataGridView view = form.DataGridViewLines;
            if (view.Rows.Count < 1)
            {
                return;
            }
            bool newValue = !(bool)view.Rows[0].Cells[index].Value;
            foreach (DataGridViewRow row in view.Rows)
            {
                ID id = (ID)row.Tag;
                bool labelDraw = (bool)row.Cells[7].Value;
                bool lengthDraw = (bool)row.Cells[8].Value;
                if (index == 7)
                {
                    labelDraw = newValue;
                }
                else
                {
                    lengthDraw = newValue;
                }
                Profiler.Select.Selection.SelectedStation.LineDrawLabelChanged(id, labelDraw, lengthDraw);
                row.Cells[7].Value = labelDraw;
                row.Cells[8].Value = lengthDraw;
            }
            this.Redraw();
        }

        /// <summary>
        /// Arcs use cells 9 and 10, the Drawed and Label columns of displayArcs.
        /// </summary>
        internal void ArcDrawLabelChanged()
        {
            DataGridView view = form.DataGridViewArcs;
            Profiler.Select.Selection.SelectedStation.ArcDrawLabelChanged((ID)view.CurrentRow.Tag, (bool)view.CurrentRow.Cells[9].Value, (bool)view.CurrentRow.Cells[10].Value);
            this.Redraw();
        }

        /// <summary>
        /// Arcs variant of the header toggle, on columns 9 and 10.
        /// </summary>
        internal void ToggleArcsDrawLabel(int index)
        {
            if (index != 9 && index != 10)
            {
                return;
            }
            DataGridView view = form.DataGridViewArcs;
            if (view.Rows.Count < 1)
            {
                return;
            }
            bool newValue = !(bool)view.Rows[0].Cells[index].Value;
            foreach (DataGridViewRow row in view.Rows)
            {
                ID id = (ID)row.Tag;
                bool labelDraw = (bool)row.Cells[9].Value;
                bool lengthDraw = (bool)row.Cells[10].Value;
                if (index == 9)
                {
                    labelDraw = newValue;
                }
                else
                {
                    lengthDraw = newValue;
                }
                Profiler.Select.Selection.SelectedStation.ArcDrawLabelChanged(id, labelDraw, lengthDraw);
                row.Cells[9].Value = labelDraw;
                row.Cells[10].Value = lengthDraw;
            }
            this.Redraw();
        }

        /// <summary>
        /// Polylines keep Drawed and Label in cells 4 and 5, passed on as the segment-label and
        /// connecting-lines-label flags.
        /// </summary>
        internal void PolylineDrawLabelChanged()
        {
            DataGridView view = form.DataGridViewPolylines;
            Profiler.Select.Selection.SelectedStation.PolylineDrawLabelChanged((ID)view.CurrentRow.Tag, (bool)view.CurrentRow.Cells[4].Value, (bool)view.CurrentRow.Cells[5].Value);
            this.Redraw();
        }

        /// <summary>
        /// Polylines variant of the header toggle, on columns 4 and 5.
        /// </summary>
        internal void TogglePolylinesDrawLabel(int index)
        {
            if (index != 4 && index != 5)
            {
                return;
            }
            DataGridView view = form.DataGridViewPolylines;
            if (view.Rows.Count < 1)
            {
                return;
            }
            bool newValue = !(bool)view.Rows[0].Cells[index].Value;
            foreach (DataGridViewRow row in view.Rows)
            {
                ID id = (ID)row.Tag;
                bool drawSegmentLabel = (bool)row.Cells[4].Value;
                bool drawConnectingLinesLabel = (bool)row.Cells[5].Value;
                if (index == 4)
                {
                    drawSegmentLabel = newValue;
                }
                else
                {
                    drawConnectingLinesLabel = newValue;
                }
                Profiler.Select.Selection.SelectedStation.PolylineDrawLabelChanged(id, drawSegmentLabel, drawConnectingLinesLabel);
                row.Cells[4].Value = drawSegmentLabel;
                row.Cells[5].Value = drawConnectingLinesLabel;
            }
            this.Redraw();
        }

        /// <summary>
        /// Flips only the Drawed cell of the current row and pushes both flags through
        /// PointDrawLabelChanged; index is not read.
        /// </summary>
        internal void PointToggleDraw(int index)
        {
            DataGridView view = form.DataGridViewPoints;
            bool val = (bool)view.CurrentRow.Cells[9].Value;
            view.CurrentRow.Cells[9].Value = !val;
            this.PointDrawLabelChanged();
            this.Redraw();
        }

        /// <summary>
        /// Lines variant, flipping cell 7.
        /// </summary>
        internal void LineToggleDraw(int index)
        {
            DataGridView view = form.DataGridViewLines;
            bool val = (bool)view.CurrentRow.Cells[7].Value;
            view.CurrentRow.Cells[7].Value = !val;
            this.LineDrawLabelChanged();
            this.Redraw();
        }

        /// <summary>
        /// Arcs variant, flipping cell 9.
        /// </summary>
        internal void ArcToggleDraw(int index)
        {
            DataGridView view = form.DataGridViewArcs;
            bool val = (bool)view.CurrentRow.Cells[9].Value;
            view.CurrentRow.Cells[9].Value = !val;
            this.ArcDrawLabelChanged();
            this.Redraw();
        }

        /// <summary>
        /// Polylines variant, flipping cell 4.
        /// </summary>
        internal void PolylineToggleDraw(int index)
        {
            DataGridView view = form.DataGridViewPolylines;
            bool val = (bool)view.CurrentRow.Cells[4].Value;
            view.CurrentRow.Cells[4].Value = !val;
            this.PolylineDrawLabelChanged();
            this.Redraw();
        }

        /// <summary>
        /// Highlights the object on the current row of the given grid. The highlight is cleared
        /// first, so a null grid or a grid without a current cell leaves nothing highlighted.
        /// </summary>
        internal void SelectedObjectChanged(DataGridView currentView)
        {
            this.ClearSelectedObject();
            if (currentView == null)
            {
                return;
            }
            if (currentView.CurrentCell == null)
            {
                return;
            }
            int currentRow = currentView.CurrentCell.RowIndex;
            // Levelline rows carry an int level as their Tag, not an ID, so they must return
            // before the cast below.
            if (currentView == form.DataGridViewLevellines)
            {
                return;
            }
            ID currentID = (ID)currentView.Rows[currentRow].Tag;
            // CONDITION serves as the marker for no drawable object: the conditions and
            // intersection grids keep it and so highlight nothing.
            Enums.ObjectType type = Enums.ObjectType.CONDITION;
            if (currentView == form.DataGridViewPoints)
            {
                type = Enums.ObjectType.POINT;
            }
            if (currentView == form.DataGridViewLines)
            {
                type = Enums.ObjectType.LINE;
            }
            if (currentView == form.DataGridViewArcs)
            {
                type = Enums.ObjectType.ARC;
            }
            if (currentView == form.DataGridViewPolylines)
            {
                type = Enums.ObjectType.POLYLINE;
            }
            if (type != Enums.ObjectType.CONDITION)
            {
                Profiler.Select.SelectedObjects.SetObject(currentID);
            }
            this.RedrawTopLayer();
            form.PictureBoxTopLayer.Refresh();
        }

        /// <summary>
        /// An empty list removes all highlights, and the top layer is repainted to show it.
        /// </summary>
        internal void ClearSelectedObject()
        {
            Profiler.Select.SelectedObjects.SetObjects(new List<Point2D>());
            this.RedrawTopLayer();
        }

        /// <summary>
        /// Filled lazily by SideToString and shared by all instances.
        /// </summary>
        private static string sideDisplayL;
        private static string sideDisplayR;
        private static string sideDisplayA;

        /// <summary>
        /// Returns the padded side label for the grids' side columns: L flush left, A indented four
        /// spaces, R indented eight, so the three sides fall into separate positions. Any side
        /// other than LEFT and MIDDLE yields R.
        /// </summary>
        public static string SideToString(Enums.DisplaySide side)
        {
            if (sideDisplayL == null)
            {
                sideDisplayL = "L";
                sideDisplayA = "    A  ";
                sideDisplayR = "        R";
            }
            if (side == Enums.DisplaySide.LEFT)
            {
                return sideDisplayL;
            }
            if (side == Enums.DisplaySide.MIDDLE)
            {
                return sideDisplayA;
            }
            return sideDisplayR;
        }

        /// <summary>
        /// Maps a parameter type to its unit text for the points grid; any type not listed throws.
        /// </summary>
        private string GetPointParameterType(Enums.PointParameterType type)
        {
            switch (type)
            {
                default:
                    throw new Exception();
                case Enums.PointParameterType.ONE_N:
                    return "1/N";
                case Enums.PointParameterType.N_ONE:
                    return "N/1";
                case Enums.PointParameterType.DEGREE:
                    return "°";
                case Enums.PointParameterType.PERCENT:
                    return "%";
                case Enums.PointParameterType.SLOPE_POINTS:
                    return "Slope Points";
                case Enums.PointParameterType.SLOPE_LINE:
                    return "Slope Line";
            }
        }

        /// <summary>
        /// Fills the points grid from the selected station; a null list leaves the grid empty. The
        /// column order must match the cell indices used by the point label handlers, with Drawed
        /// in cell 9 and Label in cell 10 after the row number.
        /// </summary>
        private void displayPoints()
        {
            DataGridView view = form.DataGridViewPoints;
            List<Construction.IPointData> points = Profiler.Select.Selection.SelectedStation.GetAllPoints();
            view.SuspendLayout();
            view.Rows.Clear();
            int i = 0;
            if (points != null)
            {
                foreach (Construction.IPointData item in points)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    row.Tag = item.MyId;
                    // Parameter column: "slope" for both slope types, otherwise the formatted
                    // parameter length; with a condition, the condition length is appended after a
                    // slash, giving "length/conditionLength".
                    string para = "";
                    if (item.ParameterType == Enums.PointParameterType.SLOPE_LINE || item.ParameterType == Enums.PointParameterType.SLOPE_POINTS)
                    {
                        para = "slope";
                    }
                    else
                    {
                        para = Settings.AppSettings.FormatDoubleForDisplay(item.ParameterLenght);
                    }
                    if (item.UseCondition)
                    {
                        para = para + "/" + Settings.AppSettings.FormatDoubleForDisplay(item.LenghtOfCondition);
                    }
                    // Value column: "slope" takes precedence over "arc", and otherwise the
                    // formatted value is shown; a condition appends "/valueOfCondition" the same
                    // way.
                    string value = "";
                    if (item.UseSlopeLenght)
                    {
                        value = "slope";
                    }
                    else if (item.IsArc)
                    {
                        value = "arc";
                    }
                    else
                    {
                        value = Settings.AppSettings.FormatDoubleForDisplay(item.ParameterValue);
                    }
                    if (item.UseCondition)
                    {
                        value = value + "/" + Settings.AppSettings.FormatDoubleForDisplay(item.ValueOfCondition);
                    }
                    // The condition column shows the name followed by its value on the selected
                    // station in parentheses; GetCondition must find the name and side, or the
                    // call on its result fails.
                    string condition = item.UseCondition ? (item.ConditionName + "(" + Condition.Conditions.Instance.GetCondition(item.ConditionName, item.Side).GetValue(Profiler.Select.Selection.SelectedStation) + ")") : "";
                    row.CreateCells(view, i++, item.Prefix, item.Name, item.FromPoint, ControllerMainForm.SideToString(item.Side), para, GetPointParameterType(item.ParameterType), value, condition, item.Drawed, item.Label);
                    view.Rows.Add(row);
                }
            }
            view.ResumeLayout();
        }

        /// <summary>
        /// Lines grid cells are the row number, name, start point, side, end point, length, slope
        /// in degrees, Drawed (7) and Label (8).
        /// </summary>
        private void displayLines()
        {
            DataGridView view = form.DataGridViewLines;
            List<Construction.ILineData> lines = Profiler.Select.Selection.SelectedStation.GetAllLines();
            view.Rows.Clear();
            int i = 0;
            if (lines != null)
            {
                foreach (Construction.ILineData item in lines)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    row.Tag = item.MyId;
                    row.CreateCells(view, i++, item.Name, item.StartPoint, ControllerMainForm.SideToString(item.Side), item.EndPoint, Settings.AppSettings.FormatDoubleForDisplay(item.Lenght), Settings.AppSettings.FormatDoubleForDisplay(item.LineSlope.Degrees), item.Drawed, item.Label);
                    view.Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Arcs grid; Drawed and Label land in cells 9 and 10.
        /// </summary>
        private void displayArcs()
        {
            DataGridView view = form.DataGridViewArcs;
            List<Construction.IArcData> arcs = Profiler.Select.Selection.SelectedStation.GetAllArcs();
            view.Rows.Clear();
            int i = 0;
            if (arcs != null)
            {
                foreach (Construction.IArcData item in arcs)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    row.Tag = item.MyId;
                    double[] param = item.Parameters;
                    string type;
                    string value;
                    // Two parameters are shown as length and depth. Any other count is read as a
                    // radius, two angles and a flag in the fourth entry, so that branch needs at
                    // least four values; a positive flag appends "INV".
                    if (param.Count() == 2)
                    {
                        type = "lenght/depth";
                        value = Settings.AppSettings.FormatDoubleForDisplay(param[0]) + " , " + Settings.AppSettings.FormatDoubleForDisplay(param[1]);
                    }
                    else
                    {
                        type = "radius/angle";
                        value = Settings.AppSettings.FormatDoubleForDisplay(param[0]) + " , " + Settings.AppSettings.FormatDoubleForDisplay(param[1]) + "° , " + Settings.AppSettings.FormatDoubleForDisplay(param[2]) + "°" + (param[3] > 0 ? "INV" : "");
                    }
                    row.CreateCells(view, i++, item.Prefix, item.Name, item.NumberOfPoints, ControllerMainForm.SideToString(item.Side), item.StartPoint, Settings.AppSettings.FormatDoubleForDisplay(item.Lenght), type, value, item.Drawed, item.Label);
                    view.Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Polylines grid. The third column lists each member as "name(side), " with L, R or A, and
        /// keeps the separator after the last member.
        /// </summary>
        private void displayPolylines()
        {
            DataGridView view = form.DataGridViewPolylines;
            List<Construction.IPolylineData> polylines = Profiler.Select.Selection.SelectedStation.GetAllPolylines();
            view.Rows.Clear();
            int i = 0;
            if (polylines != null)
            {
                foreach (Construction.IPolylineData item in polylines)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    row.Tag = item.MyId;
                    StringBuilder tmpStr = new StringBuilder();
                    foreach (ID id in item.Objects)
                    {
                        tmpStr.Append(String.Format("{0}({1}), ", id.ObjectName, SideToStringPolyline(id.ObjectSide)));
                    }
                    row.CreateCells(view, i++, item.Level, item.Name, tmpStr.ToString(), item.Drawed, item.Label);
                    view.Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Unpadded side letter for the polyline member list; MIDDLE and any other side give A.
        /// </summary>
        private string SideToStringPolyline(Enums.DisplaySide side)
        {
            switch (side)
            {
                case Profiler.Enums.DisplaySide.LEFT:
                    return "L";
                case Profiler.Enums.DisplaySide.RIGHT:
                    return "R";
                default:
                    return "A";
            }
        }

        /// <summary>
        /// Fills the levellines grid and the display check list only when the selection is not
        /// MULTIPLE; the export check list is rebuilt in every mode from all levellines of the
        /// selection.
        /// </summary>
        private void displayLevellines()
        {
            DataGridView view = form.DataGridViewLevellines;
            view.Rows.Clear();
            Dictionary<int, string> nameLevel = new Dictionary<int, string>();
            if (Profiler.Select.Selection.SelectedType != Enums.SelectionOptions.MULTIPLE)
            {
                List<Construction.Levelline> lines = Profiler.Select.Selection.SelectedStation.StationLevel.GetAllLevellines();
                foreach (Construction.Levelline line in lines)
                {
                    List<Point2D> listPoints = line.GetPoints();
                    Point2D[] points = listPoints.ToArray();
                    int lng = listPoints.Count;
                    // Each grid row holds up to four points, so rows = ceil(count / 4). Worked
                    // example: 9 points give 2 + 1 = 3 rows holding points 0-3, 4-7 and 8; 8
                    // points give exactly 2 rows; 0 points give none.
                    int rows = (lng / 4) + ((lng % 4 == 0) ? 0 : 1);
                    int nextRow = 0;
                    string name = line.Name;
                    string levelToStr = line.Level.ToString();
                    int index = 0;
                    // Dictionary.Add throws if two levellines of the station share a level.
                    nameLevel.Add(line.Level, name);

                    for (; nextRow < rows; nextRow++)
                    {
                        DataGridViewRow row = new DataGridViewRow();
                        // The Tag is the int level, which SelectedObjectChanged checks for before
                        // it casts to ID.
                        row.Tag = line.Level;
                        object[] colums = new object[7];
                        colums[0] = name;
                        colums[1] = levelToStr;
                        colums[2] = nextRow;
                        // Only a levelline's first row shows its name and level; continuation rows
                        // leave them blank. Column 2 is the row number within the levelline.
                        name = levelToStr = "";
                        for (int elementRow = 0; elementRow < 4; elementRow++)
                        {
                            // Each cell is X padded right and Y padded left to 10 characters with
                            // three decimals; for example, X 1.5 and Y -2.25 give "1.500     "
                            // followed by "    -2.250".
                            string point_x = points[index].X.ToString("0.000", NumberFormatInfo.InvariantInfo).PadRight(10);
                            string point_y = points[index].Y.ToString("0.000", NumberFormatInfo.InvariantInfo).PadLeft(10);
                            colums[3 + elementRow] = point_x + point_y;
                            index++;
                            // The last point ends the row early and adds it, and a full row of
                            // four is added at elementRow 3. The two checks exclude each other, so
                            // the final row is never added twice, even when the count is a
                            // multiple of four.
                            if (lng == index)
                            {
                                row.CreateCells(view, colums);
                                view.Rows.Add(row);
                                break;
                            }
                            else
                            {
                                if (elementRow == 3)
                                {
                                    row.CreateCells(view, colums);
                                    view.Rows.Add(row);
                                }
                            }
                        }
                    }
                }
            }
            //lines, checkedListboxL
            {
                CheckedListBox clb = form.CheckedListBoxLevellines;
                clb.Items.Clear();
                if (Profiler.Select.Selection.SelectedType != Enums.SelectionOptions.MULTIPLE)
                {
                    clb.BeginUpdate();
                    // Items read "level name" so that LevellineDisplayToggled can parse the level
                    // back.
                    foreach (var item in nameLevel)
                    {
                        bool toDrawed = Profiler.Select.Selection.IsLevellineDisplayed(item.Key);
                        clb.Items.Add(item.Key.ToString() + " " + item.Value, toDrawed);
                    }
                    clb.EndUpdate();
                }
            }
            //all levellines export
            {
                CheckedListBox clb = form.CheckedListBoxLevellinesExport;
                clb.BeginUpdate();
                clb.Items.Clear();

                // Items read the level followed by a space; the name part is empty.
                foreach (var level in Profiler.Select.Selection.GetAllLevellines())
                {
                    string levelName = "";
                    bool toExport = Profiler.Select.Selection.IsLevellineExported(level);
                    clb.Items.Add(level.ToString() + " " + levelName, toExport);
                }
                clb.EndUpdate();
            }
        }

        /// <summary>
        /// In MULTIPLE mode with no station selected there is nothing to add to, so the call is
        /// ignored; the other add and apply-all handlers use the same guard.
        /// </summary>
        internal void AddPoint()
        {
            if (Profiler.Select.Selection.SelectedType == Enums.SelectionOptions.MULTIPLE && Profiler.Select.Selection.SelectedStations.Count == 0)
            {
                return;
            }
            Action.CreateAction(Enums.ActionType.ADD, Enums.ActionCategory.POINT, null).Execute();
            PopulateLevellinesAndPLAP();
        }

        /// <summary>
        /// Points named L, A or R and arc points are not duplicated. A middle-side point is not
        /// duplicated either, but the grids are still refreshed.
        /// </summary>
        internal void AddDuplicatePoint()
        {
            ID id = (ID)form.DataGridViewPoints.CurrentRow.Tag;
            if (id.ObjectName == "L" || id.ObjectName == "A" || id.ObjectName == "R")
            {
                return;
            }
            if (Profiler.Select.Selection.SelectedStation.GetPointForEdit(id.ObjectName, id.ObjectSide).IsArc)
            {
                return;
            }
            if (id.ObjectSide != Enums.DisplaySide.MIDDLE)
            {
                Action.CreateAction(Enums.ActionType.DUPLICATE, Enums.ActionCategory.POINT, id).Execute();
            }
            PopulateLevellinesAndPLAP();
        }

        internal void AddMiddlePoint()
        {
            if (Profiler.Select.Selection.SelectedType == Enums.SelectionOptions.MULTIPLE && Profiler.Select.Selection.SelectedStations.Count == 0)
            {
                return;
            }
            Action.CreateAction(Enums.ActionType.ADD, Enums.ActionCategory.MIDDLE_POINT, null).Execute();
            PopulateLevellinesAndPLAP();
        }

        /// <summary>
        /// Points named L, A or R, intersection points and arc points are not edited; middle-side
        /// points use the MIDDLE_POINT edit instead of POINT.
        /// </summary>
        internal void EditPoint()
        {
            ID id = (ID)form.DataGridViewPoints.CurrentRow.Tag;
            if (id.ObjectName == "L" || id.ObjectName == "A" || id.ObjectName == "R")
            {
                return;
            }
            //Kontrola na inter bod a arc
            if (Select.Selection.SelectedStation.GetPointForEdit(id.ObjectName, id.ObjectSide).IsIntersectionPoint)
            {
                return;
            }
            if (Select.Selection.SelectedStation.GetPointForEdit(id.ObjectName, id.ObjectSide).IsArc)
            {
                return;
            }
            if (id.ObjectSide != Enums.DisplaySide.MIDDLE)
            {
                Action.CreateAction(Enums.ActionType.EDIT, Enums.ActionCategory.POINT, id).Execute();
            }
            else
            {
                Action.CreateAction(Enums.ActionType.EDIT, Enums.ActionCategory.MIDDLE_POINT, id).Execute();
            }
            PopulateLevellinesAndPLAP();
        }

        /// <summary>
        /// L, A and R cannot be deleted. The highlight is cleared because it may refer to the
        /// removed point.
        /// </summary>
        internal void DeletePoint()
        {
            ID id = (ID)form.DataGridViewPoints.CurrentRow.Tag;
            if (id.ObjectName == "L" || id.ObjectName == "A" || id.ObjectName == "R")
            {
                return;
            }
            Action.CreateAction(Enums.ActionType.DELETE, Enums.ActionCategory.POINT, id).Execute();
            this.ClearSelectedObject();
            PopulateLevellinesAndPLAP();
        }

        internal void AddLine()
        {
            if (Profiler.Select.Selection.SelectedType == Enums.SelectionOptions.MULTIPLE && Profiler.Select.Selection.SelectedStations.Count == 0)
            {
                return;
            }
            Action.CreateAction(Enums.ActionType.ADD, Enums.ActionCategory.LINE, null).Execute();
            PopulateLevellinesAndPLAP();
        }

        internal void AddDuplicateLine()
        {
            ID id = (ID)form.DataGridViewLines.CurrentRow.Tag;
            Action.CreateAction(Enums.ActionType.DUPLICATE, Enums.ActionCategory.LINE, id).Execute();
            PopulateLevellinesAndPLAP();
        }

        /// <summary>
        /// Lines named LA and RA are kept.
        /// </summary>
        internal void DeleteLine()
        {
            ID id = (ID)form.DataGridViewLines.CurrentRow.Tag;
            if (id.ObjectName == "LA" || id.ObjectName == "RA")
            {
                return;
            }
            Action.CreateAction(Enums.ActionType.DELETE, Enums.ActionCategory.LINE, id).Execute();
            this.ClearSelectedObject();
            PopulateLevellinesAndPLAP();
        }

        internal void AddArc()
        {
            if (Profiler.Select.Selection.SelectedType == Enums.SelectionOptions.MULTIPLE && Profiler.Select.Selection.SelectedStations.Count == 0)
            {
                return;
            }
            Action.CreateAction(Enums.ActionType.ADD, Enums.ActionCategory.ARC, null).Execute();
            PopulateLevellinesAndPLAP();
        }

        internal void AddDuplicateArc()
        {
            ID id = (ID)form.DataGridViewArcs.CurrentRow.Tag;
            Action.CreateAction(Enums.ActionType.DUPLICATE, Enums.ActionCategory.ARC, id).Execute();
            PopulateLevellinesAndPLAP();
        }

        internal void EditArc()
        {
            ID id = (ID)form.DataGridViewArcs.CurrentRow.Tag;
            Action.CreateAction(Enums.ActionType.EDIT, Enums.ActionCategory.ARC, id).Execute();
            PopulateLevellinesAndPLAP();
        }

        internal void DeleteArc()
        {
            ID id = (ID)form.DataGridViewArcs.CurrentRow.Tag;
            Action.CreateAction(Enums.ActionType.DELETE, Enums.ActionCategory.ARC, id).Execute();
            this.ClearSelectedObject();
            PopulateLevellinesAndPLAP();
        }

        internal void DuplicateArc()
        {
            ID id = (ID)form.DataGridViewArcs.CurrentRow.Tag;
            Action.CreateAction(Enums.ActionType.DUPLICATE, Enums.ActionCategory.ARC, id).Execute();
            PopulateLevellinesAndPLAP();
        }

        /// <summary>
        /// After the add, DrawingResized recreates the layer bitmaps before the grids are refilled.
        /// </summary>
        internal void AddPolyline()
        {
            if (Profiler.Select.Selection.SelectedType == Enums.SelectionOptions.MULTIPLE && Profiler.Select.Selection.SelectedStations.Count == 0)
            {
                return;
            }
            Action.CreateAction(Enums.ActionType.ADD, Enums.ActionCategory.POLYLINE, null).Execute();
            this.DrawingResized();
            PopulateLevellinesAndPLAP();
        }

        /// <summary>
        /// After the edit, the highlight is cleared and the bitmaps recreated before the refresh.
        /// </summary>
        internal void EditPolyline()
        {
            ID id = (ID)form.DataGridViewPolylines.CurrentRow.Tag;
            Action.CreateAction(Enums.ActionType.EDIT, Enums.ActionCategory.POLYLINE, id).Execute();
            this.ClearSelectedObject();
            DrawingResized();
            PopulateLevellinesAndPLAP();
        }

        internal void DeletePolyline()
        {
            ID id = (ID)form.DataGridViewPolylines.CurrentRow.Tag;
            Action.CreateAction(Enums.ActionType.DELETE, Enums.ActionCategory.POLYLINE, id).Execute();
            PopulateLevellinesAndPLAP();
        }

        internal void ApplyPolyline()
        {
            ID id = (ID)form.DataGridViewPolylines.CurrentRow.Tag;
            Action.CreateAction(Enums.ActionType.APPLY, Enums.ActionCategory.POLYLINE, id).Execute();
            PopulateLevellinesAndPLAP();
        }

        internal void ApplyAllPolylines()
        {
            if (Profiler.Select.Selection.SelectedType == Enums.SelectionOptions.MULTIPLE && Profiler.Select.Selection.SelectedStations.Count == 0)
            {
                return;
            }
            Action.CreateAction(Enums.ActionType.APPLY, Enums.ActionCategory.ALL_POLYLINES, null).Execute();
            PopulateLevellinesAndPLAP();
        }

        internal void AddCondition()
        {
            if (Profiler.Select.Selection.SelectedType == Enums.SelectionOptions.MULTIPLE && Profiler.Select.Selection.SelectedStations.Count == 0)
            {
                return;
            }
            Action.CreateAction(Enums.ActionType.ADD, Enums.ActionCategory.CONDITION, null).Execute();
            PopulateLevellinesAndPLAP();
        }

        /// <summary>
        /// Refreshes only the conditions and intersection grids.
        /// </summary>
        internal void AddDuplicateCondition()
        {
            ID id = (ID)form.DataGridViewConditions.CurrentRow.Tag;
            Action.CreateAction(Enums.ActionType.DUPLICATE, Enums.ActionCategory.CONDITION, id).Execute();
            this.PopulateConditionsAndIntersection();
        }

        internal void EditCondition()
        {
            ID id = (ID)form.DataGridViewConditions.CurrentRow.Tag;
            Action.CreateAction(Enums.ActionType.EDIT, Enums.ActionCategory.CONDITION, id).Execute();
            PopulateLevellinesAndPLAP();
        }

        internal void DeleteCondition()
        {
            ID id = (ID)form.DataGridViewConditions.CurrentRow.Tag;
            Action.CreateAction(Enums.ActionType.DELETE, Enums.ActionCategory.CONDITION, id).Execute();
            PopulateLevellinesAndPLAP();
        }

        /// <summary>
        /// Refreshes only the global grids, not the station object grids.
        /// </summary>
        internal void AddIntersectionPoint()
        {
            if (Profiler.Select.Selection.SelectedType == Enums.SelectionOptions.MULTIPLE && Profiler.Select.Selection.SelectedStations.Count == 0)
            {
                return;
            }
            Action.CreateAction(Enums.ActionType.ADD, Enums.ActionCategory.INTERSECTION_POINT, null).Execute();
            PopulateConditionsAndIntersection();
        }

        internal void AddDuplicateIntersectionPoint()
        {
            ID id = (ID)form.DataGridViewIntersection.CurrentRow.Tag;
            Action.CreateAction(Enums.ActionType.DUPLICATE, Enums.ActionCategory.INTERSECTION_POINT, id).Execute();
            this.PopulateConditionsAndIntersection();
        }

        internal void EditIntersectionPoint()
        {
            ID id = (ID)form.DataGridViewIntersection.CurrentRow.Tag;
            Action.CreateAction(Enums.ActionType.EDIT, Enums.ActionCategory.INTERSECTION_POINT, id).Execute();
            PopulateLevellinesAndPLAP();
        }

        internal void DeleteIntersectionPoint()
        {
            ID id = (ID)form.DataGridViewIntersection.CurrentRow.Tag;
            Action.CreateAction(Enums.ActionType.DELETE, Enums.ActionCategory.INTERSECTION_POINT, id).Execute();
            this.PopulateConditionsAndIntersection();
        }

        /// <summary>
        /// Applies the intersection point on the current row, then refreshes all grids.
        /// </summary>
        internal void ApplyIntersectionPoint()
        {
            if (Profiler.Select.Selection.SelectedType != Enums.SelectionOptions.MULTIPLE || Profiler.Select.Selection.SelectedType == Enums.SelectionOptions.MULTIPLE && Profiler.Select.Selection.SelectedStations.Count >= 0)
            {
                ID id = (ID)form.DataGridViewIntersection.CurrentRow.Tag;
                Action.CreateAction(Enums.ActionType.APPLY, Enums.ActionCategory.INTERSECTION_POINT, id).Execute();
                PopulateLevellinesAndPLAP();
            }
        }

        internal void ApplyAllIntersectionPoints()
        {
            if (Profiler.Select.Selection.SelectedType != Enums.SelectionOptions.MULTIPLE || Profiler.Select.Selection.SelectedType == Enums.SelectionOptions.MULTIPLE && Profiler.Select.Selection.SelectedStations.Count >= 0)
            {
                Action.CreateAction(Enums.ActionType.APPLY, Enums.ActionCategory.ALL_INTERSECTION_POINTS, null).Execute();
                PopulateLevellinesAndPLAP();
            }
        }

        internal List<int> GetCotrLevels()
        {
            return Profiler.Construction.Level.GetLevellinesForCOTR();
        }

        internal List<int> GetGLAndHLLevels()
        {
            return Profiler.Construction.Level.GetLevellinesForGLAndHL();
        }

        /// <summary>
        /// A new level triggers the full refresh so that the grids and the drawing reflect it.
        /// </summary>
        internal void CotrChanged(int newCotr)
        {
            Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.CROWN_OF_THE_ROAD, new OtherActionData<int>(newCotr)).Execute();
            PopulateLevellinesAndPLAP();
        }

        internal void GLChanged(int newGL)
        {
            Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.GROUNDLEVEL, new OtherActionData<int>(newGL)).Execute();
            PopulateLevellinesAndPLAP();
        }

        internal void HLChanged(int newHL)
        {
            Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.HUMUSLINE, new OtherActionData<int>(newHL)).Execute();
            PopulateLevellinesAndPLAP();
        }

        /// <summary>
        /// Switches the drawing to levellines: the highlight is cleared, the grids refilled, and
        /// the highlight worked out again from the grid the form shows.
        /// </summary>
        internal void DisplayLevellines()
        {
            Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.LEVELLINES, null).Execute();
            this.ClearSelectedObject();
            PopulateLevellinesAndPLAP();
            this.SelectedObjectChanged(form.GetSelectedGridView());
            this.Redraw();
        }

        /// <summary>
        /// Switches back to the construction view; the grids are not refilled.
        /// </summary>
        internal void DisplayConstruction()
        {
            Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.CONSTRUCTION, null).Execute();
            this.SelectedObjectChanged(form.GetSelectedGridView());
            this.Redraw();
        }

        /// <summary>
        /// Creates fresh bitmaps sized to the picture boxes, hands them to Drawer, then repaints.
        /// The top and middle layers share the top box's size, while the bottom and zoom layers use
        /// their own. Each box needs a positive width and height, because a Bitmap cannot be
        /// created with a zero dimension.
        /// </summary>
        internal void DrawingResized()
        {
            double sizeX = form.PictureBoxTopLayer.Width;
            double sizeY = form.PictureBoxTopLayer.Height;
            double sizeXB = form.PictureBoxBottomLayer.Width;
            double sizeYB = form.PictureBoxBottomLayer.Height;
            double sizeXZ = form.PictureBoxZoom.Width;
            double sizeYZ = form.PictureBoxZoom.Height;
            double x = form.PictureBoxMiddleLayer.Location.X;
            // z is the bottom box height minus the top box height minus the middle box's Y
            // position; for example, heights of 600 and 500 with Y 40 give z = 60. x is the middle
            // box's left offset.
            double z = (form.PictureBoxBottomLayer.Height - form.PictureBoxTopLayer.Height) - form.PictureBoxMiddleLayer.Location.Y;
            form.PictureBoxZoom.Image = new Bitmap((int)sizeXZ, (int)sizeYZ);
            form.PictureBoxTopLayer.Image = new Bitmap((int)sizeX, (int)sizeY);
            form.PictureBoxMiddleLayer.Image = new Bitmap((int)sizeX, (int)sizeY);
            form.PictureBoxBottomLayer.Image = new Bitmap((int)sizeXB, (int)sizeYB);
            Drawer.Instance.ImageResized(sizeX, sizeY, sizeXZ, sizeYZ, (Bitmap)form.PictureBoxTopLayer.Image, (Bitmap)form.PictureBoxMiddleLayer.Image, (Bitmap)form.PictureBoxBottomLayer.Image, (Bitmap)form.PictureBoxZoom.Image, x, z);
            this.Redraw();
        }

        /// <summary>
        /// p is passed to Drawer unchanged as the zoom level.
        /// </summary>
        internal void ZoomScaleChanged(int p)
        {
            Drawer.Instance.SetZoomLevel(p);
            this.Redraw();
        }



        internal void ClearPoints()
        {
            this.ClearSelectedObject();
            PopulateLevellinesAndPLAP();
            this.Redraw();
        }

        /// <summary>
        /// Asks for a construction file, loads it into the current selection and records it in the
        /// settings. An empty file name returns without any refresh, while a cancelled dialog still
        /// refreshes the grids.
        /// </summary>
        internal void LoadConstruction()
        {
            OpenFileDialog o = new OpenFileDialog();
            o.InitialDirectory = Profiler.Settings.AppSettings.DefaultConstructionFolder;
            o.Filter = "TALNORIO construction files (.cns)|*.cns|All files (*.*)|*.*";
            if (o.ShowDialog() == DialogResult.OK)
            {
                if (o.FileName == "")
                {
                    return;
                }
                this.LoadConstruction(o.FileName);
                Settings.AppSettings.AddConstructionFileLoaded(o.FileName);
            }
            PopulateLevellinesAndPLAP();
        }

        /// <summary>
        /// The LOAD action does its own file handling; only the grids are refreshed here.
        /// </summary>
        internal void Load066File()
        {
            Action.CreateAction(Enums.ActionType.LOAD, Enums.ActionCategory.FILE_066, null).Execute();
            PopulateLevellinesAndPLAP();
        }

        /// <summary>
        /// The flag picks the export order: by stations when true, by levels otherwise.
        /// </summary>
        internal void Save066File(bool isOrderedByStations)
        {
            Export066Order order = isOrderedByStations ? Export066Order.BY_STATIONS : Export066Order.BY_LEVELS;
            Action.CreateAction(Enums.ActionType.SAVE, Enums.ActionCategory.FILE_066, new OtherActionData<Export066Order>(order)).Execute();
        }

        /// <summary>
        /// In MULTIPLE mode the file is loaded station by station: each selected station is made
        /// the single selection and loaded, and afterwards the range selection is restored with
        /// newSelection false. Otherwise only the selected station loads it. Layout is suspended
        /// during the loads.
        /// </summary>
        private void LoadConstruction(string fileName)
        {
            this.form.SuspendLayout();
            if (Profiler.Select.Selection.SelectedType == Enums.SelectionOptions.MULTIPLE)
            {
                //MultipleSelect
                foreach (var station in Profiler.Select.Selection.SelectedStations)
                {
                    this.SelectSingleStation(station.MyID);
                    Profiler.Select.Selection.SelectedStation.LoadConstruction(fileName);
                }
                this.SelectRanges(false);
            }
            else
            {
                //SingleSelect
                Profiler.Select.Selection.SelectedStation.LoadConstruction(fileName);
            }
            this.form.ResumeLayout(false);
            this.form.PerformLayout();
            PopulateLevellinesAndPLAP();
            PopulateConditionsAndIntersection();
        }

        /// <summary>
        /// Loads up to four construction files, one per cut/fill case, each into the stations
        /// matched by a selection built from a left and a right condition. csnFiles holds four file
        /// names (fill-fill, fill-cut, cut-fill, cut-cut, where empty means skip) followed by two
        /// condition names; null ends the method without changes.
        /// </summary>
        internal void LoadCutAndFill()
        {
            string[] csnFiles = new ControllerCutAndFill().SelectCutAndFill();
            if (csnFiles == null)
            {
                return;
            }
            bool previousSelectionDeleted = false;
            // A condition name equal to the Default setting makes the code create the default
            // points and conditions for that side and use the CutAndFillCondition name instead.
            if (csnFiles[4] == Settings.BasicObjectsNames.Default)
            {
                previousSelectionDeleted = true;
                this.createLeftDefaultCondition();
                csnFiles[4] = Settings.BasicObjectsNames.CutAndFillCondition;
            }
            if (csnFiles[5] == Settings.BasicObjectsNames.Default)
            {
                previousSelectionDeleted = true;
                this.createRightDefaultCondition();
                csnFiles[5] = Settings.BasicObjectsNames.CutAndFillCondition;
            }
            string condLeft = csnFiles[4];
            string condRight = csnFiles[5];
            bool wasSomethingLoadedAndCreated = false;
            //Fill-Fill
            if (csnFiles[0] != "")
            {
                wasSomethingLoadedAndCreated = true;
                string fileName = csnFiles[0];
                // Fill-fill passes the expected values true, true for left and right, and the
                // cases below pass true/false, false/true and false/false. The switch to MULTIPLE
                // lets LoadConstruction take its station-by-station path when it succeeds.
                Profiler.Select.Selection.AddSelection(Profiler.Select.Selection.CreateSingleSelectionForConditions(Settings.BasicObjectsNames.ConditionNameFillFill, new string[2] { condLeft, condRight }, new Enums.DisplaySide[2] { Enums.DisplaySide.LEFT, Enums.DisplaySide.RIGHT }, new bool[2] { true, true }));
                Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.MULTIPLE, new OtherActionData<bool>(false)).Execute();
                this.LoadConstruction(fileName);
                Settings.AppSettings.AddConstructionFileLoaded(fileName);
                // Each loaded file is remembered as the last file for its case.
                Settings.AppSettings.LastFillFill = fileName;
            }
            //Fill-Cut
            if (csnFiles[1] != "")
            {
                wasSomethingLoadedAndCreated = true;
                string fileName = csnFiles[1];
                Profiler.Select.Selection.AddSelection(Profiler.Select.Selection.CreateSingleSelectionForConditions(Settings.BasicObjectsNames.ConditionNameFillCut, new string[2] { condLeft, condRight }, new Enums.DisplaySide[2] { Enums.DisplaySide.LEFT, Enums.DisplaySide.RIGHT }, new bool[2] { true, false }));
                Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.MULTIPLE, new OtherActionData<bool>(false)).Execute();
                this.LoadConstruction(fileName);
                Settings.AppSettings.AddConstructionFileLoaded(fileName);
                Settings.AppSettings.LastFillCut = fileName;
            }
            //Cut-Fill
            if (csnFiles[2] != "")
            {
                wasSomethingLoadedAndCreated = true;
                string fileName = csnFiles[2];
                Profiler.Select.Selection.AddSelection(Profiler.Select.Selection.CreateSingleSelectionForConditions(Settings.BasicObjectsNames.ConditionNameCutFill, new string[2] { condLeft, condRight }, new Enums.DisplaySide[2] { Enums.DisplaySide.LEFT, Enums.DisplaySide.RIGHT }, new bool[2] { false, true }));
                Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.MULTIPLE, new OtherActionData<bool>(false)).Execute();
                this.LoadConstruction(fileName);
                Settings.AppSettings.AddConstructionFileLoaded(fileName);
                Settings.AppSettings.LastCutFill = fileName;
            }
            //Cut-Cut
            if (csnFiles[3] != "")
            {
                wasSomethingLoadedAndCreated = true;
                string fileName = csnFiles[3];
                Profiler.Select.Selection.AddSelection(Profiler.Select.Selection.CreateSingleSelectionForConditions(Settings.BasicObjectsNames.ConditionNameCutCut, new string[2] { condLeft, condRight }, new Enums.DisplaySide[2] { Enums.DisplaySide.LEFT, Enums.DisplaySide.RIGHT }, new bool[2] { false, false }));
                Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.MULTIPLE, new OtherActionData<bool>(false)).Execute();
                this.LoadConstruction(fileName);
                Settings.AppSettings.AddConstructionFileLoaded(fileName);
                Settings.AppSettings.LastCutCut = fileName;
            }
            // When something was loaded, the multiple panel is shown; if only default objects were
            // created, the view returns to the master station.
            if (wasSomethingLoadedAndCreated)
            {
                this.PopulateConditionsAndIntersection();
                this.StationSelectionSwitched(Enums.SelectionOptions.MULTIPLE, false);
            }
            else
            {
                if (previousSelectionDeleted)
                {
                    this.StationSelectionSwitched(Enums.SelectionOptions.MASTER, false);
                }
            }
        }

        /// <summary>
        /// For the left side, creates the default ConditionP1 condition, the first and second
        /// cut/fill points on every station of the displayed axes, and the final condition,
        /// skipping whatever already exists. The whole batch runs between StartConstructionLoading
        /// and EndConstructionLoading.
        /// </summary>
        private void createLeftDefaultCondition()
        {
            Action.StartConstructionLoading();

            if (!Condition.Conditions.Instance.DoesConditionExist(Settings.CutAndFillSettings.ConditionP1.Name, Enums.DisplaySide.LEFT))
            {
                Condition.ConditionData condition = new Condition.ConditionData();
                condition.Name = Settings.CutAndFillSettings.ConditionP1.Name;
                condition.Side = Enums.DisplaySide.LEFT;
                condition.FirstPoint = Settings.CutAndFillSettings.ConditionP1.Point1Left;
                condition.SecondPoint = Settings.CutAndFillSettings.ConditionP1.Point2Left;
                condition.Properties = Enums.ComparingProperties.HEIGHT;
                condition.Operation = Enums.Operations.GREATER;
                if (!Condition.Conditions.Instance.DoesConditionExist(condition.Name, condition.Side))
                {
                    Action.CreateAction(Enums.ActionType.ADD, Enums.ActionCategory.CONDITION, condition).Execute();
                }
            }
            foreach (Axis axis in Provider.Instance.GetDisplayedAxes())
            {
                foreach (Construction.Station station in axis.GetAllStations())
                {
                    // The station is made the single selection before the ADD action runs, and the
                    // repeat check is done on that selected station; the last station that needed
                    // a point stays selected afterwards.
                    if (station.GetPointForEdit(Settings.CutAndFillSettings.FirstPoint.Name, Enums.DisplaySide.LEFT) == null)
                    {
                        Construction.PointData point = new Construction.PointData();
                        point.Name = Settings.CutAndFillSettings.FirstPoint.Name;
                        point.Side = Enums.DisplaySide.LEFT;
                        point.FromPoint = Settings.CutAndFillSettings.FirstPoint.LeftFromPoint;
                        // First point: when the ConditionP1 condition holds, it uses the true
                        // length and slope; otherwise it uses the PERCENT parameter built from the
                        // false slope and length.
                        point.MyCondition = new Construction.PointCondition(Settings.CutAndFillSettings.ConditionP1.Name, Settings.CutAndFillSettings.FirstPoint.LeftSlopeConditionTrueLenght, Settings.CutAndFillSettings.FirstPoint.LeftSlopeConditionTrueSlope, true);
                        point.Parameter = new Construction.PointParameter(Enums.PointParameterType.PERCENT, Settings.CutAndFillSettings.FirstPoint.LeftSlopeConditionFalseSlope, Settings.CutAndFillSettings.FirstPoint.LeftSlopeConditionFalseLenght, 0.0, false);
                        if (Profiler.Select.Selection.SelectedStation.MyID != station.MyID)
                        {
                            Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.SINGLE, station.MyID).Execute();
                        }
                        if (Profiler.Select.Selection.SelectedStation.GetPointForEdit(point.Name, point.Side) == null)
                        {
                            Action.CreateAction(Enums.ActionType.ADD, Enums.ActionCategory.POINT, point).Execute();
                        }
                    }
                    // The second point hangs off the first point by the configured angle and
                    // length, as a DEGREE parameter.
                    if (station.GetPointForEdit(Settings.CutAndFillSettings.SecondPoint.Name, Enums.DisplaySide.LEFT) == null)
                    {
                        Construction.PointData point = new Construction.PointData();
                        point.Name = Settings.CutAndFillSettings.SecondPoint.Name;
                        point.Side = Enums.DisplaySide.LEFT;
                        point.FromPoint = Settings.CutAndFillSettings.FirstPoint.Name;
                        point.Parameter = new Construction.PointParameter(Enums.PointParameterType.DEGREE, Settings.CutAndFillSettings.SecondPoint.LeftAngle, Settings.CutAndFillSettings.SecondPoint.LeftLenght, 0, false);
                        if (Select.Selection.SelectedStation.MyID != station.MyID)
                        {
                            Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.SINGLE, station.MyID).Execute();
                        }
                        if (Select.Selection.SelectedStation.GetPointForEdit(point.Name, point.Side) == null)
                        {
                            Action.CreateAction(Enums.ActionType.ADD, Enums.ActionCategory.POINT, point).Execute();
                        }
                    }
                }
            }
            //condition
            if (!Condition.Conditions.Instance.DoesConditionExist(Settings.CutAndFillSettings.Condition.Name, Enums.DisplaySide.LEFT))
            {
                // The final condition compares the heights of its two left points with GREATER,
                // like the ConditionP1 condition above.
                Condition.ConditionData condition = new Condition.ConditionData();
                condition.Name = Settings.CutAndFillSettings.Condition.Name;
                condition.Side = Enums.DisplaySide.LEFT;
                condition.FirstPoint = Settings.CutAndFillSettings.Condition.Point1Left;
                condition.SecondPoint = Settings.CutAndFillSettings.Condition.Point2Left;
                condition.Properties = Enums.ComparingProperties.HEIGHT;
                condition.Operation = Enums.Operations.GREATER;
                if (!Condition.Conditions.Instance.DoesConditionExist(condition.Name, condition.Side))
                {
                    Action.CreateAction(Enums.ActionType.ADD, Enums.ActionCategory.CONDITION, condition).Execute();
                }
            }
            Action.EndConstructionLoading();
        }

        /// <summary>
        /// Mirror of createLeftDefaultCondition for the right side, using the right-hand settings
        /// and RIGHT as the side throughout.
        /// </summary>
        private void createRightDefaultCondition()
        {
            Action.StartConstructionLoading();

            if (!Condition.Conditions.Instance.DoesConditionExist(Settings.CutAndFillSettings.ConditionP1.Name, Enums.DisplaySide.RIGHT))
            {
                Condition.ConditionData condition = new Condition.ConditionData();
                condition.Name = Settings.CutAndFillSettings.ConditionP1.Name;
                condition.Side = Enums.DisplaySide.RIGHT;
                condition.FirstPoint = Settings.CutAndFillSettings.ConditionP1.Point1Right;
                condition.SecondPoint = Settings.CutAndFillSettings.ConditionP1.Point2Right;
                condition.Properties = Enums.ComparingProperties.HEIGHT;
                condition.Operation = Enums.Operations.GREATER;
                if (!Condition.Conditions.Instance.DoesConditionExist(condition.Name, condition.Side))
                {
                    Action.CreateAction(Enums.ActionType.ADD, Enums.ActionCategory.CONDITION, condition).Execute();
                }
            }
            foreach (Axis axis in Provider.Instance.GetDisplayedAxes())
            {
                foreach (Construction.Station station in axis.GetAllStations())
                {
                    if (station.GetPointForEdit(Settings.CutAndFillSettings.FirstPoint.Name, Enums.DisplaySide.RIGHT) == null)
                    {
                        Construction.PointData point = new Construction.PointData();
                        point.Name = Settings.CutAndFillSettings.FirstPoint.Name;
                        point.Side = Enums.DisplaySide.RIGHT;
                        point.FromPoint = Settings.CutAndFillSettings.FirstPoint.RightFromPoint;
                        point.MyCondition = new Construction.PointCondition(Settings.CutAndFillSettings.ConditionP1.Name, Settings.CutAndFillSettings.FirstPoint.RightSlopeConditionTrueLenght, Settings.CutAndFillSettings.FirstPoint.RightSlopeConditionTrueSlope, true);
                        point.Parameter = new Construction.PointParameter(Enums.PointParameterType.PERCENT, Settings.CutAndFillSettings.FirstPoint.RightSlopeConditionFalseSlope, Settings.CutAndFillSettings.FirstPoint.RightSlopeConditionFalseLenght, 0.0, false);
                        if (Profiler.Select.Selection.SelectedStation.MyID != station.MyID)
                        {
                            Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.SINGLE, station.MyID).Execute();
                        }
                        if (Profiler.Select.Selection.SelectedStation.GetPointForEdit(point.Name, point.Side) == null)
                        {
                            Action.CreateAction(Enums.ActionType.ADD, Enums.ActionCategory.POINT, point).Execute();
                        }
                    }
                    if (station.GetPointForEdit(Settings.CutAndFillSettings.SecondPoint.Name, Enums.DisplaySide.RIGHT) == null)
                    {
                        Construction.PointData point = new Construction.PointData();
                        point.Name = Settings.CutAndFillSettings.SecondPoint.Name;
                        point.Side = Enums.DisplaySide.RIGHT;
                        point.FromPoint = Settings.CutAndFillSettings.FirstPoint.Name;
                        point.Parameter = new Construction.PointParameter(Enums.PointParameterType.DEGREE, Settings.CutAndFillSettings.SecondPoint.RightAngle, Settings.CutAndFillSettings.SecondPoint.RightLenght, 0, false);
                        if (Select.Selection.SelectedStation.MyID != station.MyID)
                        {
                            Action.CreateAction(Enums.ActionType.SELECT, Enums.ActionCategory.SINGLE, station.MyID).Execute();
                        }
                        if (Select.Selection.SelectedStation.GetPointForEdit(point.Name, point.Side) == null)
                        {
                            Action.CreateAction(Enums.ActionType.ADD, Enums.ActionCategory.POINT, point).Execute();
                        }
                    }
                }
            }
            //condition
            if (!Condition.Conditions.Instance.DoesConditionExist(Settings.CutAndFillSettings.Condition.Name, Enums.DisplaySide.RIGHT))
            {
                Condition.ConditionData condition = new Condition.ConditionData();
                condition.Name = Settings.CutAndFillSettings.Condition.Name;
                condition.Side = Enums.DisplaySide.RIGHT;
                condition.FirstPoint = Settings.CutAndFillSettings.Condition.Point1Right;
                condition.SecondPoint = Settings.CutAndFillSettings.Condition.Point2Right;
                condition.Properties = Enums.ComparingProperties.HEIGHT;
                condition.Operation = Enums.Operations.GREATER;
                if (!Condition.Conditions.Instance.DoesConditionExist(condition.Name, condition.Side))
                {
                    Action.CreateAction(Enums.ActionType.ADD, Enums.ActionCategory.CONDITION, condition).Execute();
                }
            }
            Action.EndConstructionLoading();
        }

        /// <summary>
        /// Saves only the selected station's construction, even in MULTIPLE mode. A missing file is
        /// first created empty, and the handle from File.Create is disposed so that the save can
        /// open the file.
        /// </summary>
        internal void SaveConstruction()
        {
            SaveFileDialog o = new SaveFileDialog();
            o.InitialDirectory = Profiler.Settings.AppSettings.DefaultConstructionFolder;
            o.Filter = "TALNORIO construction files (.cns)|*.cns|All files (*.*)|*.*";
            if (o.ShowDialog() == DialogResult.OK)
            {
                if (o.FileName == "")
                {
                    return;
                }
                if (!File.Exists(o.FileName))
                {
                    File.Create(o.FileName).Dispose();
                }
                Profiler.Select.Selection.SelectedStation.SaveConstruction(o.FileName);
                Settings.AppSettings.AddConstructionFileSave(o.FileName);
            }
        }

        internal string[] GetLoadedCnsFileNames()
        {
            return Profiler.Select.Selection.SelectedStation.GetLoadedCnsFiles();
        }

        /// <summary>
        /// An offset that does not parse as a double is ignored without notice. After creation, a
        /// non-negative HumusLevel is added to the combo and selected.
        /// </summary>
        internal void CreateHumus(string offset)
        {
            double offset_double = 0;
            if (!Settings.AppSettings.CheckDoubleFromString(offset, ref offset_double))
            {
                return;
            }
            Action.CreateAction(Enums.ActionType.CREATE, Enums.ActionCategory.HUMUSLINE, new OtherActionData<double>(offset_double)).Execute();
            if (Construction.Level.HumusLevel >= 0)
            {
                form.ComboBoxHL.Items.Add(Construction.Level.HumusLevel);
                form.ComboBoxHL.SelectedItem = Construction.Level.HumusLevel;
            }
            this.PopulateLevellinesAndPLAP();
        }

        /// <summary>
        /// Adds a selection, built from the condition on the current row and value, and switches to
        /// MULTIPLE.
        /// </summary>
        internal void SelectionWithCondition(bool value)
        {
            ID id = (ID)form.DataGridViewConditions.CurrentRow.Tag;
            Profiler.Select.Selection.AddSelection(Profiler.Select.Selection.CreateSingleSelectionForCondition(id.ObjectName, id.ObjectSide, value));
            this.StationSelectionSwitched(Enums.SelectionOptions.MULTIPLE, false);
        }

        /// <summary>
        /// Adds a selection built from the intersection point on the current row and exists, then
        /// switches to MULTIPLE.
        /// </summary>
        internal void SelectionIntersectionPoint(bool exists)
        {
            ID id = (ID)form.DataGridViewIntersection.CurrentRow.Tag;
            Profiler.Select.Selection.AddSelection(Profiler.Select.Selection.CreateSingleSelectionForIntersectionPoint(id.ObjectName, id.ObjectSide, exists));
            this.StationSelectionSwitched(Enums.SelectionOptions.MULTIPLE, false);
        }

        /// <summary>
        /// Adds a selection built from the intersection point on the current row and isAlternative,
        /// then switches to MULTIPLE.
        /// </summary>
        internal void SelectionAlternativeIntersectionPoint(bool isAlternative)
        {
            ID id = (ID)form.DataGridViewIntersection.CurrentRow.Tag;
            Profiler.Select.Selection.AddSelection(Profiler.Select.Selection.CreateSingleSelectionAlternativePoint(id.ObjectName, id.ObjectSide, isAlternative));
            this.StationSelectionSwitched(Enums.SelectionOptions.MULTIPLE, false);
        }

        /// <summary>
        /// Collects the levels marked for export. The HashSet removes repeats, and the list order
        /// follows the set's enumeration, which is not defined.
        /// </summary>
        internal List<int> ImportToDrawing()
        {
            HashSet<int> result = new HashSet<int>();
            foreach (var item in Profiler.Select.Selection.GetAllLevellines())
            {
                if (Profiler.Select.Selection.IsLevellineExported(item))
                {
                    result.Add(item);
                }
            }
            return result.ToList();
        }

        #region FormClosing
        /// <summary>
        /// Clears the highlights and stores the window size and splitter position in the settings.
        /// </summary>
        internal void FormClosing()
        {
            Profiler.Select.SelectedObjects.ClearObjects();
            Settings.AppSettings.LastMainWindowSize = form.Size;
            Settings.AppSettings.LastSplitterValue = form.SplitContainerMain.SplitterDistance;
        }
        #endregion
    }
}
