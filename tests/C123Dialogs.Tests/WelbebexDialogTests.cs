/*
 * Runs the road and label dialogs against a drawing built by WelbebexModule.CreateDrawing,
 * answering each through Ui.Show. The tests check what lands in the drawing, in ComManager's
 * IQSectMultiInsert, in an exported text file or in a dialog's own lists. Windows opened by a
 * dialog take the queued answers in order: actions from Ui.Do, button texts and file names. Values
 * queued on Picks stand ready for picks in the drawing. Select chooses a combo box entry by its
 * exact text.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using C123Yard;
using C123Yard.Examples;
using WELBEBEX;
using Xunit;

namespace C123Dialogs.Tests
{
    /// <summary>009: the other dialogs of the road and label commands.</summary>
    public class WelbebexDialogTests
    {
        /// <summary>
        /// FindStringExact gives -1 when no entry matches; the assert names the combo box, so a
        /// missing entry fails here instead of clearing the selection.
        /// </summary>
        static void Select(ComboBox c, string text)
        {
            int i = c.FindStringExact(text);
            Assert.True(i >= 0, text + " not in " + c.Name);
            c.SelectedIndex = i;
        }

        [Fact]
        public void AreaProofSettingsAndPolylineGoIntoTheTextExport()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            // A 20 by 5 rectangle: area 20 * 5 = 100 and perimeter 2 * (20 + 5) = 50, as the
            // export checks.
            d.Polylines[7] = new[] { new[] { 0.0, 0 }, new[] { 20.0, 0 }, new[] { 20.0, 5 }, new[] { 0.0, 5 } }.ToList();
            d.Picks.Enqueue(new[] { 7.0 });
            string file = Path.Combine(Ui.Dir, "nachweis.txt");
            File.Delete(file);

            // After the dialog's action, the next window gets an action that does nothing, and the
            // one after it gets the export path.
            Ui.Show(new CDlg123FLAECHEOPT(new ComManager()), Ui.Do(f =>
            {
                var tabs = Ui.Get<TabControl>(f, "tabMain");
                tabs.SelectedTab = Ui.Get<TabPage>(f, "tabVertices");
                // btnPickPolyline is clicked on the vertices page, with the pick of 7 already
                // queued.
                Ui.Click(f, "btnPickPolyline");
                tabs.SelectedTab = Ui.Get<TabPage>(f, "tabGeneral");
                Ui.Text(f, "txtAreaValuePrefix", "A = ");
                Ui.Text(f, "txtAreaValueSuffix", " m2");
                // Index 1 of the decimals box gives one decimal: 100.0 in the export, and
                // AreaValueDecimals 1.
                Ui.Get<ComboBox>(f, "cmbAreaValueDecimals").SelectedIndex = 1;
                Ui.Text(f, "txtPerimeterValuePrefix", "U = ");
                Ui.Click(f, "btnExport");
                Ui.Click(f, "btnOk");
            }), Ui.Do(f => { }), file);
            Ui.ThrowErrors();

            string[] lines = File.ReadAllLines(file);
            Assert.Equal("Flächennachweis: Fläche 1", lines[0]);
            // Vertices are numbered from 1, with tab-separated coordinates of three decimals; the
            // fourth vertex is on lines[4].
            Assert.Equal("1\t0.000\t0.000", lines[1]);
            Assert.Equal("4\t0.000\t5.000", lines[4]);
            Assert.Equal("Fläche: A = 100.0 m2", lines[5]);
            // The perimeter has a prefix but no suffix, and two decimals.
            Assert.Equal("Umfang: U = 50.00", lines[6]);
            Assert.Equal(1, d.AreaProofs[0].AreaValueDecimals);
        }

        /// <summary>The insert dialog as the module opens it: its image buttons paint (blank placeholders) and the grid button switches.</summary>
        [Fact]
        public void CrossSectionsToInsertWithRangeAndGrid()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            d.Picks.Enqueue(new[] { 50.0, 3 });
            // FillRowsFirst is first stored as false, so the checked box in the grid window is
            // what turns it into 1.
            new C123Defaults { Key = CDlg123QS_.C123_QSECT_REG_KEY }.SetBoolean(CDlg123QS_.C123_RN_QSECT_MI_FILL_ROWS_FIRST, false);
            var mgr = new ComManager();
            var images = new System.Collections.Generic.List<int>();
            // Three answers: the insert dialog, the range window from btnMultiAdd, and then the
            // grid window.
            Ui.Show(WelbebexModule.Dialog("qs", mgr), Ui.Do(f =>
            {
                Select(Ui.Get<ComboBox>(f, "cmbSurface0"), "DGM 2");
                // The widths are set through Text directly, without the focus that Ui.Text gives.
                Ui.Get<TextBox>(f, "txtLeftWidth").Text = "12.5";
                Ui.Get<TextBox>(f, "txtRightWidth").Text = "10";
                Ui.Click(f, "btnMultiAdd");
                // the pick is on the chosen axis
                Ui.Click(f, "btnAdd");
                // ImageIndex is read before and after btnRowCols is clicked: 0, then 1.
                images.Add(Ui.Get<Button>(f, "btnRowCols").ImageIndex);
                Ui.Click(f, "btnRowCols");
                images.Add(Ui.Get<Button>(f, "btnRowCols").ImageIndex);
                Assert.NotNull(Ui.Get<Button>(f, "btnRowCols").Image);
                Ui.Click(f, "btnOk");
            }), Ui.Do(m =>
            {
                // Range 100 to 150 every 25, starting at index 1 with prefix "QP ": 100 QP 1, 125
                // QP 2 and 150 QP 3.
                Ui.Text(m, "txtStartStation", "100");
                Ui.Text(m, "txtEndStation", "150");
                Ui.Text(m, "txtInterval", "25");
                Ui.Text(m, "txtStartIndex", "1");
                Ui.Text(m, "txtPrefix", "QP ");
                Ui.Text(m, "txtSuffix", "");
                Ui.Click(m, "btnOk");
            }), Ui.Do(g =>
            {
                Ui.Get<CheckBox>(g, "chkFillRowsFirst").Checked = true;
                Ui.Text(g, "txtMaxRowsCols", "4");
                Ui.Text(g, "txtRowDistance", "60");
                Ui.Text(g, "txtColDistance", "80");
                Ui.Click(g, "btnOk");
            }));
            Ui.ThrowErrors();

            Assert.Equal(new[] { 0, 1 }, images);
            var q = mgr.IQSectMultiInsert;
            // Each entry is station and description joined by a space. The picked 50 has an empty
            // description, hence "50 ". The list is sorted by station because the insert order is
            // not checked.
            var sects = Enumerable.Range(0, q.GetQSectInsertCount()).Select(i => { double st; string descr; q.GetQSect(i, out st, out descr); return st + " " + descr; });
            Assert.Equal(new[] { "50 ", "100 QP 1", "125 QP 2", "150 QP 3" }, sects.OrderBy(s => double.Parse(s.Split(' ')[0])));
            // DGM 2 is the second surface, index 1.
            Assert.Equal(1, q.Surface0Index);
            Assert.Equal(12.5, q.LeftWidth);
            Assert.Equal(10, q.RightWidth);
            Assert.Equal(1, q.FillRowsFirst);
            Assert.Equal(4, q.RowColSize);
            Assert.Equal(60, q.RowDistance);
            Assert.Equal(80, q.ColumnDistance);
        }

        /// <summary>With two axes and the first one chosen, the added station is picked on the first.</summary>
        [Fact]
        public void StationAddedOnTheChosenAxis()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            d.Picks.Enqueue(new[] { 50.0, 3 });
            var mgr = new ComManager();
            Ui.Show(WelbebexModule.Dialog("qs", mgr), Ui.Do(f =>
            {
                // Achse 1 is the first axis, so AxisIndex is 0 and the queued pick at 50 is the
                // station added.
                Select(Ui.Get<ComboBox>(f, "cmbAxis"), "Achse 1");
                Ui.Click(f, "btnAdd");
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();

            double station;
            string descr;
            mgr.IQSectMultiInsert.GetQSect(0, out station, out descr);
            Assert.Equal(0, mgr.IQSectMultiInsert.AxisIndex);
            Assert.Equal(50, station);
        }

        /// <summary>A mistyped station left in its box, then another row selected or Ok: the row keeps its station.</summary>
        [Fact]
        public void MistypedStationThenAnotherRowAndOk()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            // Two picks, one for each btnAdd, give the rows at 50 and 80.
            d.Picks.Enqueue(new[] { 50.0, 3 });
            d.Picks.Enqueue(new[] { 80.0, 3 });
            var mgr = new ComManager();
            Ui.Show(WelbebexModule.Dialog("qs", mgr), Ui.Do(f =>
            {
                Ui.Click(f, "btnAdd");
                Ui.Click(f, "btnAdd");
                // abc is left in the station box when row 0 is selected, and the box is emptied
                // before Ok; neither text may change a row's station.
                Ui.Text(f, "txtQSectStation", "abc");
                Ui.Get<ListView>(f, "lstQSects").Items[0].Selected = true;
                Ui.Text(f, "txtQSectStation", "");
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();

            var q = mgr.IQSectMultiInsert;
            var stations = Enumerable.Range(0, q.GetQSectInsertCount()).Select(i => { double st; string descr; q.GetQSect(i, out st, out descr); return st; });
            // Sorted, because only the stations count, not their order.
            Assert.Equal(new[] { 50.0, 80 }, stations.OrderBy(s => s));
        }

        /// <summary>A mistyped width and Ok: the dialog stays open; Ok after the width is mended takes it.</summary>
        [Fact]
        public void MistypedWidthThenOk()
        {
            WelbebexModule.CreateDrawing().Picks.Enqueue(new[] { 50.0, 3 });
            var mgr = new ComManager();
            bool open = false;
            Ui.Show(WelbebexModule.Dialog("qs", mgr), Ui.Do(f =>
            {
                Ui.Click(f, "btnAdd");
                // With abc as left width, Ok must leave the dialog visible with DialogResult None;
                // open records this before the width is mended.
                Ui.Text(f, "txtLeftWidth", "abc");
                Ui.Click(f, "btnOk");
                open = f.Visible && f.DialogResult == DialogResult.None;
                Ui.Text(f, "txtLeftWidth", "12.5");
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();

            Assert.True(open);
            Assert.Equal(12.5, mgr.IQSectMultiInsert.LeftWidth);
        }

        /// <summary>A range with an interval of 0 adds no rows (and ends).</summary>
        [Fact]
        public void RangeWithAZeroInterval()
        {
            WelbebexModule.CreateDrawing();
            int rows = -1;
            Ui.Show(WelbebexModule.Dialog("qs", new ComManager()), Ui.Do(f =>
            {
                // An interval of 0 never steps from 100 to 150. The range must add nothing, and
                // the range window must return so btnCancel can be pressed before Ui's 30-second
                // timer closes the windows.
                Ui.Click(f, "btnMultiAdd");
                rows = Ui.Get<ListView>(f, "lstQSects").Items.Count;
                Ui.Click(f, "btnCancel");
            }), Ui.Do(m =>
            {
                Ui.Text(m, "txtStartStation", "100");
                Ui.Text(m, "txtEndStation", "150");
                Ui.Text(m, "txtInterval", "0");
                Ui.Click(m, "btnOk");
            }));
            Ui.ThrowErrors();

            Assert.Equal(0, rows);
        }

        [Fact]
        public void HeightLabelsAtTheAxisPoints()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            // Attribute functions named here get their block attribute; every other function gets
            // the first attribute entry.
            var roles = new System.Collections.Generic.Dictionary<string, string> { { "Nummerierung", "NR" }, { "Höhe der Fahrbahn", "HOEHE" }, { "Station", "STATION" } };
            Ui.Show(new Dlg123AXKOTE(new ComManager(), new double[0]), Ui.Do(f =>
            {
                Select(Ui.Get<ComboBox>(f, "cmbBlocks"), "KOTE");
                var functions = Ui.Get<ListBox>(f, "lstAttributeFunctions");
                for (int i = 0; i < functions.Items.Count; i++)
                {
                    functions.SelectedIndex = i;
                    string attr;
                    var cmb = Ui.Get<ComboBox>(f, "cmbAttributes");
                    if (roles.TryGetValue(functions.Items[i].ToString(), out attr))
                        Select(cmb, attr);
                    else
                        cmb.SelectedIndex = 0;
                    // Precision index 2 gives two decimals, as in 0.00 and 100.00.
                    Ui.Get<ComboBox>(f, "cmbPrecision").SelectedIndex = 2;
                    Ui.Text(f, "txtValue", "1");
                }
                functions.SelectedIndex = 0;
                var sources = Ui.Get<CheckedListBox>(f, "clbSource");
                for (int i = 0; i < sources.Items.Count; i++)
                {
                    sources.SelectedIndex = i;
                    // Only the axis-point source stays checked; each item is selected before it is
                    // set, as a user would do.
                    sources.SetItemChecked(i, sources.Items[i].ToString() == "An Achshauptpunkten");
                }
                Ui.Get<ComboBox>(f, "cmbOffsetType").SelectedIndex = 0;
                Ui.Text(f, "txtStartStation", "0");
                Ui.Text(f, "txtEndStation", "150");
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();

            // Each KOTE block is read as number, station and height.
            var labels = d.BlockRefs.Where(r => r.Block == "KOTE").Select(r => r.Attributes["NR"] + " " + r.Attributes["STATION"] + " " + r.Attributes["HOEHE"]);
            // axis points at stations 0 and 100 (the third, 211.8, is past the span); heights 100 and 101
            Assert.Equal(new[] { "1 0.00 100.00", "2 100.00 101.00" }, labels);
        }

        [Fact]
        public void SegmentLabelsOfAPolyline()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            var roles = new System.Collections.Generic.Dictionary<string, string> { { "Nummerierung", "NR" }, { "2D-Länge des Segments", "STATION" }, { "Neigung", "HOEHE" } };
            // Same set-up as the height labels, with one-decimal precision, the second sign entry,
            // the first scale entry, and 1 as value for the first function only.
            Ui.Show(new Dlg123POLYSEG(new ComManager(), 0x2A, new double[0]), Ui.Do(f =>
            {
                Select(Ui.Get<ComboBox>(f, "cmbBlocks"), "KOTE");
                var functions = Ui.Get<ListBox>(f, "lstAttributeFunctions");
                for (int i = 0; i < functions.Items.Count; i++)
                {
                    functions.SelectedIndex = i;
                    string attr;
                    var cmb = Ui.Get<ComboBox>(f, "cmbAttributes");
                    if (roles.TryGetValue(functions.Items[i].ToString(), out attr))
                        Select(cmb, attr);
                    else
                        cmb.SelectedIndex = 0;
                    Ui.Get<ComboBox>(f, "cmbPrecision").SelectedIndex = 1;
                    Ui.Get<ComboBox>(f, "cmbSign").SelectedIndex = 1;
                    Ui.Get<ComboBox>(f, "cmbScale").SelectedIndex = 0;
                    Ui.Text(f, "txtValue", i == 0 ? "1" : "0");
                }
                functions.SelectedIndex = 0;
                Ui.Get<ComboBox>(f, "cmbOffsetType").SelectedIndex = 0;
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();

            // segments of the 3D polyline (0,0,100) (10,0,101) (20,0,100.5): 2D length 10, slope +10 % and -5 %
            var labels = d.BlockRefs.Where(r => r.Block == "KOTE").Select(r => r.X + " " + r.Attributes["NR"] + " " + r.Attributes["STATION"] + " " + r.Attributes["HOEHE"]);
            // X is each segment's middle, 5 for 0 to 10 and 15 for 10 to 20; the rising slope is
            // written without a plus sign.
            Assert.Equal(new[] { "5 1 10.0 10.0", "15 2 10.0 -5.0" }, labels);
        }

        [Fact]
        public void LinesOverBlocksAndTheirDuplicateCheck()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            // The dialog's action, then OK for the window that follows btnStart.
            Ui.Show(new CDlg123LINIE(new ComManager()), Ui.Do(f =>
            {
                Select(Ui.Get<ComboBox>(f, "cmbBlocks"), "SCHACHT");
                Select(Ui.Get<ComboBox>(f, "cmbAttributes"), "NR");
                Select(Ui.Get<ComboBox>(f, "cmbLayer"), "Leitungen");
                Select(Ui.Get<ComboBox>(f, "cmbLinetype"), "DASHED");
                // chkRangeAll takes every SCHACHT block, giving four points in one line.
                Ui.Get<CheckBox>(f, "chkRangeAll").Checked = true;
                Ui.Click(f, "btnStart");
                Ui.Click(f, "btnClose");
            }), "OK");
            Ui.ThrowErrors();
            LineData line = Assert.Single(d.Lines);
            Assert.Equal("Leitungen", line.Layer);
            Assert.Equal("DASHED", line.Linetype);
            Assert.Equal(4, line.Points.Count);

            string[] result = null;
            Ui.Show(new Dlg123BLOCKPRUEF(new ComManager(), "SCHACHT", "NR"), Ui.Do(f =>
            {
                // The check yields one row, 3 and 2, for the two shafts numbered 3.
                Ui.Click(f, "btnCheck");
                result = Ui.Get<ListView>(f, "lstResult").Items.Cast<ListViewItem>().Select(i => string.Join(" ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();
                Ui.Click(f, "btnClose");
            }));
            Ui.ThrowErrors();
            Assert.Equal(new[] { "3 2" }, result);
        }

        /// <summary>A range picked, then "Alles" checked again: the second start draws over all blocks.</summary>
        [Fact]
        public void LinesOverAllBlocksAfterARange()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            Ui.Show(new CDlg123LINIE(new ComManager()), Ui.Do(f =>
            {
                Select(Ui.Get<ComboBox>(f, "cmbBlocks"), "SCHACHT");
                Select(Ui.Get<ComboBox>(f, "cmbAttributes"), "NR");
                // Two starts follow, each answered by its own OK.
                Ui.Get<CheckBox>(f, "chkRangeAll").Checked = false;
                Ui.Text(f, "txtBeginRange", "2");
                Ui.Text(f, "txtEndRange", "3");
                Ui.Click(f, "btnStart");
                Ui.Get<CheckBox>(f, "chkRangeAll").Checked = true;
                Ui.Click(f, "btnStart");
                Ui.Click(f, "btnClose");
            }), "OK", "OK");
            Ui.ThrowErrors();
            // NR 2 to the first 3, then all four shafts (NR 1, 2, 3, 3)
            Assert.Equal(new[] { 2, 4 }, d.Lines.Select(l => l.Points.Count));
        }

        /// <summary>A block without attributes chosen in the line and the duplicate check dialogs.</summary>
        [Fact]
        public void BlockWithoutAttributes()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            // BAUM gets an empty attribute list, so its combo box must come up with no items.
            d.Blocks["BAUM"] = new System.Collections.Generic.List<string>();
            int attributes = -1;
            Ui.Show(new CDlg123LINIE(new ComManager()), Ui.Do(f =>
            {
                Select(Ui.Get<ComboBox>(f, "cmbBlocks"), "BAUM");
                attributes = Ui.Get<ComboBox>(f, "cmbAttributes").Items.Count;
                Select(Ui.Get<ComboBox>(f, "cmbBlocks"), "SCHACHT");
                Ui.Click(f, "btnClose");
            }));
            Ui.ThrowErrors();
            Assert.Equal(0, attributes);

            // The duplicate check is opened on BAUM with no attribute name.
            Ui.Show(new Dlg123BLOCKPRUEF(new ComManager(), "BAUM", null), Ui.Do(f =>
            {
                attributes = Ui.Get<ComboBox>(f, "cmbAttributes").Items.Count;
                Ui.Click(f, "btnClose");
            }));
            Ui.ThrowErrors();
            Assert.Equal(0, attributes);
        }

        [Fact]
        public void TerrainLineChosenForTheSection()
        {
            WelbebexModule.CreateDrawing();
            var dlg = new DlgSelectTerrainLine(new ComManager(), false);
            DialogResult r = Ui.Show(dlg, Ui.Do(f =>
            {
                // Planum is returned as the terrain name TERR_1 once Ok is pressed.
                Select(Ui.Get<ComboBox>(f, "cmbTerrainLine"), "Planum");
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();
            Assert.Equal(DialogResult.OK, r);
            Assert.Equal("TERR_1", dlg.SelectedTerrainName);
        }
    }
}
