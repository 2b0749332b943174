/*
 * Drives the polyline window, where the user builds an ordered chain of point, line and arc
 * objects taken from the selected station. PopulateDataGrids must run first: it caches the
 * station's object IDs in three lists and fills the three source grids from them. Add, insert,
 * remove and move actions keep the polyline grid, the polylineObjects membership dictionary and
 * the polylineObjectsAddedOrder list in step. After each change the shared Select.SelectedObjects
 * is rebuilt and the drawing redrawn. AddPolyline and EditPolyline open the modal form between
 * Drawer start and finish calls, and Validate and CreateData turn the result into PolylineData.
 */
using Format066Holder;
using Profiler.Construction;
using Profiler.Drawing;
using Profiler.Enums;
using Profiler.Forms;
using Profiler.Settings;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Profiler.Controllers
{
    /// <summary>
    /// Holds the state of one polyline editing session; its lists stay null until PopulateDataGrids
    /// creates them, and most other members dereference them.
    /// </summary>
    public class ControllerPolylineWindow
    {
        /// <summary>
        /// When true, Validate also requires the name to be allowed in the selected stations;
        /// AddPolyline sets it, and EditPolyline clears it so the polyline keeps its own name.
        /// </summary>
        private bool CheckName;
        private int oldLevelline;

        /// <summary>
        /// Cached IDs in the same order as the rows of the matching source grid, so a grid row
        /// index can be used directly as an index into the list, as DataGridViewCellPainting does.
        /// </summary>
        private List<ID> points;
        private List<ID> lines;
        private List<ID> arcs;

        /// <summary>
        /// Membership set of the objects currently in the polyline; only its keys and Count are
        /// read in this class, and Dictionary.Add throws if the same ID is added twice.
        /// </summary>
        private Dictionary<ID, int> polylineObjects;

        /// <summary>
        /// List of polyline objects in the same order as they were added
        /// (equal to the order in the gui data grid view)
        /// </summary>
        private List<ID> polylineObjectsAddedOrder;

        #region Form

        /// <summary>
        /// Always resolves to the shared PolylineForm singleton, so every call reaches the same
        /// window.
        /// </summary>
        private PolylineForm form
        {
            get
            {
                return PolylineForm.Instance;
            }
        }
        #endregion

        #region Init

        /// <summary>
        /// Gives both picture boxes fresh bitmaps at their current size and hands them to the
        /// Drawer before the first full redraw; drawing needs these images to exist.
        /// </summary>
        internal void FormLoaded(PolylineForm polylineForm)
        {
            PictureBox middle = form.PictureBoxMiddle;
            PictureBox top= form.PictureBoxTop;
            top.Image = new Bitmap(top.Width, top.Height);
            middle.Image = new Bitmap(middle.Width, middle.Height);
            Drawer.Instance.ImageResized(top.Width, top.Height, 0, 0, (Bitmap)top.Image, (Bitmap)middle.Image, null, null, 0, 0);
            RedrawAll();
        }

        #endregion

        #region Usage

        /// <summary>
        /// Sets name checking on, then brackets the modal PolylineForm.AddPolyline call with the
        /// Drawer's start and finish notifications; the result is whatever data the form returns.
        /// </summary>
        public virtual PolylineData AddPolyline()
        {
            CheckName = true;
            Drawer.Instance.PolylineDrawingStarted();
            PolylineData data = PolylineForm.AddPolyline(this);
            Drawer.Instance.PolylineDrawingFinished();
            return data;
        }

        /// <summary>
        /// Looks up the existing polyline by name on the selected station and passes it to the
        /// form; name checking is off so the unchanged name of the edited polyline still validates.
        /// </summary>
        public virtual PolylineData EditPolyline(string name)
        {
            CheckName = false;
            Drawer.Instance.PolylineDrawingStarted();
            IPolylineData editedData = Select.Selection.SelectedStation.GetPolylineForEdit(name);
            oldLevelline = editedData.Level;
            PolylineData editedDataClone = PolylineForm.EditPolyline(editedData, this);
            Drawer.Instance.PolylineDrawingFinished();
            return editedDataClone;
        }

        /// <summary>
        /// Reads the level line paired with a default name in the settings; the indexer throws
        /// KeyNotFoundException if the name is not one of the configured keys.
        /// </summary>
        internal int GetLevellineForDefaultName(string name)
        {
            return AppSettings.PolylineNamesAndLevellinePairs[name];
        }

        #endregion

        #region GetData

        internal string[] GetDefaultNames()
        {
            return AppSettings.PolylineNamesAndLevellinePairs.Keys.ToArray();
        }

        /// <summary>
        /// Returns the first configured default name, in the order the settings collection lists
        /// its keys, that the selected station has no polyline for; returns null once every default
        /// name is taken.
        /// </summary>
        internal string GetFirstAvailableDefaultName()
        {
            foreach (string name in AppSettings.PolylineNamesAndLevellinePairs.Keys)
            {
                if (Select.Selection.SelectedStation.GetPolylineForEdit(name) == null)
                {
                    return name;
                }
            }
            return null;
        }

        #endregion

        #region Validation

        /// <summary>
        /// Runs every check instead of stopping at the first failure, so the result is false if any
        /// one fails. The name must not be empty, and when CheckName is set it must be allowed. The
        /// level line must parse as an int ("12" passes, "12a" or "" fails). The polyline must hold
        /// at least two objects. polylineObjects must already exist, so PopulateDataGrids has to
        /// run first.
        /// </summary>
        internal bool Validate(string name, string levelline)
        {
            bool valid = true;

            if (name == "")
            {
                valid = false;
            }
            else if (CheckName && !Provider.Instance.IsNameAllowedInSelectedStations(name, DisplaySide.MIDDLE))
            {
                valid = false;
            }

            int integerTest = 0;
            //test if it is integer
            if (!int.TryParse(levelline, out integerTest))
            {
                valid = false;
            }

            // A polyline of zero or one object fails; two objects is the smallest valid chain.
            if (polylineObjects.Count <= 1)
            {
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Expects input that has passed Validate, since int.Parse throws on a non-integer level
        /// line.
        /// </summary>
        internal PolylineData CreateData(string name, string levelline)
        {
            PolylineData data = new PolylineData();
            data.Name = name;
            data.LevellineNumber = int.Parse(levelline);
            // Copies the ordered IDs into a new list so that later moves or removals in the window
            // do not change the returned data.
            List<ID> objectlist = new List<ID>();
            foreach (ID id in polylineObjectsAddedOrder)
            {
                objectlist.Add(id);
            }
            data.ListOfObjects = objectlist;
            return data;
        }

        #endregion

        #region Populating

        /// <summary>
        /// Fills the three DataGridViews which show the point, line and arc objects.
        /// </summary>
        internal void PopulateDataGrids()
        {
            // The null check makes the cache one-time: later calls rebuild the grid rows from the
            // same cached lists and do not query the station again.
            if (points == null)
            {
                // first time it is called(because the lists are null) the DataGridViews are populated
                points = new List<ID>();
                lines = new List<ID>();
                arcs = new List<ID>();
                polylineObjects = new Dictionary<ID, int>();
                polylineObjectsAddedOrder = new List<ID>();

                foreach (IPointData data in Select.Selection.SelectedStation.GetAllPoints())
                {
                    points.Add(data.MyId);
                }
                foreach (ILineData data in Select.Selection.SelectedStation.GetAllLines())
                {
                    lines.Add(data.MyId);
                }
                foreach (IArcData data in Select.Selection.SelectedStation.GetAllArcs())
                {
                    arcs.Add(data.MyId);
                }
            }

            // Clearing the rows first lets repeated calls refill the grids without duplicating
            // rows.
            form.DataGridViewPoints.Rows.Clear();
            form.DataGridViewLines.Rows.Clear();
            form.DataGridViewArcs.Rows.Clear();

            foreach (ID id in points)
            {
                DataGridViewRow row = new DataGridViewRow();
                // Each row carries its ID in Tag; AddObject and InsertObject read the ID back from
                // the current row.
                row.Tag = id;
                row.CreateCells(form.DataGridViewPoints, new String[] { id.ObjectName, ControllerMainForm.SideToString(id.ObjectSide) });
                form.DataGridViewPoints.Rows.Add(row);
            }

            foreach (ID id in lines)
            {
                DataGridViewRow row = new DataGridViewRow();
                row.Tag = id;
                row.CreateCells(form.DataGridViewLines, new String[] { id.ObjectName, ControllerMainForm.SideToString(id.ObjectSide) });
                form.DataGridViewLines.Rows.Add(row);
            }

            foreach (ID id in arcs)
            {
                DataGridViewRow row = new DataGridViewRow();
                row.Tag = id;
                row.CreateCells(form.DataGridViewArcs, new String[] { id.ObjectName, ControllerMainForm.SideToString(id.ObjectSide) });
                form.DataGridViewArcs.Rows.Add(row);
            }
        }

        /// <summary>
        /// Loads an existing polyline's objects into the polyline grid in the given order; needs
        /// the cached lists from PopulateDataGrids.
        /// </summary>
        internal void PopulatePolylineObjectsForEdit(List<ID> ids)
        {
            DataGridView view = form.DataGridViewPolylineObjects;
            view.Rows.Clear();

            // Only the order list is recreated; polylineObjects keeps its current entries.
            polylineObjectsAddedOrder = new List<ID>();

            foreach (ID id in ids)
            {
                string[] obj = new string[3];
                obj[0] = id.ObjectName;
                bool found = false;
                int i = 0;
                // Searches points, then lines, then arcs, and the first match sets the type
                // column, so an ID found in points is shown as POINT even if arcs also hold it.
                for (i = 0; i < points.Count; i++)
                {
                    if (points[i].Equals(id))
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    obj[1] = ToObjectTypeName(ObjectType.POINT);
                }
                else
                {
                    for (i = 0; i < lines.Count; i++)
                    {
                        if (lines[i].Equals(id))
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        obj[1] = ToObjectTypeName(ObjectType.LINE);
                    }
                    else
                    {
                        for (i = 0; i < arcs.Count; i++)
                        {
                            if (arcs[i].Equals(id))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (found)
                        {
                            obj[1] = ToObjectTypeName(ObjectType.ARC);
                        }
                        else
                        {
                            // An ID that is in none of the three cached lists aborts the whole
                            // load with an exception.
                            throw new Exception();
                        }
                    }
                }
                obj[2] = ControllerMainForm.SideToString(id.ObjectSide);
                DataGridViewRow row = new DataGridViewRow();
                row.Tag = id;
                row.CreateCells(view, obj);
                view.Rows.Add(row);

                // i is the index where the ID was found in its list; Add throws if ids contains
                // the same ID twice.
                polylineObjects.Add(id, i);
                polylineObjectsAddedOrder.Add(id);
            }

            // The shared selection is rebuilt from the new order before the full redraw so the
            // loaded polyline is highlighted.
            SetSelectedObjects();
            RedrawAll();
        }

        #endregion

        #region Helper

        /// <summary>
        /// Asks the selected station by name and side instead of the cached lists, checking points,
        /// then lines, then arcs; returns an empty string when none match.
        /// </summary>
        internal string GetObjectTypeName(ID id)
        {
            if (Select.Selection.SelectedStation.GetPointForEdit(id.ObjectName, id.ObjectSide) != null)
            {
                return ToObjectTypeName(ObjectType.POINT);
            }
            else if (Select.Selection.SelectedStation.GetLineForEdit(id.ObjectName, id.ObjectSide) != null)
            {
                return ToObjectTypeName(ObjectType.LINE);
            }
            else if (Select.Selection.SelectedStation.GetArcForEdit(id.ObjectName, id.ObjectSide) != null)
            {
                return ToObjectTypeName(ObjectType.ARC);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Maps the three supported object types to their display names; any other value throws
        /// NotSupportedException.
        /// </summary>
        private string ToObjectTypeName(ObjectType type)
        {
            switch (type)
            {
                case ObjectType.POINT:
                    return "POINT";
                case ObjectType.LINE:
                    return "LINE";
                case ObjectType.ARC:
                    return "ARC";
                default:
                    throw new NotSupportedException();
            }
        }

        #endregion

        #region User Actions

        /// <summary>
        /// Appends the object under the source grid's current row to the end of the polyline. It
        /// does nothing if there is no current cell, if the grid is not one of the three source
        /// grids, or if the object is already in the polyline.
        /// </summary>
        internal void AddObject(DataGridView view)
        {
            if (view.CurrentCell == null)
            {
                return;
            }

            DataGridViewCell cell = view.CurrentCell;

            string objectType = "";

            // The ID comes from the row's Tag, set when the source grids were filled.
            ID id = ((ID)view.CurrentRow.Tag);

            if (view == form.DataGridViewPoints)
            {
                objectType = "POINT";
            }
            else if (view == form.DataGridViewLines)
            {
                objectType = "LINE";
            }
            else if (view == form.DataGridViewArcs)
            {
                objectType = "ARC";
            }
            else
            {
                return;
            }

            // if the object is an arc it might have been added from the points dataview (depends whether both
            // outputs of the arc are added)
            if (arcs.Contains(id))
            {
                objectType = "ARC";
            }

            if (!polylineObjects.ContainsKey(id))
            {
                // Stores the source grid row index as the value; only the key matters for the
                // membership checks.
                polylineObjects.Add(id, cell.RowIndex);
                polylineObjectsAddedOrder.Add(id);

                DataGridViewRow row = new DataGridViewRow();
                row.Tag = id;
                row.CreateCells(form.DataGridViewPolylineObjects, new String[] { id.ObjectName, objectType, ControllerMainForm.SideToString(id.ObjectSide) });
                form.DataGridViewPolylineObjects.Rows.Add(row);

                // Moves the polyline grid's current cell to the new last row, so a following
                // InsertObject inserts before the object just added.
                int index = form.DataGridViewPolylineObjects.Rows.Count;
                form.DataGridViewPolylineObjects.CurrentCell = form.DataGridViewPolylineObjects.Rows[index - 1].Cells[0];

                // Necessary because the point data grid may have shown the arc point.
                form.DataGridViewPoints.Invalidate();
                form.DataGridViewLines.Invalidate();
                form.DataGridViewArcs.Invalidate();

                // The shared selection must be rebuilt before RedrawSelection, since the top layer
                // draws from it.
                SetSelectedObjects();
                RedrawSelection();
            }
        }

        /// <summary>
        /// Like AddObject, but places the new object before the polyline grid's current row instead
        /// of at the end. With rows A, B, C and the current row on B (index 1), the result is A,
        /// new, B, C in both the grid and polylineObjectsAddedOrder. With no current cell it
        /// appends.
        /// </summary>
        internal void InsertObject(DataGridView view)
        {
            if (view.CurrentCell == null)
            {
                return;
            }

            DataGridViewCell cell = view.CurrentCell;

            string objectType = "";

            ID id = ((ID)view.CurrentRow.Tag);

            if (view == form.DataGridViewPoints)
            {
                objectType = "POINT";
            }
            else if (view == form.DataGridViewLines)
            {
                objectType = "LINE";
            }
            else if (view == form.DataGridViewArcs)
            {
                objectType = "ARC";
            }
            else
            {
                return;
            }

            // if the object is an arc it might have been added from the points dataview (depends whether both
            // outputs of the arc are added)
            if (arcs.Contains(id))
            {
                objectType = "ARC";
            }

            if (!polylineObjects.ContainsKey(id))
            {
                int dataViewIndex = -1;
                if (form.DataGridViewPolylineObjects.CurrentCell != null)
                {
                    dataViewIndex = form.DataGridViewPolylineObjects.CurrentCell.RowIndex;
                }
                int dataViewCount = form.DataGridViewPolylineObjects.Rows.Count;

                polylineObjects.Add(id, cell.RowIndex);
                if (dataViewIndex == -1)
                {
                    polylineObjectsAddedOrder.Add(id);
                }
                else
                {
                    // The order list and the grid receive the same index, which keeps them aligned
                    // as CreateData and the move methods expect.
                    polylineObjectsAddedOrder.Insert(dataViewIndex, id);
                }

                DataGridViewRow row = new DataGridViewRow();
                row.Tag = id;
                row.CreateCells(form.DataGridViewPolylineObjects, new String[] { id.ObjectName, objectType, ControllerMainForm.SideToString(id.ObjectSide) });
                if (dataViewIndex == -1)
                {
                    form.DataGridViewPolylineObjects.Rows.Add(row);
                    int index = form.DataGridViewPolylineObjects.Rows.Count;
                    form.DataGridViewPolylineObjects.CurrentCell = form.DataGridViewPolylineObjects.Rows[index - 1].Cells[0];
                }
                else
                {
                    form.DataGridViewPolylineObjects.Rows.Insert(dataViewIndex, row);
                    // The inserted row becomes the current one, so repeated inserts place each new
                    // object before the one inserted last.
                    form.DataGridViewPolylineObjects.CurrentCell = form.DataGridViewPolylineObjects.Rows[dataViewIndex].Cells[0];
                }
                // Necessary because the point data grid may have shown the arc point.
                form.DataGridViewPoints.Invalidate();
                form.DataGridViewLines.Invalidate();
                form.DataGridViewArcs.Invalidate();

                SetSelectedObjects();
                RedrawSelection();
            }
        }

        /// <summary>
        /// Removes the polyline grid's current row from the membership set, the order list and the
        /// grid, then finds which source grid showed the object so it can be repainted.
        /// </summary>
        internal void RemoveObject(DataGridView viewPL)
        {
            if (viewPL.CurrentCell == null)
            {
                return;
            }
            DataGridViewCell cell = viewPL.CurrentCell;

            ID id = ((ID)viewPL.CurrentRow.Tag);

            polylineObjects.Remove(id);
            polylineObjectsAddedOrder.Remove(id);
            viewPL.Rows.Remove(viewPL.CurrentRow);

            DataGridView viewOfRemovedItem = null;

            // Lines are searched only when points had no match, but arcs are always searched and
            // win if they match, so an arc ID takes the arcs grid even when it is also in points.
            for (int i = 0; i < points.Count; i++)
            {
                if (points[i].Equals(id))
                {
                    viewOfRemovedItem = form.DataGridViewPoints;
                    break;
                }
            }
            if (viewOfRemovedItem == null)
            {
                for (int i = 0; i < lines.Count; i++)
                {
                    if (lines[i].Equals(id))
                    {
                        viewOfRemovedItem = form.DataGridViewLines;
                        break;
                    }
                }
            }
            for (int i = 0; i < arcs.Count; i++)
            {
                if (arcs[i].Equals(id))
                {
                    viewOfRemovedItem = form.DataGridViewArcs;
                    break;
                }
            }

            // The selection is rebuilt and redrawn only when the removed ID is found in one of the
            // cached lists.
            if (viewOfRemovedItem != null)
            {
                // Clearing the current cell lets the source row be repainted without selection
                // highlighting, so its normal colors show again.
                viewOfRemovedItem.CurrentCell = null;
                viewOfRemovedItem.Invalidate();

                // Necessary because the point data grid may have shown the arc point.
                if (viewOfRemovedItem == form.DataGridViewArcs)
                {
                    form.DataGridViewPoints.Invalidate();
                }

                form.DataGridViewLines.Invalidate();
                form.DataGridViewArcs.Invalidate();

                SetSelectedObjects();
                RedrawSelection();
            }

        }

        /// <summary>
        /// Colors source grid rows whose object is already in the polyline, so used objects stand
        /// out. It relies on each grid's row index matching its cached list's index.
        /// </summary>
        internal void DataGridViewCellPainting(DataGridView sender, DataGridViewCellPaintingEventArgs e)
        {
            bool colored = false;
            // Row index -1 is the column header row, which is never colored.
            if (e.RowIndex == -1)
            {
                return;
            }
            if (sender == form.DataGridViewPoints)
            {
                // The count check keeps an out-of-range row index from throwing when a grid has
                // more rows than the cached list.
                if (points.Count > e.RowIndex && polylineObjects.ContainsKey(points[e.RowIndex]))
                {
                    colored = true;
                }
            }
            else if (sender == form.DataGridViewLines)
            {
                if (lines.Count > e.RowIndex && polylineObjects.ContainsKey(lines[e.RowIndex]))
                {
                    colored = true;
                }
            }
            if (sender == form.DataGridViewArcs)
            {
                if (arcs.Count > e.RowIndex && polylineObjects.ContainsKey(arcs[e.RowIndex]))
                {
                    colored = true;
                }
            }
            // Used rows get gray text on an opaque red background.
            if (colored)
            {
                e.CellStyle.ForeColor = System.Drawing.SystemColors.GrayText;
                Color c = Color.FromArgb(255, 240, 40, 40);
                e.CellStyle.BackColor = c;
            }
        }

        #endregion

        #region Redraw

        /// <summary>
        /// Replaces the global selection with the positions of every polyline object, in polyline
        /// order.
        /// </summary>
        private void SetSelectedObjects()
        {
            Select.SelectedObjects.ClearObjects();
            foreach (ID id in polylineObjectsAddedOrder)
            {
                List<Point2D> positions = Select.Selection.SelectedStation.GetPositionsOfPLAPObject(id);

                List<Point2D> positionsAdj = new List<Point2D>(positions.Count);
                // Left-side objects are mirrored by negating X, and their points are reversed by
                // inserting each at the front. For example, left positions (2,5),(3,6) become
                // (-3,6),(-2,5). Objects on any other side keep X and order.
                int xC = id.ObjectSide == DisplaySide.LEFT ? -1 : 1;
                if (xC == -1)
                {
                    foreach (Point2D point in positions)
                    {
                        positionsAdj.Insert(0, new Point2D(point.X * xC, point.Y));
                    }
                }
                else
                {
                    foreach (Point2D point in positions)
                    {
                        positionsAdj.Add(new Point2D(point.X * xC, point.Y));
                    }
                }

                Select.SelectedObjects.AddObjects(positionsAdj);
            }
        }

        /// <summary>
        /// Redraws only the Drawer's top layer, which is cheaper than RedrawAll and enough when
        /// only the selection changed.
        /// </summary>
        private void RedrawSelection()
        {
            Drawer.Instance.RedrawTopLayer();
            form.PictureBoxTop.Refresh();
            form.PictureBoxMiddle.Refresh();
        }

        /// <summary>
        /// Full Drawer redraw followed by refreshing both picture boxes; used on form load and
        /// after loading a polyline for edit.
        /// </summary>
        private void RedrawAll()
        {
            Drawer.Instance.RedrawAll();
            form.PictureBoxTop.Refresh();
            form.PictureBoxMiddle.Refresh();
        }

        /// <summary>
        /// Swaps the current polyline row with the one above it. Nothing happens for the first row
        /// or when no row is current. With A, B, C and C current (index 2), the result is A, C, B,
        /// and C stays current.
        /// </summary>
        internal void MovePolylineObjectUp()
        {
            if (form.DataGridViewPolylineObjects.CurrentRow == null)
            {
                return;
            }
            int index = form.DataGridViewPolylineObjects.CurrentRow.Index;

            int count = form.DataGridViewPolylineObjects.Rows.Count;

            if (index == 0)
            {
                return;
            }

            DataGridViewCellCollection cellCollection = form.DataGridViewPolylineObjects.CurrentRow.Cells;
            string[] oldRowValues = new string[cellCollection.Count];
            // Cell values are copied as strings before the row is removed, so a new row can be
            // built from them.
            for (int i = 0; i < cellCollection.Count; i++)
            {
                oldRowValues[i] = (String)cellCollection[i].Value;
            }
            ID id = (ID)form.DataGridViewPolylineObjects.CurrentRow.Tag;

            // Change the order of the ids in polylineObjectsAddedOrder too
            // (Must happen before polylineObjectsAddedOrder.Insert)
            polylineObjectsAddedOrder.Remove(id);
            polylineObjectsAddedOrder.Insert(index - 1, id);

            // Rows cannot be placed so the Row must be deleted and inserted at another position.
            form.DataGridViewPolylineObjects.Rows.RemoveAt(index);
            DataGridViewRow row = new DataGridViewRow();
            row.Tag = id;
            row.CreateCells(form.DataGridViewPolylineObjects, oldRowValues);
            form.DataGridViewPolylineObjects.Rows.Insert(index - 1, row);
            // Keeping the moved row current lets the user press up again to keep moving the same
            // object.
            form.DataGridViewPolylineObjects.CurrentCell = form.DataGridViewPolylineObjects.Rows[index - 1].Cells[0];

            SetSelectedObjects();
            RedrawSelection();
        }

        /// <summary>
        /// Swaps the current polyline row with the one below it. Nothing happens for the last row
        /// or when no row is current.
        /// </summary>
        internal void MovePolylineObjectDown()
        {
            if (form.DataGridViewPolylineObjects.CurrentRow == null)
            {
                return;
            }
            int index = form.DataGridViewPolylineObjects.CurrentRow.Index;

            int count = form.DataGridViewPolylineObjects.Rows.Count;

            if (index + 1 == count)
            {
                return;
            }

            DataGridViewCellCollection cellCollection = form.DataGridViewPolylineObjects.CurrentRow.Cells;
            string[] oldRowValues = new string[cellCollection.Count];
            for (int i = 0; i < cellCollection.Count; i++)
            {
                oldRowValues[i] = (String)cellCollection[i].Value;
            }
            ID id = (ID)form.DataGridViewPolylineObjects.CurrentRow.Tag;

            // Change the order of the ids in polylineObjectsAddedOrder too
            // (Must happen before polylineObjectsAddedOrder.Insert)
            polylineObjectsAddedOrder.Remove(id);
            // After Remove the list is one shorter, so Insert(index + 1) lands after the former
            // next item. For example, with A, B, C and B at index 1, removing gives A, C, and
            // inserting at 2 gives A, C, B.
            polylineObjectsAddedOrder.Insert(index + 1, id);

            // Rows cannot be placed so the Row must be deleted and inserted at another position.
            form.DataGridViewPolylineObjects.Rows.RemoveAt(index);
            DataGridViewRow row = new DataGridViewRow();
            row.Tag = id;
            row.CreateCells(form.DataGridViewPolylineObjects, oldRowValues);
            // The grid repeats the list's remove-then-insert at the same index, so both stay in
            // the same order.
            form.DataGridViewPolylineObjects.Rows.Insert(index + 1, row);
            form.DataGridViewPolylineObjects.CurrentCell = form.DataGridViewPolylineObjects.Rows[index + 1].Cells[0];

            SetSelectedObjects();
            RedrawSelection();
        }

        #endregion
    }
}
