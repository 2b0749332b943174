/*
 * Runs a modal dialog where the user reorders columns and picks which ones are shown. It works in
 * two modes: a flat list of names with a set of fixed names, or the current group of a
 * ColumnGroupCollection, whose Column objects carry the order and Displayed flags. Each OpenForm
 * creates a fresh view, wires its buttons, grid events and a drag helper, and fills the grid with
 * rows of index, name and displayed checkbox before calling ShowDialog. On OK, prepareReturnData
 * collects the checked names in grid order, and closing is refused while no column is displayed.
 * In group mode, checkbox changes are copied into the Column objects, and the grid order is
 * written back to the current group when switching groups, creating one or confirming.
 */
namespace Inventory.View.DataGridViewColumnReorderingControl
{
    using Inventory.Model.ColumnsGroups;
    using Inventory.View.DataGridViewColumnReorderingControl.GroupName;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Per-dialog state lives in fields. Only group mode sets currentGroup, and
    /// currentCountOfDisplayedColumns and prepareReturnData test it for null to choose between grid
    /// data and group data.
    /// </summary>
    internal class DataGridViewColumnReorderingController : IDataGridViewColumnReordering
    {
        /// <summary>
        /// When true, the closing check for at least one displayed column is skipped and
        /// ClosingStarted clears the result. A click on OK resets it to false.
        /// </summary>
        private bool IsCanceled = false;
        private IDataGridViewColumnReorderingView view;
        /// <summary>
        /// Holds the flat-mode names whose rows are greyed, cannot be dragged or toggled, and have
        /// a read-only checkbox. Group mode uses Column.IsFixed instead.
        /// </summary>
        private HashSet<string> fixedColumns = new HashSet<string>();
        private DataGridViewDrag dragger;
        private List<string> allColumns;
        private ColumnGroup currentGroup;
        private ColumnGroupCollection groupCollection;

        /// <summary>
        /// Starts with an empty handler, so the event can be raised without a null check.
        /// </summary>
        public event Action FormClosed = () => { };

        public DataGridViewColumnReorderingController()
        {
        }

        /// <summary>
        /// Stays null until OK. prepareReturnData then sets it to the checked names in grid order,
        /// and ClosingStarted sets it back to null when IsCanceled is true.
        /// </summary>
        public IList<string> ResultColumnNameCollection { get; private set; }

        private void OnFormClosed()
        {
            this.FormClosed();
        }

        /// <summary>
        /// Group mode. The collection is kept and changed in place: column order, Displayed flags,
        /// and added or removed groups.
        /// </summary>
        public DialogResult OpenForm(ColumnGroupCollection columns, string headerText)
        {
            this.groupCollection = columns;

            return this.displayTheGroupsForm(headerText, this.fixedColumns);
        }

        /// <summary>
        /// Flat mode. The order of displayedColumns gives the initial order of the checked rows;
        /// names only in allColumns follow, unchecked. A null fixedColumns means nothing is fixed.
        /// </summary>
        public DialogResult OpenForm(IEnumerable<string> allColumns, IList<string> displayedColumns, string headerText, IEnumerable<string> fixedColumns = null)
        {
            return this.displayTheForm(allColumns, displayedColumns, headerText, fixedColumns);
        }

        private DialogResult displayTheForm(IEnumerable<string> allColumns, IList<string> displayedColumns, string headerText, IEnumerable<string> fixedColumns)
        {
            // The set is cleared and then replaced by a copy, so the caller's sequence is read
            // once and never kept.
            this.fixedColumns.Clear();
            if (fixedColumns != null) this.fixedColumns = new HashSet<string>(fixedColumns);

            this.allColumns = new List<string>(allColumns);
            this.view = new DataGridViewColumnReorderingView();
            var f = this.view as Form;

            // A stored width of 0 counts as no saved size, so the form keeps its own size.
            if (Properties.Settings.Default.ColumnReorderingLastSize.Width != 0)
                f.Size = Properties.Settings.Default.ColumnReorderingLastSize;

            this.view.ButtonOk_Click += () =>
                {
                    this.IsCanceled = false;

                    this.prepareReturnData();
                };

            // Every close is checked, and a close that would leave no displayed column is
            // cancelled with a message.
            f.FormClosing += (_, e) =>
                {
                    if (!this.IsCanceled && this.currentCountOfDisplayedColumns() < 1)
                    {
                        MessageBox.Show("At least 1 column must be displayed!");
                        e.Cancel = true;
                    }
                };

            // The saved size is applied before this handler is attached, so restoring it does not
            // trigger a save. Each later resize writes the settings.
            f.SizeChanged += (_, e) =>
                {
                    Properties.Settings.Default.ColumnReorderingLastSize = f.Size;
                    Properties.Settings.Default.Save();
                };

            this.view.ClosingStarted += () =>
            {
                if (this.IsCanceled)
                    this.ResultColumnNameCollection = null;
            };

            this.view.ButtonMoveUp_Click += () => this.MoveCurrentRowUp();
            this.view.ButtonMoveDown_Click += () => this.MoveCurrentRowDown();
            this.view.FormText = headerText;

            // Column 2 is the displayed checkbox, and a change there renumbers the rows.
            this.view.DataGridViewMain.CellValueChanged += (_, e) =>
                {
                    if (e.ColumnIndex == 2)
                        this.updateIndexes();
                };

            // Fires for the initial rows and for rows reinserted by moves or by the order reset,
            // so the index column stays consistent.
            this.view.DataGridViewMain.RowsAdded += (_, __) => this.updateIndexes();

            // A checkbox edit stays uncommitted until the cell loses focus. Committing at once
            // makes CellValueChanged fire on each click, so numbering updates immediately.
            this.view.DataGridViewMain.CurrentCellDirtyStateChanged += (_, e) =>
                {
                    if (this.view.DataGridViewMain.IsCurrentCellDirty)
                    {
                        this.view.DataGridViewMain.CommitEdit(DataGridViewDataErrorContexts.Commit);
                    }
                };

            // Row index -1 is the header row. Fixed rows are painted in the control colour, looked
            // up by the name in cell 1.
            this.view.DataGridViewMain.CellPainting += (_, e) =>
                {
                    if (e.RowIndex < 0)
                        return;

                    var column = this.view.DataGridViewMain[1, e.RowIndex].Value as string;
                    if (this.isColumnFixed(column))
                        e.CellStyle.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
                };

            // Finds the first non-fixed row, flips its checkbox value, and gives that value to it
            // and every later non-fixed row. For example, non-fixed rows checked, unchecked,
            // checked all become unchecked, because the first one was checked.
            this.view.ButtonToggle_Click += () =>
            {
                DataGridViewRow switchEverythingOn = null;

                foreach (DataGridViewRow r in this.view.DataGridViewMain.Rows)
                {
                    if (!this.isColumnFixed(r.Cells[1].Value as string))
                    {
                        switchEverythingOn = r;
                        break;
                    }
                }

                if (switchEverythingOn != null)
                {
                    var toggled = !(bool)switchEverythingOn.Cells[2].Value;
                    for (int i = switchEverythingOn.Index; i < this.view.DataGridViewMain.Rows.Count; i++)
                        if (!this.isColumnFixed(this.view.DataGridViewMain.Rows[i].Cells[1].Value as string))
                            this.view.DataGridViewMain.Rows[i].Cells[2].Value = toggled;
                }
            };

            this.view.ButtonResetOrder_Click += this.View_ButtonResetOrder_Click;

            // The handler looks up the row's name by index and answers false for fixed names.
            this.dragger = new DataGridViewDrag(this.view.DataGridViewMain);
            this.dragger.RowAllowedToDrag += (int index) =>
                {
                    var columnName = this.view.DataGridViewMain[1, index].Value as string;
                    var isFixed = this.isColumnFixed(columnName);
                    return !isFixed;
                };

            var dgv = this.view.DataGridViewMain;
            var allC = new HashSet<string>(allColumns);
            var displayedC = new HashSet<string>(displayedColumns);
            var nonDisplayedColumns = new HashSet<string>();

            // Collects every name in allColumns that is not in displayedColumns. These become the
            // unchecked rows.
            foreach (var nonDisplayed in allC.Where(a => !displayedC.Contains(a)).ToList())
                nonDisplayedColumns.Add(nonDisplayed);


            for (int i = 0; i < displayedC.Count; i++)
            {
                // Adds a row of index, name and checked. The RowsAdded handler renumbers it right
                // away.
                int rowIndex = dgv.Rows.Add(i, displayedColumns[i], true);
                if (this.isColumnFixed(displayedColumns[i]))
                {
                    // A fixed row cannot be unchecked, so it always stays displayed.
                    dgv.Rows[rowIndex].Cells[2].ReadOnly = true;
                }
            }

            foreach (var nonDisplayedColumn in nonDisplayedColumns)
            {
                // Hidden columns start with an empty index cell and an unchecked box.
                dgv.Rows.Add("", nonDisplayedColumn, false);
            }

            // Blocks until the dialog closes and returns its result to the caller.
            return f.ShowDialog();
        }

        private DialogResult displayTheGroupsForm(string headerText, IEnumerable<string> fixedColumns)
        {
            this.fixedColumns.Clear();
            if (fixedColumns != null) this.fixedColumns = new HashSet<string>(fixedColumns);

            // Uses the collection's current group, or falls back to the first group when none is
            // set.
            this.currentGroup = this.groupCollection.CurrentGroup;
            if (this.currentGroup == null)
                this.currentGroup = this.groupCollection.Groups.First();

            // Only reserves capacity; refreshCurrentGroupDisplay fills allColumns with the group's
            // names.
            this.allColumns = new List<string>(this.currentGroup.Columns.Count());
            this.view = new DataGridViewColumnReorderingView();
            var f = this.view as Form;

            if (Properties.Settings.Default.ColumnReorderingLastSize.Width != 0)
                f.Size = Properties.Settings.Default.ColumnReorderingLastSize;

            this.view.ButtonOk_Click += () =>
            {
                this.IsCanceled = false;

                this.prepareReturnData();
            };

            f.FormClosing += (_, e) =>
            {
                if (!this.IsCanceled && this.currentCountOfDisplayedColumns() < 1)
                {
                    MessageBox.Show("At least 1 column must be displayed!");
                    e.Cancel = true;
                }
            };

            f.SizeChanged += (_, e) =>
            {
                Properties.Settings.Default.ColumnReorderingLastSize = f.Size;
                Properties.Settings.Default.Save();
            };

            this.view.ClosingStarted += () =>
            {
                if (this.IsCanceled)
                    this.ResultColumnNameCollection = null;
            };

            this.view.ButtonMoveUp_Click += () => this.MoveCurrentRowUp();
            this.view.ButtonMoveDown_Click += () => this.MoveCurrentRowDown();
            this.view.FormText = headerText;

            // Unlike flat mode, this mode reacts to clicks on checkbox content. updateIndexes then
            // copies each checkbox into its Column and renumbers.
            this.view.DataGridViewMain.CellContentClick += (_, e) =>
                {
                    if (e.ColumnIndex == 2)
                        this.updateIndexes();
                };

            this.view.DataGridViewMain.RowsAdded += (_, __) => this.updateIndexes();

            this.view.DataGridViewMain.CurrentCellDirtyStateChanged += (_, e) =>
            {
                if (this.view.DataGridViewMain.IsCurrentCellDirty)
                {
                    this.view.DataGridViewMain.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            };

            this.view.DataGridViewMain.CellPainting += (_, e) =>
            {
                if (e.RowIndex < 0)
                    return;

                // Every row in this mode has its Column in Tag, set by refreshCurrentGroupDisplay.
                var column = (Column)this.view.DataGridViewMain.Rows[e.RowIndex].Tag;
                if (column.IsFixed)
                    e.CellStyle.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
            };

            // Same toggle rule as flat mode, but based on Column.IsFixed. Displayed is written to
            // each Column directly.
            this.view.ButtonToggle_Click += () =>
            {
                DataGridViewRow switchEverythingOn = null;

                foreach (DataGridViewRow r in this.view.DataGridViewMain.Rows)
                {
                    var column = (Column)r.Tag;

                    if (!column.IsFixed)
                    {
                        switchEverythingOn = r;
                        break;
                    }
                }

                if (switchEverythingOn != null)
                {
                    var toggled = !(bool)switchEverythingOn.Cells[2].Value;

                    for (int i = switchEverythingOn.Index; i < this.view.DataGridViewMain.Rows.Count; i++)
                    {
                        var row = this.view.DataGridViewMain.Rows[i];
                        var column = (Column)row.Tag;

                        if (!column.IsFixed)
                        {
                            column.Displayed = toggled;
                            this.view.DataGridViewMain.Rows[i].Cells[2].Value = toggled;
                        }
                    }
                }

                // CellValueChanged is not handled in this mode, so setting the cell values does
                // not renumber by itself, and this call does it once at the end.
                this.updateIndexes();
            };

            this.view.ButtonResetOrder_Click += this.View_ButtonResetOrder_Click;

            this.dragger = new DataGridViewDrag(this.view.DataGridViewMain);
            this.dragger.RowAllowedToDrag += (int index) =>
            {
                var column = (Column)this.view.DataGridViewMain.Rows[index].Tag;
                return !column.IsFixed;
            };


            view.CreateNewGroup += View_CreateNewGroup;
            view.DeleteGroup += View_DeleteGroup;

            // The combo is filled before its SelectedIndexChanged handler is attached, so adding
            // the names does not switch groups.
            view.Groups.Items.AddRange(this.groupCollection.GetGroupNames().ToArray());
            view.Groups.SelectedIndexChanged += Groups_SelectedIndexChanged;
            view.Groups.SelectedItem = groupCollection.CurrentGroup.Name;

            // Fills the grid with the current group's rows before the dialog is shown.
            refreshCurrentGroupDisplay();

            return f.ShowDialog();
        }

        private void View_DeleteGroup()
        {
            // A group collection must never end up empty. When deleting the last group, it is taken
            // out and a new "[default]" group is added first (the last group may bear that name),
            // so there is something to switch to.
            if (view.Groups.Items.Count == 1)
            {
                var newName = "[default]";
                groupCollection.RemoveGroup(currentGroup);
                groupCollection.AddGroup(newName);
                view.Groups.Items.Add(newName);
            }

            // Removes the current group and its combo item, then selects index 0.
            groupCollection.RemoveGroup(currentGroup);
            view.Groups.Items.Remove(currentGroup.Name);
            // Setting the index raises Groups_SelectedIndexChanged, which makes the group at index
            // 0 current before the grid is redrawn.
            view.Groups.SelectedIndex = 0;
            refreshCurrentGroupDisplay();
        }

        private void View_CreateNewGroup()
        {
            // The name dialog is given the existing group names.
            var groupNameWindow = new Group_name(groupCollection.GetGroupNames());
            if (groupNameWindow.ShowDialog() == DialogResult.OK)
            {
                // Saves the grid order into the group being left before the new group exists.
                updateCurrentGroupOrder();

                var newName = groupNameWindow.NameForGroup;
                groupCollection.AddGroup(newName);
                view.Groups.Items.Add(newName);
                // Selecting the new name raises Groups_SelectedIndexChanged, which makes the new
                // group current and shows its rows.
                view.Groups.SelectedItem = newName;
            }
        }

        private void Groups_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is already the newly chosen name here. The grid still shows the
            // previous group, whose order is saved into currentGroup before currentGroup is
            // switched. Removing the selected item leaves no selection for a moment (Mono raises
            // the event then); the group switches on the next selection.
            if (view.Groups.SelectedIndex == -1)
                return;
            var oldGroupName = (string)view.Groups.SelectedItem;
            updateCurrentGroupOrder();

            // Both the field and the collection's current marker are updated, and
            // displayTheGroupsForm starts from that marker the next time it opens.
            currentGroup = groupCollection.GetGroup(oldGroupName);
            groupCollection.SetCurrentGroup(oldGroupName);

            refreshCurrentGroupDisplay();
        }

        private void updateCurrentGroupOrder()
        {
            // Names are read from the Column in each row's Tag rather than from cell text, and
            // kept in grid order.
            var newOrder = from DataGridViewRow x in view.DataGridViewMain.Rows
                           select ((Column)x.Tag).Name;
            currentGroup.ReorderColumns(newOrder);
        }

        private void refreshCurrentGroupDisplay()
        {
            allColumns = currentGroup.Columns.Select(x => x.Name).ToList();

            var dataGridView = view.DataGridViewMain;
            // Removes the previous group's rows before the new group's rows are built.
            dataGridView.Rows.Clear();

            dataGridView.SuspendLayout();

            // The index cell is created from the group position, but RowsAdded renumbers it over
            // displayed rows only. For example, Displayed flags true, false, true are created as
            // "0", "", "2" and become 0, "", 1.
            for (int i = 0; i < currentGroup.Columns.Count(); i++)
            {
                var column = currentGroup.Columns.ElementAt(i);
                var isDisplayed = column.Displayed;
                var row = new DataGridViewRow();

                row.CreateCells(
                    view.DataGridViewMain,
                    new object[]
                    {
                        isDisplayed ? i.ToString() : "",
                        column.Name,
                        isDisplayed
                    });

                // Links the row to its Column. The casts in painting, toggling, dragging, moving
                // and updateCurrentGroupOrder depend on this Tag.
                row.Tag = column;

                var rowIndex = dataGridView.Rows.Add(row);
                if (column.IsFixed)
                {
                    // A fixed column's checkbox is read-only, so its Displayed flag cannot be
                    // changed in the grid.
                    dataGridView.Rows[rowIndex].Cells[2].ReadOnly = true;
                }
            }

            dataGridView.ResumeLayout();
        }

        /// <summary>
        /// Walks the collection's default order. When row i does not hold the i-th default name,
        /// the row with that name is moved to position i.
        /// </summary>
        private void View_ButtonResetOrder_Click()
        {
            var dataGrid = view.DataGridViewMain;
            dataGrid.SuspendLayout();

            // For example, grid C, A, B with default A, B, C: at i=0, A moves up to give A, C, B;
            // at i=1, B moves up to give A, B, C. Names not found in the grid are skipped, and
            // rows missing from the default order end up after the rest.
            var defaultOrder = groupCollection.DefaultColumnOrder.ToList();

            for (int i = 0; i < defaultOrder.Count; i++)
            {
                var currentValue = dataGrid[1, i].Value as string;
                var desiredValue = defaultOrder[i];

                if (currentValue != desiredValue)
                {
                    int rowIndex = -1;

                    foreach (DataGridViewRow r in dataGrid.Rows)
                    {
                        currentValue = r.Cells[1].Value as string;
                        if (currentValue == desiredValue)
                        {
                            rowIndex = r.Index;
                            break;
                        }
                    }

                    if (rowIndex != -1)
                    {
                        var row = dataGrid.Rows[rowIndex];
                        dataGrid.Rows.RemoveAt(rowIndex);
                        // The row object is reinserted with its checkbox and Tag, and the insert
                        // raises RowsAdded, which renumbers the rows.
                        dataGrid.Rows.Insert(i, row);
                    }
                }
            }

            dataGrid.ResumeLayout();
        }
            
        private int currentCountOfDisplayedColumns()
        {
            // Without a group, counts the checked grid rows.
            if (currentGroup == null)
                return view.DataGridViewMain.Rows.Cast<DataGridViewRow>().Count(r => (bool)r.Cells[2].Value);

            // Otherwise counts from the group's Column flags, not the grid. These stay in step because
            // updateIndexes and Toggle write Displayed.
            return currentGroup.Columns.Where(x => x.Displayed).Count();
        }

        private bool isColumnFixed(string columnName)
        {
            // Only meaningful in flat mode; it tests the names passed in as fixed.
            return this.fixedColumns.Contains(columnName);
        }

        private void prepareReturnData()
        {
            // Returns the displayed names in grid order. For a group, only the order needs saving
            // here. Displayed flags are already written to the Columns as they change.
            this.ResultColumnNameCollection = (from DataGridViewRow r in view.DataGridViewMain.Rows
                                               where (bool)r.Cells[2].Value
                                               select r.Cells[1].Value as string).ToList();
            if (this.currentGroup != null)
                this.updateCurrentGroupOrder();
        }

        /// <summary>
        /// Moves the current row one place up. Nothing moves at the top, or when the row or the one
        /// above it is fixed, so fixed rows act as barriers.
        /// </summary>
        private void MoveCurrentRowUp()
        {
            if (this.view.DataGridViewMain.CurrentRow == null) return;

            var currentRow = this.view.DataGridViewMain.CurrentRow;
            var currentIndex = currentRow.Index;
            var currentColumnIndex = this.view.DataGridViewMain.CurrentCell.ColumnIndex;

            if (currentIndex < 1) return;

            var column = (Column)this.view.DataGridViewMain.Rows[currentIndex].Tag;
            if (column.IsFixed) return;
            column = (Column)this.view.DataGridViewMain.Rows[currentIndex - 1].Tag;
            if (column.IsFixed) return;

            this.view.DataGridViewMain.Rows.RemoveAt(currentIndex);
            // The same row object is reinserted, keeping its cells and Tag. The current cell is
            // then reset to the same column, so the selection follows the row.
            this.view.DataGridViewMain.Rows.Insert(currentIndex - 1, currentRow);

            this.view.DataGridViewMain.CurrentCell = currentRow.Cells[currentColumnIndex];
            this.updateIndexes();
        }

        /// <summary>
        /// Mirror of MoveCurrentRowUp. Nothing moves on the last row or next to a fixed row.
        /// </summary>
        private void MoveCurrentRowDown()
        {
            if (this.view.DataGridViewMain.CurrentRow == null) return;

            var currentRow = this.view.DataGridViewMain.CurrentRow;
            var currentIndex = currentRow.Index;
            var currentColumnIndex = this.view.DataGridViewMain.CurrentCell.ColumnIndex;

            if (currentIndex == this.view.DataGridViewMain.Rows.Count - 1) return;

            var column = (Column)this.view.DataGridViewMain.Rows[currentIndex].Tag;

            if (column.IsFixed) return;
            column = (Column)this.view.DataGridViewMain.Rows[currentIndex + 1].Tag;
            if (column.IsFixed) return;

            this.view.DataGridViewMain.Rows.RemoveAt(currentIndex);
            // Reinserting the row raises RowsAdded, and the explicit updateIndexes afterwards
            // renumbers once more with the final order.
            this.view.DataGridViewMain.Rows.Insert(currentIndex + 1, currentRow);

            this.view.DataGridViewMain.CurrentCell = currentRow.Cells[currentColumnIndex];
            this.updateIndexes();
        }

        /// <summary>
        /// Copies each checkbox into its Column and numbers only the displayed rows in a row,
        /// skipping hidden ones. For example, rows checked, unchecked, checked are numbered 0, "",
        /// 1. Every row must have a bool in cell 2, otherwise the cast throws; rows without a
        /// Column Tag are only numbered.
        /// </summary>
        private void updateIndexes()
        {
            var d = view.DataGridViewMain;
            int index = 0;
            foreach (DataGridViewRow r in d.Rows)
            {
                var column = r.Tag as Column;
                var isDisplayed = (bool)r.Cells[2].Value;

                if (column != null)
                    column.Displayed = isDisplayed;

                if (isDisplayed)
                    r.Cells[0].Value = index++;
                else
                    r.Cells[0].Value = "";
            }
        }
    }
}
