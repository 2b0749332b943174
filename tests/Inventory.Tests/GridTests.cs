/*
 * Drives the inventory window's grids through their controls and checks what they show, using test
 * files copied into the test folder. Names reads column 0 of every row. ClickHeader calls the
 * grid's protected header-click handler by reflection, so sorting runs as if the header had been
 * clicked. Dialogs are answered with Ui.Answer before the click that opens them. The column-group
 * tests delete or write column groups.xml first, because the column choice is read from that file
 * at the next start and would otherwise carry over between tests.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GlobalConfig;
using Xunit;

namespace Inventory.Tests
{
    /// <summary> The master-data grid (code lists, sorting, filter, column groups) and the global data grid. </summary>
    public class GridTests
    {
        /// <summary>
        /// The (string) cast throws if column 0 holds a value other than a string or null.
        /// </summary>
        static string[] Names(DataGridView grid) => Enumerable.Range(0, grid.RowCount).Select(i => (string)grid[0, i].Value).ToArray();

        static void ClickHeader(DataGridView grid, int column)
        {
            // NonPublic with Instance is needed to find the protected OnColumnHeaderMouseClick.
            // Row index -1 marks the header row, and 5, 5 is a point inside it.
            typeof(DataGridView).GetMethod("OnColumnHeaderMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(grid, new object[] { new DataGridViewCellMouseEventArgs(column, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)) });
        }

        [Fact]
        public void MasterDataGridShowsSortsAndFilters()
        {
            string[] pipes = null, sorted = null, nodes = null, inTown = null;
            string objektart = null, kantenTyp = null;
            InventoryWindow.Run(form =>
            {
                InventoryWindow.LoadFile(form, InventoryWindow.File("network.xml"));
                form.Tabs.SelectedTab = form.TabMain;
                var grid = form.DGVMain;
                pipes = Names(grid);
                // Code-list columns show the code; their list gives its text.
                objektart = (string)grid["StamAbwasserObjektart", 0].Value;
                // GetDataSource(1) gives the code list behind row 1 as a DataTable. The row whose
                // column 0 equals the cell's code supplies the text in column 1, and Single throws
                // if the code is missing or listed twice.
                kantenTyp = ((View.DataGridViewColumns.DataGridViewComboBoxCustomColumn)grid.Columns["ObjektKanteTyp"]).GetDataSource(1)
                    .Rows.Cast<System.Data.DataRow>().Single(r => (string)r[0] == (string)grid["ObjektKanteTyp", 1].Value)[1] as string;
                // The rows already come in ascending order (H1, L1), so a single ascending sort
                // would change nothing; only the second click's reversal shows that sorting ran.
                ClickHeader(grid, 0);
                ClickHeader(grid, 0);
                sorted = Names(grid);

                // nodes is read right after the index change, so the type filter takes effect
                // without pumping messages.
                form.GlobalFilter.ComboBoxType.SelectedIndex = 5; // Knoten
                nodes = Names(grid);
                form.GlobalFilter.ListTowns.SetItemChecked(form.GlobalFilter.ListTowns.Items.IndexOf("Mitte"), true);
                // Unlike the type change, the town check is followed by DoEvents to let queued
                // messages run before the grid is read again.
                Application.DoEvents();
                inTown = Names(grid);
            });

            Assert.Equal(new[] { "H1", "L1" }, pipes);
            Assert.Equal("1", objektart);
            Assert.Equal("Leitung", kantenTyp);
            // The second click on the header sorts descending.
            Assert.Equal(new[] { "L1", "H1" }, sorted);
            Assert.Equal(new[] { "S1", "S2" }, nodes);
            // Of the two nodes, only S1 lies in "Mitte".
            Assert.Equal(new[] { "S1" }, inTown);
        }

        /// <summary> A column hidden in the column dialog stays hidden in the next session (column groups file). </summary>
        [Fact]
        public void ColumnChoiceIsKeptAcrossSessions()
        {
            // With no stored groups, the session starts from the default columns, where the
            // comment column is visible.
            File.Delete(Path.Combine(DirectoryManager.Instance.DocumentsSewageDir, "Inventary", "column groups.xml"));
            bool visibleBefore = false, visibleAfter = true;
            InventoryWindow.Run(form =>
            {
                visibleBefore = form.DGVMain.Columns["StamAbwasserKommentar"].Visible;
                Ui.Answer("DataGridViewColumnReorderingView", dialog =>
                {
                    // The user unticks the column's checkbox (a click on the cell's content).
                    var grid = Ui.All<DataGridView>(dialog).Single();
                    // In the dialog's grid, column 1 holds the column name and column 2 holds its
                    // visibility check box.
                    var row = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[1].Value == "StamAbwasserKommentar");
                    // Setting Value alone raises no CellContentClick, so the click is delivered by
                    // reflection after the cell is already unticked.
                    row.Cells[2].Value = false;
                    typeof(DataGridView).GetMethod("OnCellContentClick", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(grid, new object[] { new DataGridViewCellEventArgs(2, row.Index) });
                    Ui.Click(dialog, "OK");
                });
                form.Tabs.SelectedTab = form.TabMain;
                Ui.Click(form.TabMain, "Spalten...");
            });
            // The second Run is a new session; the column can only be hidden there through what
            // the first session stored.
            InventoryWindow.Run(form => visibleAfter = form.DGVMain.Columns["StamAbwasserKommentar"].Visible);

            Assert.True(visibleBefore);
            Assert.False(visibleAfter);
        }

        /// <summary> Check box columns get the object's check state (here: no flood area given). </summary>
        [Fact]
        public void CheckBoxColumnShowsTheCheckState()
        {
            object flood = null;
            InventoryWindow.Run(form =>
            {
                InventoryWindow.LoadFile(form, InventoryWindow.File("network.xml"));
                form.Tabs.SelectedTab = form.TabMain;
                flood = form.DGVMain["AbwasserLageUeber", 0].Value; // H1
            });

            Assert.Equal(CheckState.Indeterminate, flood);
        }

        /// <summary>
        /// OK with every column unticked (a stored group without a fixed column) warns and keeps the
        /// dialog open, so the user ticks a column again before it closes.
        /// </summary>
        [Fact]
        public void ColumnDialogStaysOpenWithoutAColumnShown()
        {
            string groups = Path.Combine(DirectoryManager.Instance.DocumentsSewageDir, "Inventary", "column groups.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(groups));
            // The stored default group lists only AdminLiegenBezeichnung as a visible column.
            File.WriteAllText(groups, "<GroupCollection><Section Section=\"Global\"><Selected>[default]</Selected><Group Name=\"[default]\">"
                + "<Column Visible=\"True\">AdminLiegenBezeichnung</Column></Group></Section></GroupCollection>");
            bool warned = false;
            int shown = -1;
            InventoryWindow.Run(form =>
            {
                Ui.Answer("DataGridViewColumnReorderingView", dialog =>
                {
                    // The warning box is answered from inside the dialog's handler. After OK on
                    // the warning, a handler for the column dialog is registered again, so the
                    // dialog can be answered a second time.
                    Ui.Answer("MessageBoxForm", box =>
                    {
                        warned = true;
                        Ui.Click(box, "OK");
                        Ui.Answer("DataGridViewColumnReorderingView", again =>
                        {
                            Ui.Click(again, "Alle ein/aus");
                            Ui.Click(again, "OK");
                        });
                    });
                    // With the one stored column ticked, this toggle leaves none ticked, and the
                    // OK after it is answered by the warning box.
                    Ui.Click(dialog, "Alle ein/aus");
                    Ui.Click(dialog, "OK");
                });
                form.Tabs.SelectedTab = form.TabGlobal;
                Ui.Click(form.TabGlobal, "Spalten...");
                // Only the global grid's visible columns are counted once the dialog has closed.
                shown = form.DGVGlobal.Columns.Cast<DataGridViewColumn>().Count(c => c.Visible);
            });
            // The file is removed so that later tests do not start from the one-column group.
            File.Delete(groups);

            Assert.True(warned);
            Assert.Equal(1, shown);
        }

        /// <summary> A new column group deleted again in the column dialog leaves only the groups that remain listed. </summary>
        [Fact]
        public void DeletedColumnGroupLeavesTheList()
        {
            File.Delete(Path.Combine(DirectoryManager.Instance.DocumentsSewageDir, "Inventary", "column groups.xml"));
            string[] groups = null;
            InventoryWindow.Run(form =>
            {
                Ui.Answer("DataGridViewColumnReorderingView", dialog =>
                {
                    // The name dialog is answered before "Neue Gruppe" opens it; the group "Zwei"
                    // created there is then removed by "Gruppe löschen".
                    Ui.Answer("Group_name", name =>
                    {
                        Ui.All<TextBox>(name).Single().Text = "Zwei";
                        Ui.Click(name, "OK");
                    });
                    Ui.Click(dialog, "Neue Gruppe");
                    Ui.Click(dialog, "Gruppe löschen");
                    // The dialog's only combo box lists the group names that remain.
                    groups = Ui.All<ComboBox>(dialog).Single().Items.Cast<string>().ToArray();
                    dialog.Close();
                });
                form.Tabs.SelectedTab = form.TabMain;
                Ui.Click(form.TabMain, "Spalten...");
            });

            Assert.Equal(new[] { "[default]" }, groups);
        }

        /// <summary> Deleting the only column group (the first start's "[default]") leaves a new "[default]" group of every column. </summary>
        [Fact]
        public void DeletedOnlyColumnGroupLeavesADefaultGroup()
        {
            File.Delete(Path.Combine(DirectoryManager.Instance.DocumentsSewageDir, "Inventary", "column groups.xml"));
            string[] groups = null;
            int rows = 0;
            InventoryWindow.Run(form =>
            {
                Ui.Answer("DataGridViewColumnReorderingView", dialog =>
                {
                    // On a first start the only group is "[default]", so this deletes the last
                    // group.
                    Ui.Click(dialog, "Gruppe löschen");
                    groups = Ui.All<ComboBox>(dialog).Single().Items.Cast<string>().ToArray();
                    rows = Ui.All<DataGridView>(dialog).Single().RowCount;
                    dialog.Close();
                });
                form.Tabs.SelectedTab = form.TabGlobal;
                Ui.Click(form.TabGlobal, "Spalten...");
            });

            Assert.Equal(new[] { "[default]" }, groups);
            // The replacement "[default]" group lists one dialog row per global-grid column, nine
            // here.
            Assert.Equal(9, rows);
        }

        [Fact]
        public void GlobalGridShowsPropertyAndLocation()
        {
            string[] row = null;
            InventoryWindow.Run(form =>
            {
                InventoryWindow.LoadFile(form, InventoryWindow.File("network.xml"));
                form.Tabs.SelectedTab = form.TabGlobal;
                // "as string" yields null for a non-string cell instead of throwing, unlike the
                // cast in Names.
                row = Enumerable.Range(0, 6).Select(c => form.DGVGlobal[c, 0].Value as string).ToArray();
            });

            Assert.Equal(new[] { "[Liegenchaft bezeichnung]", "4711", "", "Hauptstrasse", "", "Mitte" }, row);
        }

        /// <summary> A file without admin data (Admindaten) shows the placeholders of the property columns. </summary>
        [Fact]
        public void GlobalGridShowsAFileWithoutAdminData()
        {
            string[] row = null;
            InventoryWindow.Run(form =>
            {
                InventoryWindow.LoadFile(form, InventoryWindow.File("second.xml"));
                form.Tabs.SelectedTab = form.TabGlobal;
                // Only the first two columns are read; they are the ones that show the
                // placeholders.
                row = Enumerable.Range(0, 2).Select(c => form.DGVGlobal[c, 0].Value as string).ToArray();
            });

            Assert.Equal(new[] { "[Liegenchaft bezeichnung]", "[Liegenschaft nummer]" }, row);
        }

        /// <summary> A grid that sizes its columns to their cells asks for the values while the rows are being added. </summary>
        [Fact]
        public void GlobalGridSizedToItsCellsShowsTheLocation()
        {
            string[] row = null;
            InventoryWindow.Run(form =>
            {
                // AllCells is set before loading, so the grid asks for the cell values while the
                // rows are still being added.
                form.DGVGlobal.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
                InventoryWindow.LoadFile(form, InventoryWindow.File("network.xml"));
                form.Tabs.SelectedTab = form.TabGlobal;
                // The same six columns as in GlobalGridShowsPropertyAndLocation are read, and they
                // must match despite the sizing mode.
                row = Enumerable.Range(0, 6).Select(c => form.DGVGlobal[c, 0].Value as string).ToArray();
            });

            Assert.Equal(new[] { "[Liegenchaft bezeichnung]", "4711", "", "Hauptstrasse", "", "Mitte" }, row);
        }
    }
}
