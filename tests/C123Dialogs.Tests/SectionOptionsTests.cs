/*
 * Drives the section options dialog through Ui.Show and checks the drawing's sections after Ok.
 * Each test builds a fresh drawing with C123GuiModule.CreateDrawing and fills a C123SECTOPT
 * through Initialize before the dialog is shown. The dialog and every window it opens take, in
 * order, the actions queued with Ui.Do. Tests that pick in the drawing queue values on its Picks
 * first. Ui.ThrowErrors runs after each Show, so an assertion that fails inside an answer fails
 * the test instead of only closing that window.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using C123GUI;
using C123Yard;
using C123Yard.Examples;
using Xunit;

namespace C123Dialogs.Tests
{
    /// <summary>015: section options (dlgSectOpt) of a cross section: general data, terrains, rows, areas, several stations at once.</summary>
    public class SectionOptionsTests
    {
        /// <summary>
        /// Selects the named page of tabMain as a user would, then finds the control anywhere under
        /// the form, since Ui.Get searches every descendant whichever page is shown; a missing page
        /// or control throws ArgumentException from Ui.Get.
        /// </summary>
        static Control Tab(Form f, string tab, string control)
        {
            var tabs = Ui.Get<TabControl>(f, "tabMain");
            tabs.SelectedTab = Ui.Get<TabPage>(f, tab);
            return Ui.Get<Control>(f, control);
        }

        /// <summary>
        /// Items are compared by their shown text with exact equality. When nothing matches,
        /// FindIndex gives -1, and setting SelectedIndex to -1 leaves the list with no selection,
        /// so a misspelt name only shows up in a later step.
        /// </summary>
        static void SelectTerrain(Control terr, string description)
        {
            var list = Ui.Get<ListBox>(terr, "lstTerrains");
            list.SelectedIndex = list.Items.Cast<object>().ToList().FindIndex(o => o.ToString() == description);
        }

        [Fact]
        public void GeneralTerrainsAndRowsWithATerrainAddedAndRemovedAtStations()
        {
            YardDrawing d = C123GuiModule.CreateDrawing();
            foreach (int i in Enumerable.Range(0, 3))
                d.Picks.Enqueue(new[] { 81.0 });
            var opt = new C123SECTOPT();
            var dlg = new dlgSectOpt();
            dlg.Initialize(ref opt);
            // Three answers in order: the dialog itself, then the window opened by
            // ButtonAddTerrainMulti, then the one opened by ButtonDeleteMulti; Ok on the dialog
            // comes only after both have been answered.
            Ui.Show(dlg,
                Ui.Do(f =>
                {
                    // No page is selected for the scale factor; Ui.Get finds the general tab's
                    // text box whichever page is current.
                    Ui.Text(Ui.Get<Control>(f, "usrGenTab"), "txtScaleFactor", "2.5");
                    Control terr = Tab(f, "tabTerrains", "usrTerrTab");
                    SelectTerrain(terr, "Planum");
                    Ui.Text(terr, "txtDescription", "Planum neu");
                    Ui.Text(terr, "txtDA66Code", "25");
                    Ui.Click(terr, "ButtonAddTerrainMulti");
                    // Oberboden is the terrain just added through the second answer, so the delete
                    // works on it.
                    SelectTerrain(terr, "Oberboden");
                    Ui.Click(terr, "ButtonDeleteMulti");
                    Control rows = Tab(f, "tabRows", "usrRowTab");
                    // The first row of lstOtherRows is marked before btnRowVisible; afterwards
                    // every row of 0+000 has Draw 1, as asserted at the end.
                    Ui.Get<ListView>(rows, "lstOtherRows").Items[0].Selected = true;
                    Ui.Click(rows, "btnRowVisible");
                    Ui.Click(f, "btnOk");
                }),
                Ui.Do(m =>
                {
                    // codes 10 and 25 are taken: the first free step of 10 is 20
                    Assert.Equal("20", Ui.Get<TextBox>(m, "TextBoxLevelline").Text);
                    Ui.Text(m, "TextBoxName", "Oberboden");
                    Ui.Click(m, "ButtonOk");
                }),
                Ui.Do(m =>
                {
                    // The delete window comes up with the selected terrain's name.
                    Assert.Equal("Oberboden", Ui.Get<TextBox>(m, "TextBoxName").Text);
                    var profiles = Ui.Get<ListBox>(m, "ListBoxProfiles");
                    // Only profiles.Items[0] is taken out of the selection; the other stations
                    // stay selected for the delete.
                    profiles.SelectedItems.Remove(profiles.Items[0]);
                    Ui.Click(m, "ButtonOk");
                }));
            Ui.ThrowErrors();

            SectData s0 = d.Sects[0];
            Assert.Equal(2.5, s0.ScaleFactor);
            // TERR_1 is found by its internal name because its description has just been changed.
            TerrainData planum = s0.Terrains.Single(t => t.Name == "TERR_1");
            Assert.Equal("Planum neu", planum.Description);
            Assert.Equal("25", planum.BorderlineNumber);
            // added at the three stations from the picked line, removed again but at the first
            TerrainData added = s0.Terrains.Single(t => t.Description == "Oberboden");
            Assert.Equal("20", added.BorderlineNumber);
            Assert.Equal(5, added.Vertices.Count);
            // Every cross section after the first ends with exactly TERR_0 and TERR_1, in that
            // order; the longitudinal section is left out of the check.
            Assert.All(d.Sects.Where(x => !x.IsLSect).Skip(1), s => Assert.Equal(new[] { "TERR_0", "TERR_1" }, s.Terrains.Select(t => t.Name)));
            Assert.All(s0.Rows, r => Assert.Equal(1, r.Draw));
        }

        [Fact]
        public void FixStartOnTheLastVertexChangesNothing()
        {
            YardDrawing d = C123GuiModule.CreateDrawing();
            var opt = new C123SECTOPT();
            var dlg = new dlgSectOpt();
            dlg.Initialize(ref opt);
            Ui.Show(dlg, Ui.Do(f =>
            {
                Control terr = Tab(f, "tabTerrains", "usrTerrTab");
                SelectTerrain(terr, "Urgelände");
                var vertices = Ui.Get<ListView>(terr, "lstVertices");
                vertices.Items[vertices.Items.Count - 1].Selected = true;
                // The slope box holds 5 while the last vertex is selected. The click below goes
                // through PerformClick instead of Ui.Click, which throws on a disabled button.
                // Either way the heights must still read 100, 100.5 and 100.
                Ui.Text(terr, "textBoxSlope", "5");
                // the user's click: the segment to the next vertex has no next vertex here
                Ui.Get<Button>(terr, "buttonChangeStartSlope").PerformClick();
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();

            // The unchanged heights of the first terrain's three vertices at 0+000.
            Assert.Equal(new[] { 100, 100.5, 100 }, d.Sects[0].Terrains[0].Vertices.Select(v => v.dZ));
        }

        [Fact]
        public void FixEndWithTheDefaultSlopeInGermanCulture()
        {
            YardDrawing d = C123GuiModule.CreateDrawing();
            // The culture is switched before the dialog is built, so it shows and reads numbers
            // with a decimal comma. It is put back in finally, so later tests run under the old
            // culture even if showing fails.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var opt = new C123SECTOPT();
                var dlg = new dlgSectOpt();
                dlg.Initialize(ref opt);
                Ui.Show(dlg, Ui.Do(f =>
                {
                    Control terr = Tab(f, "tabTerrains", "usrTerrTab");
                    SelectTerrain(terr, "Urgelände");
                    // The first vertex is selected, so the end slope fixes the second vertex
                    // relative to it: 100 - 0.5 gives 99.5 instead of the former 100.5.
                    Ui.Get<ListView>(terr, "lstVertices").Items[0].Selected = true;
                    // the default slope as shown, 5 %
                    Ui.Get<Button>(terr, "buttonChangeEndSlope").PerformClick();
                    Ui.Click(f, "btnOk");
                }));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            // Errors from the answer are rethrown only after the culture has been restored.
            Ui.ThrowErrors();

            // 5 % over the 10 m to the next vertex: 0.5 lower, not 5
            Assert.Equal(new[] { 100, 99.5, 100 }, d.Sects[0].Terrains[0].Vertices.Select(v => v.dZ));
        }

        [Fact]
        public void LongitudinalSectionGeneralDataAndARowHidden()
        {
            YardDrawing d = C123GuiModule.CreateDrawing();
            // Making the longitudinal section active before C123SECTOPT is created is what makes
            // opt describe it, as the next assert checks.
            SectData ls = d.ActiveSect = d.Sects.First(s => s.IsLSect);
            var opt = new C123SECTOPT();
            Assert.True(opt.IsLSect);
            var dlg = new dlgSectOpt();
            dlg.Initialize(ref opt);
            Ui.Show(dlg, Ui.Do(f =>
            {
                // tabAreas is looked for only among the direct pages of tabMain; a longitudinal
                // section must get no areas page there.
                Assert.Null(f.Controls.Find("tabAreas", true).FirstOrDefault(c => c.Parent != null && c.Parent.Name == "tabMain"));
                Control gen = Ui.Get<Control>(f, "usrGenTab");
                Ui.Text(gen, "txtDescription", "LS Hauptachse");
                Ui.Text(gen, "txtHeightFactor", "10");
                // The checked box is stored as -1 in HasAxisDescription, as asserted below.
                Ui.Get<CheckBox>(gen, "chkHasDescriptionAxis").Checked = true;
                Control rows = Tab(f, "tabRows", "usrRowTab");
                // The longitudinal section has one row, listed first among the visible ones;
                // btnRowInvisible hides it, which gives Draw 0.
                Ui.Get<ListView>(rows, "lstVisibleRows").Items[0].Selected = true;
                Ui.Click(rows, "btnRowInvisible");
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();

            Assert.Equal("LS Hauptachse", ls.Description);
            Assert.Equal(10, ls.HeightFactor);
            Assert.Equal(-1, ls.HasAxisDescription);
            Assert.Equal(0, ls.Rows.Single().Draw);
        }

        [Fact]
        public void AreaAddedFromTheDrawingAndToTheOtherStations()
        {
            YardDrawing d = C123GuiModule.CreateDrawing();
            // Four picks are queued for the area taken from the drawing.
            foreach (int i in Enumerable.Range(0, 4))
                d.Picks.Enqueue(new[] { 81.0 });
            var opt = new C123SECTOPT();
            var dlg = new dlgSectOpt();
            dlg.Initialize(ref opt);
            // The dialog's action comes first, then the station window opened by
            // ButtonAddAreaMulti.
            Ui.Show(dlg,
                Ui.Do(f =>
                {
                    Control areas = Tab(f, "tabAreas", "usrAreaTab");
                    Ui.Click(areas, "btnAddArea");
                    var list = Ui.Get<ListView>(areas, "lstAreas");
                    // The section starts with one area, so the added one is the second item and is
                    // the one selected for the type change.
                    Assert.Equal(2, list.Items.Count);
                    list.Items[1].Selected = true;
                    // The type is set through the combo box's text, not through an index.
                    Ui.Get<ComboBox>(areas, "cmbAreaType").Text = "Auftrag";
                    Ui.Click(areas, "ButtonAddAreaMulti");
                    Ui.Click(f, "btnOk");
                }),
                Ui.Do(m =>
                {
                    var profiles = Ui.Get<ListBox>(m, "ListBoxProfiles");
                    // Only the first listed station is deselected before Ok.
                    profiles.SelectedItems.Remove(profiles.Items[0]);
                    Ui.Click(m, "ButtonOk");
                }));
            Ui.ThrowErrors();

            // From the asserts: 0+000 keeps its Abtrag 10 and gains Auftrag 4; the second section
            // ends with Auftrag 4 twice beside its Abtrag 12; the third is checked only by type,
            // three areas in all.
            Assert.Equal(new[] { "Abtrag 10", "Auftrag 4" }, d.Sects[0].Areas.Select(a => a.AreaType + " " + a.Value));
            Assert.Equal(new[] { "Abtrag 12", "Auftrag 4", "Auftrag 4" }, d.Sects[1].Areas.Select(a => a.AreaType + " " + a.Value));
            Assert.Equal(3, d.Sects[2].Areas.Count(a => a.AreaType == "Auftrag") + d.Sects[2].Areas.Count(a => a.AreaType == "Abtrag"));
        }

        [Fact]
        public void RowDetailsAppliedToAnotherStationKeepTheHeightDifferenceOnThisOne()
        {
            YardDrawing d = C123GuiModule.CreateDrawing();
            // Every cross section gets a row named ROW_3 with its second reason set to 1, so each
            // station has a row of that name for the edit.
            foreach (SectData s in d.Sects.Where(x => !x.IsLSect))
                s.AddRow("ROW_3", "Differenz", 8, true).Reasons = new short[] { 0, 1, 0, 0, 0, 0, 0, 0 };
            var opt = new C123SECTOPT();
            var dlg = new dlgSectOpt();
            dlg.Initialize(ref opt);
            Ui.Show(dlg,
                Ui.Do(f =>
                {
                    Control rows = Tab(f, "tabRows", "usrRowTab");
                    // Apply-to-multi with the second entry of ListBoxMultiProfiles selected sends
                    // the edit to that station as well; the third visible row is ROW_3.
                    Ui.Get<CheckBox>(rows, "CheckBoxApplyToMulti").Checked = true;
                    Ui.Get<ListBox>(rows, "ListBoxMultiProfiles").SelectedIndex = 1;
                    Ui.Get<ListView>(rows, "lstVisibleRows").Items[2].Selected = true;
                    Ui.Click(rows, "btnRowEdit");
                    Ui.Click(f, "btnOk");
                }),
                Ui.Do(r =>
                {
                    // In the row window: own terrain vertices, the second entry of cmb2ndTerrain
                    // (TERR_1 in the result), the third sign entry (mode 2) and a correction of
                    // 0.5.
                    Ui.Get<CheckBox>(r, "chkOwnTerrainVertices").Checked = true;
                    Ui.Get<ComboBox>(r, "cmb2ndTerrain").SelectedIndex = 1;
                    Ui.Get<ComboBox>(r, "cmbTerrDiffSign").SelectedIndex = 2;
                    Ui.Text(r, "txtCorrectionValue", "0.5");
                    Ui.Click(r, "btnOk");
                }));
            Ui.ThrowErrors();

            // the reasons go to both stations (still possible, so shown again), the height difference to the edited row at 0+000 only
            RowData r0 = d.Sects[0].Rows.Single(x => x.Name == "ROW_3"), r1 = d.Sects[1].Rows.Single(x => x.Name == "ROW_3");
            Assert.Equal(17, r0.Reasons[1]);
            Assert.Equal(17, r1.Reasons[1]);
            Assert.Equal("TERR_1 2 0.5", r0.OtherTerrainForHeightDiff + " " + r0.HeightDiffMode + " " + r0.HeightDiffValue);
            // The expected text starts with a space because the other station's terrain name stays
            // empty.
            Assert.Equal(" 0 0", r1.OtherTerrainForHeightDiff + " " + r1.HeightDiffMode + " " + r1.HeightDiffValue);
        }

        [Fact]
        public void NextSectionWithARowSelectedKeepsItsRows()
        {
            YardDrawing d = C123GuiModule.CreateDrawing();
            // The second section's first row gets another height, so an edit reaching it would
            // show.
            d.Sects[1].Rows[0].Height = 3;
            var opt = new C123SECTOPT();
            var dlg = new dlgSectOpt();
            dlg.Initialize(ref opt);
            string shown = null;
            Ui.Show(dlg, Ui.Do(f =>
            {
                Control rows = Tab(f, "tabRows", "usrRowTab");
                var list = Ui.Get<ListView>(rows, "lstVisibleRows");
                list.Items[0].Selected = true;
                // The height is typed into the row control while row 0 of 0+000 is selected.
                Ui.Text(Ui.Get<Control>(rows, "usrRowControl"), "txtRowHeight", "2");
                // btnNextSection moves the dialog to 0+020; the same ListView is used again, so
                // row 0 is reselected to show that section's row.
                Ui.Click(f, "btnNextSection");
                list.Items[0].Selected = true;
                shown = Ui.Get<TextBox>(Ui.Get<Control>(rows, "usrRowControl"), "txtRowHeight").Text;
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();

            // the edit goes to 0+000's row, 0+020's row of the same name keeps its height
            Assert.Equal(new[] { 2.0, 3.0, 1.0 }, d.Sects.Take(3).Select(s => s.Rows[0].Height));
            // The value shown is the second section's 3, formatted with three decimals.
            Assert.Equal("3.000", shown);
        }

        [Fact]
        public void RemovedSectionLeavesTheRowsOfTheNextOne()
        {
            YardDrawing d = C123GuiModule.CreateDrawing();
            // A height of 5 on the row of the section about to be removed; it must not carry over
            // to the next section.
            d.Sects[0].Rows[0].Height = 5;
            var opt = new C123SECTOPT();
            var dlg = new dlgSectOpt();
            dlg.Initialize(ref opt);
            Ui.Show(dlg, Ui.Do(f =>
            {
                Control rows = Tab(f, "tabRows", "usrRowTab");
                Ui.Get<ListView>(rows, "lstVisibleRows").Items[0].Selected = true;
                // After btnRemoveSection the rows page is looked up again, and the second row of
                // the next section is selected before Ok.
                Ui.Click(f, "btnRemoveSection");
                rows = Tab(f, "tabRows", "usrRowTab");
                Ui.Get<ListView>(rows, "lstVisibleRows").Items[1].Selected = true;
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();

            // 0+000 erased with its row shown; 0+020 keeps its row's height
            Assert.True(d.Sects[0].Erased);
            // Still 1, not the removed section's 5.
            Assert.Equal(1, d.Sects[1].Rows[0].Height);
        }
    }
}
