using System.Linq;
using System.Windows.Forms;
using C123GUI;
using C123Yard;
using C123Yard.Examples;
using Xunit;

namespace C123Dialogs.Tests
{
    /// <summary>015: cross-section quantities (dlg123QSElling): sums per axis group, null sections, billing positions.</summary>
    public class QuantitiesTests
    {
        /// <summary>
        /// Rows with fewer subitems than the column give "". Null sections and position rows rely
        /// on this.
        /// </summary>
        static string[] Column(ListView list, int column)
        {
            return list.Items.Cast<ListViewItem>().Select(i => i.SubItems.Count > column ? i.SubItems[column].Text : "").ToArray();
        }

        [Fact]
        public void AreaSumsWithANullSectionAndABillingPosition()
        {
            YardDrawing d = C123GuiModule.CreateDrawing();
            string[] totals = null, totalsWithNull = null, fill = null, positions = null;
            var opt = new C123SECTOPT();
            var dlg = new dlg123QSElling();
            dlg.Initialize(ref opt);
            Ui.Show(dlg,
                Ui.Do(f =>
                {
                    var rows = Ui.Get<ListView>(f, "lstQSectAreas");
                    totals = Column(rows, 8);
                    // This opens the null-section dialog, answered by the second action.
                    Ui.Click(f, "btnNullQSectsEdit");
                    totalsWithNull = Column(rows, 8);
                    // This opens the billing positions dialog (third action). Its btnNew opens the
                    // position edit (fourth action).
                    Ui.Click(f, "btnSummery");
                    var types = Ui.Get<ListBox>(f, "lstAreaTypes");
                    // Only Auftrag rows have values in column 8 while this type is chosen.
                    types.SelectedItem = "Auftrag";
                    fill = Column(rows, 8);
                    var pos = Ui.Get<ComboBox>(f, "cmbAreaPosition");
                    pos.SelectedIndex = pos.FindStringExact("2.20 Bodenauftrag");
                    // Switching away after choosing the position stores it on Auftrag, as the last
                    // assert checks.
                    types.SelectedItem = "Abtrag";
                    Ui.Click(f, "btnOk");
                }),
                Ui.Do(n =>
                {
                    Ui.Text(n, "txtStation", "60");
                    Ui.Get<ComboBox>(n, "cmbAreaTypes").SelectedItem = "Abtrag";
                    Ui.Click(n, "btnNew");
                    Ui.Click(n, "btnOk");
                }),
                Ui.Do(p =>
                {
                    Ui.Click(p, "btnNew");
                    positions = Column(Ui.Get<ListView>(p, "lstAccountPos"), 0);
                    Ui.Click(p, "btnOk");
                }),
                Ui.Do(e =>
                {
                    Ui.Text(e, "txtPosNr", "2.20");
                    Ui.Text(e, "txtPosDescr", "Bodenauftrag");
                    Ui.Click(e, "btnOk");
                }));
            Ui.ThrowErrors();

            // Abtrag 10, 12, 14 m² at stations 0, 20, 40: (10 + 12) / 2 * 20 = 220, + (12 + 14) / 2 * 20 = 480
            Assert.Equal(new[] { "0.000", "220.000", "480.000" }, totals);
            // a null section at 60 ends the cut: + (14 + 0) / 2 * 20
            Assert.Equal(new[] { "0.000", "220.000", "480.000", "620.000" }, totalsWithNull);
            // Auftrag only at 20 and 40 (4 m² each); the first section and the null section of Abtrag are listed, not counted
            Assert.Equal(new[] { "", "0.000", "80.000", "" }, fill);
            // each position, then its area types
            Assert.Equal(new[] { "1.10", "", "2.20" }, positions);
            AxisGroupData g = d.AxisGroups[0];
            // The null section made in the second dialog is kept under its station, 60.
            Assert.Equal(60, g.NullQSects.Single().Key);
            Assert.Contains("2.20|Bodenauftrag", g.AccountPositions);
            Assert.Equal("2.20", g.AreaTypes.Single(t => t.Name == "Auftrag").AccountPos);
        }
    }
}
