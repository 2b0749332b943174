using System.IO;
using System.Linq;
using System.Windows.Forms;
using C123Yard;
using C123Yard.Examples;
using Interop.C123YardXRXLib;
using WELBEBEX;
using Xunit;

namespace C123Dialogs.Tests
{
    /// <summary>009: axis options (CDlg123AXOPT): general data, road widths and cross slopes with their files.</summary>
    public class AxisOptionsTests
    {
        [Fact]
        public void GeneralDataAndWidthsAndSlopesThroughTheirFiles()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            string widthsOut = Path.Combine(Ui.Dir, "achse.WDH"), widthsIn = Path.Combine(Ui.Dir, "neu.WDH");
            string slopesOut = Path.Combine(Ui.Dir, "achse.QNG"), slopesIn = Path.Combine(Ui.Dir, "neu.QNG");
            File.Delete(widthsOut);
            File.Delete(slopesOut);
            File.WriteAllLines(widthsIn, new[] { "Neu", "L 0 2.75 1", "L 120 4 5", "L 50 3.25 1", "R 0 3 1" });
            File.WriteAllLines(slopesIn, new[] { "Neu", "L 0 0.025", "L 60 0.04" });

            var dlg = new CDlg123AXOPT(new ComManager());
            Ui.Show(dlg, Ui.Do(f =>
            {
                Ui.Text(f, "txtDescription", "Hauptachse");
                Ui.Text(f, "txtRefStation", "10");
                Ui.Get<CheckBox>(f, "chkDraw2dEdge").Checked = true;
                var tabs = Ui.Get<TabControl>(f, "tabMain");
                tabs.SelectedTab = Ui.Get<TabPage>(f, "tabWidth");
                Control widths = Ui.Get<Control>(f, "usrWidths");
                Ui.Click(widths, "buttonExport");
                Ui.Click(widths, "buttonImport");
                tabs.SelectedTab = Ui.Get<TabPage>(f, "tabXSlope");
                Control slopes = Ui.Get<Control>(f, "usrCrossSlopes");
                Ui.Click(slopes, "buttonExport");
                Ui.Click(slopes, "buttonImport");
                Ui.Click(f, "btnOk");
            }), widthsOut, widthsIn, slopesOut, slopesIn);
            Ui.ThrowErrors();

            AxisData a = d.Axes[0];
            Assert.Equal("Hauptachse", a.Description);
            Assert.Equal(10, a.StartStation);
            Assert.True(a.Draw2dEdges);
            Assert.Equal(new[] { "Hauptachse", "L 0 3 1", "L 200 3.5 1", "R 0 3 1", "R 200 3.5 1" }, File.ReadAllLines(widthsOut));
            Assert.Equal(new[] { "0 2.75 1", "50 3.25 1", "120 4 5" }, a.Widths[0].Select(v => string.Join(" ", v)));
            Assert.Equal(new[] { "0 3 1" }, a.Widths[1].Select(v => string.Join(" ", v)));
            Assert.Equal(new[] { "Hauptachse", "L 0 0.025 0", "L 100 0.025 0", "R 0 -0.025 0", "R 100 -0.025 0" }, File.ReadAllLines(slopesOut));
            Assert.Equal(new[] { "0 0.025", "60 0.04" }, a.Slopes[0].Select(v => string.Join(" ", v)));
            Assert.Equal(2, a.Slopes[1].Count);
        }

        /// <summary>A mistyped width left in its box is not taken; the next edit still is.</summary>
        [Fact]
        public void MistypedWidthThenAnEdit()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            Ui.Show(new CDlg123AXOPT(new ComManager()), Ui.Do(f =>
            {
                Ui.Get<TabControl>(f, "tabMain").SelectedTab = Ui.Get<TabPage>(f, "tabWidth");
                Control widths = Ui.Get<Control>(f, "usrWidths");
                Ui.Get<CUsrStationValueList>(widths, "lstLeftWidth").SelectedIndex = 0;
                Ui.Text(widths, "txtValue", "abc");
                Ui.Get<TextBox>(widths, "txtStation").Focus();
                Ui.Text(widths, "txtValue", "2.25");
                Ui.Get<TextBox>(widths, "txtStation").Focus();
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();

            Assert.Equal(new[] { "0 2.25 1", "200 3.5 1" }, d.Axes[0].Widths[0].Select(v => string.Join(" ", v)));
        }

        /// <summary>The current axis deleted: the dialog goes on with the axis the drawing makes current, which takes the edits.</summary>
        [Fact]
        public void DeletedAxisLeavesAnotherCurrent()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            short erased = d.CurrentAxis;
            Ui.Show(new CDlg123AXOPT(new ComManager()), Ui.Do(f =>
            {
                Ui.Click(f, "btnDelete");
                Ui.Text(f, "txtDescription", "Umbenannt");
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();

            Assert.True(d.Axis(erased).Erased);
            Assert.Equal("Umbenannt", d.Axes.Single(a => !a.Erased).Description);
        }

        /// <summary>Slopes edited on the left only (the right mirrors them): a station moved past the next vertex.</summary>
        [Fact]
        public void MirroredSlopeStationMovedPastTheNextVertex()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            AxisData a = d.Axes[0];
            a.Slopes[0].Insert(1, new[] { 50.0, 0.03 });
            a.Slopes[1].Insert(1, new[] { 50.0, -0.03 });
            a.CrossSlopeEditMode = ERoadCrossSlopeEditMode.eOnlyLeft;
            Ui.Show(new CDlg123AXOPT(new ComManager()), Ui.Do(f =>
            {
                Ui.Get<TabControl>(f, "tabMain").SelectedTab = Ui.Get<TabPage>(f, "tabXSlope");
                Control slopes = Ui.Get<Control>(f, "usrCrossSlopes");
                Ui.Get<CUsrStationValueList>(slopes, "lstLeftXSlope").SelectedIndex = 0;
                Ui.Text(slopes, "txtStation", "75");
                Ui.Get<TextBox>(slopes, "txtValue").Focus();
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();

            // the vertex at 0 (2.5 %) goes to 75, after the one at 50, on both sides
            Assert.Equal(new[] { "50 0.03", "75 0.025", "100 0.025" }, a.Slopes[0].Select(v => string.Join(" ", v)));
            Assert.Equal(new[] { "50 -0.03", "75 -0.025", "100 -0.025" }, a.Slopes[1].Select(v => string.Join(" ", v)));
        }

        /// <summary>Slopes edited on the left only: a station picked past the next vertex.</summary>
        [Fact]
        public void MirroredSlopeStationPickedPastTheNextVertex()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            AxisData a = d.Axes[0];
            a.Slopes[0].Insert(1, new[] { 50.0, 0.03 });
            a.Slopes[1].Insert(1, new[] { 50.0, -0.03 });
            a.CrossSlopeEditMode = ERoadCrossSlopeEditMode.eOnlyLeft;
            d.Picks.Enqueue(new[] { 75.0, 3 });
            Ui.Show(new CDlg123AXOPT(new ComManager()), Ui.Do(f =>
            {
                Ui.Get<TabControl>(f, "tabMain").SelectedTab = Ui.Get<TabPage>(f, "tabXSlope");
                Control slopes = Ui.Get<Control>(f, "usrCrossSlopes");
                Ui.Get<CUsrStationValueList>(slopes, "lstLeftXSlope").SelectedIndex = 0;
                Ui.Click(slopes, "btnPickCoords");
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();

            // the vertex at 0 (2.5 %) goes to 75, after the one at 50, on both sides
            Assert.Equal(new[] { "50 0.03", "75 0.025", "100 0.025" }, a.Slopes[0].Select(v => string.Join(" ", v)));
            Assert.Equal(new[] { "50 -0.03", "75 -0.025", "100 -0.025" }, a.Slopes[1].Select(v => string.Join(" ", v)));
        }

        /// <summary>A slope added through the import's interface on the right while a left vertex is selected.</summary>
        [Fact]
        public void SlopeAddedWithItsStationData()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            Ui.Show(new CDlg123AXOPT(new ComManager()), Ui.Do(f =>
            {
                Ui.Get<TabControl>(f, "tabMain").SelectedTab = Ui.Get<TabPage>(f, "tabXSlope");
                var slopes = Ui.Get<CUsrTabCrossSlope>(f, "usrCrossSlopes");
                Ui.Get<CUsrStationValueList>(slopes, "lstLeftXSlope").SelectedIndex = 0;
                slopes.AddSlope(new WELBEBEX.Export.StationData { Station = 50, Value = -0.03 }, WELBEBEX.ExportImport.Core.Side.Right);
                Ui.Click(f, "btnOk");
            }));
            Ui.ThrowErrors();

            Assert.Equal(new[] { "0 0.025", "100 0.025" }, d.Axes[0].Slopes[0].Select(v => string.Join(" ", v)));
            Assert.Equal(new[] { "0 -0.025", "50 -0.03", "100 -0.025" }, d.Axes[0].Slopes[1].Select(v => string.Join(" ", v)));
        }

        /// <summary>A slope file whose stations begin after the axis' first vertex (here at 10 on an axis from 0).</summary>
        [Fact]
        public void SlopeFileBeginningAfterTheFirstVertex()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            string slopesIn = Path.Combine(Ui.Dir, "ab10.QNG");
            File.WriteAllLines(slopesIn, new[] { "Ab 10", "L 10 0.02", "L 60 0.04", "L 80 0.01" });
            Ui.Show(new CDlg123AXOPT(new ComManager()), Ui.Do(f =>
            {
                Ui.Get<TabControl>(f, "tabMain").SelectedTab = Ui.Get<TabPage>(f, "tabXSlope");
                Ui.Click(Ui.Get<Control>(f, "usrCrossSlopes"), "buttonImport");
                Ui.Click(f, "btnOk");
            }), slopesIn);
            Ui.ThrowErrors();

            Assert.Equal(new[] { "10 0.02", "60 0.04", "80 0.01" }, d.Axes[0].Slopes[0].Select(v => string.Join(" ", v)));
        }
    }
}
