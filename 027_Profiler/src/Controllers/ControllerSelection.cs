/*
 * Drives the station selection dialog. PopulateData fills the form's station tree, the two history
 * lists and the condition and intersection-point grids. The other methods then edit a sorted list
 * of station index ranges and turn the form's state into a SingleSelection. Each station gets a
 * consecutive integer index across all displayed axes, and two dictionaries map between those
 * indexes and their tree nodes. Every change to the ranges is followed by PopulateStationRanges,
 * so the ranges grid mirrors them. PopulateData must run first, because it creates the
 * dictionaries and the range list that the other methods use.
 */
namespace Profiler.Controllers
{
    using Profiler.Construction;
    using Profiler.Forms;
    using Profiler.Select;
    using Profiler.Settings;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    public class ControllerSelection
    {
        // gui
        SelectionForm form { get { return SelectionForm.Instance; } }

        // constructor
        public ControllerSelection()
        {
        }

        // functions
        internal SingleSelection GetSelection()
        {
            return SelectionForm.GetSelection(this);
        }

        // stations index stuff
        private Dictionary<int, TreeNode> _stations { get; set; }
        /// <summary>
        /// Reverse of _stations, mapping a node to its index; AddStation and RemoveStation use it
        /// to turn a tree node back into its index.
        /// </summary>
        private Dictionary<TreeNode, int> _stationIndexes { get; set; }
        /// <summary>
        /// Number of stations indexed by PopulateData; CheckStationRange accepts only indexes from
        /// 0 to count - 1.
        /// </summary>
        private int count;


        // functions
        private List<SingleSelection> selectionHistory { get { return Selection.SelectionHistory; } }

        // station ranges stuff
        private ArrayList ranges; // here are ranges from behind dataGridView with stations


        // conditions
        private Dictionary<string, DataGridViewRow[]> conditions;

        // intersection points
        private Dictionary<string, DataGridViewRow[]> intersectionPoints;

        /// <summary>
        /// Rebuilds all of the form's content from the current axes, history, conditions and
        /// intersection points, and empties the ranges, so any earlier station selection is lost.
        /// </summary>
        internal void PopulateData()
        {
            _stations = new Dictionary<int, TreeNode>();
            _stationIndexes = new Dictionary<TreeNode, int>();

            form.TreeViewStations.BeginUpdate();
            form.TreeViewStations.Nodes.Clear(); // cleaning treeview
            form.TreeViewStations.Font = AppSettings.TreeViewMonospaceFont;
            List<Axis> axes = Provider.Instance.GetDisplayedAxes(); // gettign all axes

            int tag = 0; // adding tags to stations so they can be selected in operations
            foreach (Axis a in axes)
            {
                // The index continues across axes, so with two axes of 3 and 4 stations the
                // headers read ( 0 - 2 ) and ( 3 - 6 ).
                TreeNode node = new TreeNode(a.Name + "    ( " + tag + " - " + (tag + a.NumberOfStations - 1) + " )");
                node.NodeFont = AppSettings.TreeViewNormalFont;
                foreach (Station s in a.GetAllStations())
                {
                    TreeNode sn = new TreeNode();
                    // The index is left-aligned in 7 characters and the distance right-aligned in
                    // 10 with two decimals and the invariant culture, so the columns line up in
                    // the monospace font.
                    string tTag = String.Format("{0,-7}", tag);
                    sn.Text = tTag + String.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "{0,10:0.00}", Station.CreateDistanceFromId(s.MyID.StationId));
                    // The station's ID is kept on the node's Tag; CreateData reads it back from
                    // here.
                    sn.Tag = s.MyID;
                    sn.NodeFont = AppSettings.TreeViewMonospaceFont;
                    node.Nodes.Add(sn);
                    // Dictionary.Add throws on a duplicate key, which cannot occur here because
                    // tag only grows.
                    _stations.Add(tag, sn);
                    _stationIndexes.Add(sn, tag);
                    tag++;
                }
                form.TreeViewStations.Nodes.Add(node);
            }
            count = tag;
            form.TreeViewStations.EndUpdate();
            form.TreeViewStations.ExpandAll();

            // now selction history

            // managing history
            LinkedList<String> history = new LinkedList<string>();
            foreach (SingleSelection s in selectionHistory)
            {
                // AddFirst reverses the order, so the last history entry is listed first; the
                // loaders map a list position back with Count - 1 - index.
                history.AddFirst(s.Name);
            }

            // history listbox and combobox
            form.ListBoxSelectionHistory.BeginUpdate();
            form.ListBoxSelectionHistory.Items.Clear();
            // Both controls get the same array in the same order, so a position in one matches the
            // other; DeleteSelectionFromHistory depends on this.
            form.ListBoxSelectionHistory.Items.AddRange(history.ToArray());
            form.ListBoxSelectionHistory.EndUpdate();
            form.ComboBoxSelectionHistory.BeginUpdate();
            form.ComboBoxSelectionHistory.Items.Clear();
            form.ComboBoxSelectionHistory.Items.AddRange(history.ToArray());
            form.ComboBoxSelectionHistory.EndUpdate();

            // conditions
            form.DataGridViewConditions.Rows.Clear();
            // Maps each condition name to two rows: slot 0 for the LEFT side and slot 1 for the
            // RIGHT side, either of which may stay null.
            conditions = new Dictionary<string, DataGridViewRow[]>();
            foreach (var c in Profiler.Condition.Conditions.Instance.GetConditions())
            {
                DataGridViewRow row = new DataGridViewRow();
                // Cell 0 holds the use flag, cell 1 the name, cell 2 the side text and cell 3 the
                // value; the other methods read cells 0, 1 and 3 by these positions.
                row.CreateCells(form.DataGridViewConditions, false, c.Name, ControllerMainForm.SideToString(c.Side), false);
                form.DataGridViewConditions.Rows.Add(row);
                if (!conditions.ContainsKey(c.Name)) {
                    DataGridViewRow[] array = new DataGridViewRow[2];
                    conditions.Add(c.Name, array);
                }
                int pos = 0;
                switch (c.Side) {
                    case Enums.DisplaySide.LEFT:
                        pos = 0;
                        break;
                    case Enums.DisplaySide.RIGHT:
                        pos = 1;
                        break;
                    default:
                        // Only LEFT and RIGHT are accepted; any other side throws.
                        throw new Exception();
                }
                conditions[c.Name][pos] = row;
            }

            // intersection points
            intersectionPoints = new Dictionary<string, DataGridViewRow[]>();
            // Built the same way as the conditions, with the same cell layout and LEFT/RIGHT
            // slots.
            foreach (Profiler.IntersectionPoint.IIntersectionPoint i in Profiler.IntersectionPoint.IntersectionPoints.Instance.GetAllIntersectionPoints())
            {
                DataGridViewRow row = new DataGridViewRow();
                row.CreateCells(form.DataGridViewIntersectionPoints, false, i.Name, ControllerMainForm.SideToString(i.Side), false);
                form.DataGridViewIntersectionPoints.Rows.Add(row);
                if (!intersectionPoints.ContainsKey(i.Name)) {
                    DataGridViewRow[] array = new DataGridViewRow[2];
                    intersectionPoints.Add(i.Name, array);
                }
                int pos = 0;
                switch (i.Side) {
                    case Enums.DisplaySide.LEFT:
                        pos = 0;
                        break;
                    case Enums.DisplaySide.RIGHT:
                        pos = 1;
                        break;
                    default:
                        throw new Exception();
                }
                intersectionPoints[i.Name][pos] = row;
            }

            ranges = new ArrayList();
        }

        internal void AddStation(TreeNode node)
        {
            // The indexer throws KeyNotFoundException for a node that PopulateData did not index,
            // such as an axis header node.
            int station = _stationIndexes[node];

            // Adds the station as a one-station range; unlike AddRange, this does not change the
            // tree view's selection.
            addRange(station, station);
            PopulateStationRanges();
        }

        internal void RemoveStation(TreeNode node)
        {
            int station = _stationIndexes[node];

            removeStation(station);
            PopulateStationRanges();
        }

        internal void AddRange(string s1, string s2)
        {
            int start = int.Parse(s1);
            // An empty second value means one station, so "5" and "" give 5..5; int.Parse throws
            // on text that CheckStationRange would reject.
            int end = s2 == "" ? start : int.Parse(s2);
            addRange(start, end);
            var range = new List<TreeNode>(end - start + 1);
            // Reuses start as the loop counter, which is safe because addRange has already
            // received its value.
            for (; start <= end; ++start)
            {
                range.Add(_stations[start]);
            }
            form.TreeViewStations.AddSelectedNodes(range);
            PopulateStationRanges();
        }

        internal void RemoveRange(string s1, string s2)
        {
            int start = int.Parse(s1);
            int end = int.Parse(s2);
            // removeRange changes the list only when these bounds match a stored pair.
            removeRange(start, end);
            var range = new List<TreeNode>(end - start + 1);
            for (;start <= end;++start)
            {
                range.Add(_stations[start]);
            }
            form.TreeViewStations.RemoveSelectedNodes(range);
            PopulateStationRanges();
        }

        internal void ClearSelectedStations()
        {
            ranges.Clear();
            PopulateStationRanges();
            form.TreeViewStations.ClearSelectedNodes();
        }

        /// <summary>
        /// Returns true only when both values parse, start &lt;= end and both lie in 0..count-1;
        /// with count 7, "3" and "" pass, while "5" and "7" fail. Any exception, including a parse
        /// failure, is caught and becomes false.
        /// </summary>
        internal bool CheckStationRange(string s1, string s2)
        {
            try
            {
                int start = int.Parse(s1);
                int end = s2 == "" ? start : int.Parse(s2);
                if (start > end) throw new Exception();
                if (start < 0 || start >= count || end >= count)
                    throw new Exception();
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        internal void PopulateStationRanges()
        {
            form.DataGridViewStationRanges.SuspendLayout();
            form.DataGridViewStationRanges.Rows.Clear();
            for (int i = 0; i < ranges.Count; i += 2)
            {
                // Each stored pair becomes one row; the end column is blank for a one-station
                // range, so [4,4] shows as 4 and an empty cell.
                form.DataGridViewStationRanges.Rows.Add(ranges[i].ToString(), (int)ranges[i + 1] == (int)ranges[i] ? "" : ranges[i + 1].ToString());
            }
            form.DataGridViewStationRanges.ResumeLayout(false);
            form.DataGridViewStationRanges.PerformLayout();
        }

        /// <summary>
        /// Places start..end in the sorted pair list and then merges touching pairs. With [0,3,
        /// 10,12], adding 5..6 goes in before 10, giving [0,3, 5,6, 10,12]; adding 4..4 then goes
        /// in before 5, and the merge pass joins 0..3, 4..4 and 5..6 into [0,6, 10,12].
        /// </summary>
        private void addRange(int start, int end)
        {
            // substitute ranges
            bool done = false; // flag that indicates if we successfully added it
            if (ranges.Count == 0)
            {
                ranges.Add(start);
                ranges.Add(end);
                done = true;
            }
            else
            {
                for (int i = 0; i < ranges.Count; i += 2)
                {
                    int currentStart = (int)ranges[i];
                    int currentEnd = (int)ranges[i + 1];
                    if ((start >= currentStart && start <= currentEnd && end > currentEnd) // second part starts inside
                        || (end >= currentStart && end <= currentEnd && start < currentStart) // first part ends inside
                        || (start <= currentStart && end >= currentEnd) // complete range inside
                        )
                    {
                        // Only bounds that reach beyond the current pair are copied in, so the
                        // pair only ever widens.
                        if (start < currentStart)
                        {
                            ranges[i] = start;
                        }
                        if (end > currentEnd)
                        {
                            ranges[i + 1] = end;
                        }
                        done = true;
                        break;
                    }
                    else if (currentStart >= end) // will need to in it's own place
                    {
                        // Because the list is sorted, the first pair starting at or after end
                        // marks the slot; inserting start at i and then end at i + 1 keeps each
                        // pair in order.
                        ranges.Insert(i, start);
                        ranges.Insert(i + 1, end);
                        done = true;
                        break;
                    }
                }
            }

            // still need to add it at the end
            if (!done)
            {
                // A range wholly inside an existing pair, such as 2..2 within [0,3], is put right
                // after that pair and then dropped by the merge pass. When the last pair starts at
                // the same index, the range is already covered and is not appended.
                if (ranges.Count == 0 || (int)ranges[ranges.Count - 1] < start)
                {
                    ranges.Add(start);
                    ranges.Add(end);
                }
            }

            // after insertions make sure that we did not produce wrong ranges
            if (ranges.Count > 2)
            {
                int i = 0;
                while (i + 2 < ranges.Count)
                {
                    int cs1, ce1, cs2, ce2;
                    cs1 = (int)ranges[i];
                    ce1 = (int)ranges[i + 1];
                    cs2 = (int)ranges[i + 2];
                    ce2 = (int)ranges[i + 3];
                    // Pairs merge when they touch or overlap: [0,3] and [4,6] give [0,6] since 3 +
                    // 1 >= 4, while [0,3] and [5,6] stay apart. After a merge, i stays put so the
                    // widened pair is compared with the next one.
                    if (ce1 + 1 >= cs2)
                    {
                        // 2 parts make up one single part
                        if (ce1 < ce2)
                            ranges[i + 1] = ce2;
                        ranges.RemoveRange(i + 2, 2);
                    } else
                    {
                        i += 2;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the first stored pair whose start equals i1 or whose end equals i2, and does
        /// nothing when none matches. A pair that matches only one of the two bounds throws
        /// instead. For [0,3, 5,9], removing 5..9 leaves [0,3].
        /// </summary>
        private void removeRange(int i1, int i2)
        {
            for (int i = 0; i < ranges.Count; i += 2)
            {
                if (i1 == (int)ranges[i] || i2 == (int)ranges[i + 1])
                {
                    if (i1 != (int)ranges[i] && i2 != (int)ranges[i + 1])
                        throw new Exception();
                    ranges.RemoveRange(i, 2);
                    return;
                }
            }
        }

        /// <summary>
        /// Takes one index out of the pair that holds it. At a pair's start or end that bound moves
        /// inward, and inside a pair it splits the pair, so removing 4 from [0,9] gives [0,3, 5,9];
        /// a pair holding only that station is deleted.
        /// </summary>
        private void removeStation(int station)
        {
            for (int i = 0; i < ranges.Count; i += 2)
            {
                int start = (int)ranges[i];
                int end = (int)ranges[i + 1];
                if (start == station && end == station)
                {
                    ranges.RemoveRange(i, 2);
                }
                else if (start <= station && end >= station)
                {
                    if (station == start)
                    {
                        ranges[i] = start + 1;
                        return;
                    }
                    else if (station == end)
                    {
                        ranges[i + 1] = end - 1;
                        return;
                    }
                    else
                    {
                        ranges[i + 1] = station - 1;

                        // Adding at the end or inserting at i + 2 both put the new pair right
                        // after the shortened one, so the list stays sorted.
                        if (i + 2 == ranges.Count)
                        {
                            ranges.Add(station + 1);
                            ranges.Add(end);
                        } else
                        {
                            ranges.Insert(i + 2, station + 1);
                            ranges.Insert(i + 3, end);
                        }
                        return;
                    }
                       
                }
            }
        }

        internal void LoadStations()
        {
            System.Windows.Forms.MessageBox.Show("THIS ACTION SHOULD BE REMOVED");
        }

        internal void LoadConditions()
        {
            // With no history entry selected nothing changes, not even the reset.
            if (form.ListBoxSelectionHistory.SelectedIndex < 0)
            {
                return;
            }
            // Clears every flag and value first, so only the conditions saved in the chosen entry
            // end up set; when the form's LoadConditions option is off, everything is left
            // cleared.
            ResetConditionValues();
            if (form.LoadConditions)
            {
                int index = form.ListBoxSelectionHistory.SelectedIndex;
                // Undoes the reversal made in PopulateData: with three entries, list position 0 is
                // history index 2.
                index = form.ListBoxSelectionHistory.Items.Count - 1 - index;
                foreach (StringBoolPair sbp in selectionHistory[index].Conditions)
                {
                    // Any side other than LEFT maps to slot 1. Each saved name must exist in the
                    // table built by PopulateData with a row for that side, otherwise the lookup
                    // or the cell access throws.
                    int pos = (Profiler.Enums.DisplaySide)sbp.Tag == Enums.DisplaySide.LEFT ? 0 : 1;
                    DataGridViewRow row = conditions[sbp.TextValue][pos];
                    row.Cells[0].Value = true;
                    row.Cells[3].Value = sbp.BoolValue;
                }
            }
        }

        internal void ResetConditionValues()
        {
            foreach (DataGridViewRow[] array in conditions.Values)
            {
                foreach (DataGridViewRow row in array)
                {
                    // Null slots, for sides a condition does not have, are skipped.
                    if (row == null) continue;
                    row.Cells[0].Value = false;
                    row.Cells[3].Value = false;
                }
            }
        }

        /// <summary>
        /// Follows the same flow as LoadConditions, applied to intersection points and gated by the
        /// form's LoadIntersection option.
        /// </summary>
        internal void LoadIntersectionPoints()
        {
            if (form.ListBoxSelectionHistory.SelectedIndex < 0)
            {
                return;
            }
            ResetIntersectionPointsValues();
            if (form.LoadIntersection)
            {
                int index = form.ListBoxSelectionHistory.SelectedIndex;
                index = form.ListBoxSelectionHistory.Items.Count - 1 - index;
                foreach (StringBoolPair sbp in selectionHistory[index].IntersectionPoints)
                {
                    int pos = (Profiler.Enums.DisplaySide)sbp.Tag == Enums.DisplaySide.LEFT ? 0 : 1;
                    DataGridViewRow row = intersectionPoints[sbp.TextValue][pos];
                    row.Cells[0].Value = true;
                    row.Cells[3].Value = sbp.BoolValue;
                }
            }
        }

        internal void ResetIntersectionPointsValues()
        {
            foreach (DataGridViewRow[] array in intersectionPoints.Values)
            {
                foreach (DataGridViewRow row in array)
                {
                    if (row == null) continue;
                    row.Cells[0].Value = false;
                    row.Cells[3].Value = false;
                }
            }
        }

        internal void HistorySelectionChanged()
        {
            // Refreshes both grids for the newly chosen history entry; each loader returns early
            // on its own when nothing is selected.
            LoadConditions();
            LoadIntersectionPoints();
        }

        /// <summary>
        /// Reusing an existing selection needs only a combo box choice. A new selection needs a
        /// name that Selection.GetSelection does not already find and that is not null, empty or
        /// whitespace.
        /// </summary>
        internal bool CheckData(string name)
        {
            // name
            if (form.UseExistingSelection)
            {
                if (form.ComboBoxSelectionHistory.SelectedIndex < 0)
                {
                    return false;
                }
            }
            else
            {
                if (Selection.GetSelection(name) != null)
                {
                    return false;
                }
                if (String.IsNullOrWhiteSpace(name))
                {
                    return false;
                }
            }

            return true;
        }

        internal SingleSelection CreateData(string name)
        {
            if (form.UseExistingSelection)
            {
                // When reusing, the stored selection is looked up by the combo box text, and name
                // and all grids are ignored.
                return Selection.GetSelection(form.ComboBoxSelectionHistory.SelectedItem as String);
            }

            // conditions
            List<StringBoolPair> lconditions = new List<StringBoolPair>();
            foreach (DataGridViewRow[] array in conditions.Values)
            {
                for (int i = 0; i < 2; ++i)
                {
                    // The slot gives the side, with 0 as LEFT and 1 as RIGHT. Only rows whose cell
                    // 0 is true are kept, taking the name from cell 1 and the value from cell 3.
                    if (array[i] != null && (bool)array[i].Cells[0].Value)
                    {
                        DataGridViewRow row = array[i];
                        StringBoolPair sbp = new StringBoolPair((string)row.Cells[1].Value, (bool)row.Cells[3].Value, i == 0 ? Profiler.Enums.DisplaySide.LEFT : Profiler.Enums.DisplaySide.RIGHT);
                        lconditions.Add(sbp);
                    }
                }
            }

            // intersection points
            List<StringBoolPair> lIntersectionPoints = new List<StringBoolPair>();
            foreach (DataGridViewRow[] array in intersectionPoints.Values)
            {
                for (int i = 0; i < 2; ++i)
                {
                    if (array[i] != null && (bool)array[i].Cells[0].Value)
                    {
                        DataGridViewRow row = array[i];
                        StringBoolPair sbp = new StringBoolPair((string)row.Cells[1].Value, (bool)row.Cells[3].Value, i == 0 ? Profiler.Enums.DisplaySide.LEFT : Profiler.Enums.DisplaySide.RIGHT);
                        lIntersectionPoints.Add(sbp);
                    }
                }
            }

            // station ranges
            List<ID> lstations = null;
            // lstations stays null when the ranges grid has no rows, and that null is passed on to
            // SingleSelection.
            if (form.DataGridViewStationRanges.Rows.Count != 0)
            {
                lstations = new List<ID>();
                for (int i = 0; i < ranges.Count; i += 2)
                {
                    int start = (int)ranges[i];
                    int end = (int)ranges[i + 1];
                    // Each pair expands inclusively, so [2,4] adds the IDs of stations 2, 3 and 4.
                    for (int s = start; s <= end; ++s)
                    {
                        // again it should be made clear that we REALLY need station index because we are specifying idnex of value in OLD data structure
                        lstations.Add((ID)_stations[s].Tag);
                    }
                }
            }

            return new SingleSelection(name, lstations, lconditions, lIntersectionPoints);
        }

        internal void DeleteSelectionFromHistory()
        {
            int index = form.ListBoxSelectionHistory.SelectedIndex;
            if (index == -1)
                return;

            // Removes the entry from the stored history by its text, then removes the same
            // position from both controls, which share one order.
            Selection.RemoveSelection(form.ListBoxSelectionHistory.SelectedItem as String);
            form.ListBoxSelectionHistory.Items.RemoveAt(index);
            form.ComboBoxSelectionHistory.Items.RemoveAt(index);
        }
    }
}
