using System.Linq;
using System.Windows.Forms;
using C123Yard;
using C123Yard.Examples;
using WELBEBEX;
using Xunit;

namespace C123Dialogs.Tests
{
    /// <summary>009: the interval sources of the height labels; browsing and multi-selecting areas in the area options.</summary>
    public class IntervalLabelsAndAreaBrowsingTests
    {
        [Fact]
        public void HeightLabelsAtTheStationAndLineIntervals()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            // the line picked along axis 1 from station 10 to 90
            Ui.Show(new Dlg123AXKOTE(new ComManager(), new[] { 10.0, 0, 0, 90, 0, 0 }), Ui.Do(f =>
            {
                var cmbBlocks = Ui.Get<ComboBox>(f, "cmbBlocks");
                cmbBlocks.SelectedIndex = cmbBlocks.FindStringExact("KOTE");
                var functions = Ui.Get<ListBox>(f, "lstAttributeFunctions");
                // Every attribute function gets a choice. Station goes to STATION, the rest to the
                // first attribute.
                for (int i = 0; i < functions.Items.Count; i++)
                {
                    functions.SelectedIndex = i;
                    var cmb = Ui.Get<ComboBox>(f, "cmbAttributes");
                    cmb.SelectedIndex = functions.Items[i].ToString() == "Station" ? cmb.FindStringExact("STATION") : 0;
                    // Precision index 2 gives the two decimals of "20.00".
                    Ui.Get<ComboBox>(f, "cmbPrecision").SelectedIndex = 2;
                }
                var sources = Ui.Get<CheckedListBox>(f, "clbSource");
                var intervals = new[] { new[] { "An Stationsintervall", "25" }, new[] { "An Intervall auf der Linie/Polylinie", "20" } };
                foreach (string[] source in intervals)
                {
                    sources.SelectedIndex = sources.FindStringExact(source[0]);
                    sources.SetItemChecked(sources.SelectedIndex, true);
                    // The interval box must be enabled for the source just checked, or its value
                    // would not be typed in.
                    Assert.True(Ui.Get<TextBox>(f, "txtInterval").Enabled);
                    Ui.Text(f, "txtInterval", source[1]);
                }
                Ui.Get<ComboBox>(f, "cmbOffsetType").SelectedIndex = 0;
                Ui.Text(f, "txtStartStation", "10");
                Ui.Text(f, "txtEndStation", "90");
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();

            // These are the multiples of 25 and of 20 between 10 and 90, merged in station order.
            // The range ends 10 and 90 themselves get no label.
            Assert.Equal(new[] { "20.00", "25.00", "40.00", "50.00", "60.00", "75.00", "80.00" },
                d.BlockRefs.Where(r => r.Block == "KOTE").Select(r => r.Attributes["STATION"]));
        }

        [Fact]
        public void ArrowMovesTheSelectionToTheNextArea()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            // The prefix marks Fläche 1. The last assert shows it stays with Fläche 1 after the
            // selection moves on.
            d.AreaProofs[0].AreaValuePrefix = "F=";
            string shown = null;
            Ui.Show(WelbebexModule.Dialog("flaecheopt", new ComManager()), Ui.Do(f =>
            {
                Ui.Click(f, "btnNextArea");
                shown = Ui.Get<ListBox>(f, "lstAreas").SelectedIndices.Count + " " + Ui.Get<TextBox>(f, "txtDescription").Text;
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();

            // After the arrow exactly one area is selected, and the form shows the second one.
            Assert.Equal("1 Fläche 2", shown);
            Assert.Equal("Fläche 1 F= Fläche 2", string.Join(" ", d.AreaProofs.Select(a => a.Description + (a.AreaValuePrefix.Length > 0 ? " " + a.AreaValuePrefix : ""))));
        }

        [Fact]
        public void PointsTabOfTwoAreasChangesNeither()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            // A start index of 5 differs from the default 1, so any write-back from the vertices
            // tab would show.
            d.AreaProofs[0].StartIndex = 5;
            Ui.Show(WelbebexModule.Dialog("flaecheopt", new ComManager()), Ui.Do(f =>
            {
                Ui.Get<TabControl>(f, "tabMain").SelectedTab = Ui.Get<TabPage>(f, "tabVertices");
                // With two areas selected, OK must leave both start indices and both closed flags
                // as they were.
                Ui.Get<ListBox>(f, "lstAreas").SetSelected(1, true);
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();

            Assert.True(d.AreaProofs.All(a => a.Closed));
            Assert.Equal(new[] { 5, 1 }, d.AreaProofs.Select(a => a.StartIndex));
        }

        /// <summary>Ctrl+click on the only selected area (Fläche 1, second in the list sorted by SortIndex) keeps it selected.</summary>
        [Fact]
        public void DeselectingTheOnlySelectedArea()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            // SortIndex -1 lists Fläche 3 first, so Fläche 1 (the one selected) sits at index 1.
            d.AddAreaProof("Fläche 3", 40, 0, 50, 0, 50, 10).SortIndex = -1;
            string shown = null;
            Ui.Show(WelbebexModule.Dialog("flaecheopt", new ComManager()), Ui.Do(f =>
            {
                var areas = Ui.Get<ListBox>(f, "lstAreas");
                // Deselecting the only selected area must not leave the list empty.
                areas.SetSelected(1, false);
                shown = string.Join(" ", areas.SelectedItems.Cast<object>()) + " / " + Ui.Get<TextBox>(f, "txtDescription").Text;
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();

            Assert.Equal("Fläche 1 / Fläche 1", shown);
        }

        /// <summary>Erase with two areas selected: the first is erased, the other is shown alone and takes the edits.</summary>
        [Fact]
        public void ErasingOneOfTwoSelectedAreas()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            Ui.Show(WelbebexModule.Dialog("flaecheopt", new ComManager()), Ui.Do(f =>
            {
                // Area 2 is added to the selection of area 1.
                Ui.Get<ListBox>(f, "lstAreas").SetSelected(1, true);
                Ui.Click(f, "btnErase");
                Ui.Text(f, "txtDescription", "Fläche 2a");
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();

            Assert.Equal("Fläche 1 gelöscht, Fläche 2a", string.Join(", ", d.AreaProofs.Select(a => a.Description + (a.Erased ? " gelöscht" : ""))));
        }

        /// <summary>Two areas selected in the list (sorted by SortIndex, not by index) exported into one file.</summary>
        [Fact]
        public void ExportOfTwoSelectedAreas()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            // The list runs Fläche 3, Fläche 1, Fläche 2, so index 0 is Fläche 3 while Fläche 1 is
            // already selected.
            d.AddAreaProof("Fläche 3", 40, 0, 50, 0, 50, 10).SortIndex = -1;
            string file = System.IO.Path.Combine(Ui.Dir, "Nachweis.txt");
            System.IO.File.Delete(file);
            Ui.Show(WelbebexModule.Dialog("flaecheopt", new ComManager()), Ui.Do(f =>
            {
                // the list: Fläche 3, Fläche 1, Fläche 2
                var areas = Ui.Get<ListBox>(f, "lstAreas");
                areas.SetSelected(0, true);
                Ui.Click(f, "btnExport");
                Ui.Click(f, "btnOk");
            }), file);
            Ui.ThrowErrors();

            // These are the areas in list order. Fläche 3 is the triangle (40,0) (50,0) (50,10):
            // 10 * 10 / 2 = 50. Only lines starting with "Fl" are compared.
            Assert.Equal(new[] { "Flächennachweis: Fläche 3", "Fläche: 50.00", "Flächennachweis: Fläche 1", "Fläche: 100.00" },
                System.IO.File.ReadAllLines(file).Where(l => l.StartsWith("Fl")));
        }
    }
}
