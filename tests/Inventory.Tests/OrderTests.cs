using System.IO;
using System.Linq;
using System.Windows.Forms;
using Isybau2015;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// An order (Auftrag) with its measure's location data and material values, edited for
    /// the object chosen in the master-data grid ("Auftrag..."), and saved with the export.
    /// </summary>
    public class OrderTests
    {
        /// <summary> Selects H1 in the master-data grid and opens the order for it. </summary>
        static void OrderForH1(FormMain form, bool existingOrder, params (string box, string text)[] fields)
        {
            form.Tabs.SelectedTab = form.TabMain;
            form.DGVMain.CurrentCell = form.DGVMain[0, 0];
            Ui.Answer("ObjectSelectionView", view =>
            {
                Ui.Answer("OrderEditView", editor =>
                {
                    foreach (var (box, text) in fields)
                        editor.Controls.Find(box, true).Single().Text = text;
                    Ui.Click(editor, "OK");
                });
                Ui.All<RadioButton>(view).Single(r => r.Text == (existingOrder ? "Bestehender Auftrag" : "Neuer Auftrag")).Checked = true;
                Ui.Click(view, "OK");
            });
            Ui.Click(form, "Auftrag...");
        }

        [Fact]
        public void OrderForTheChosenObjectIsSavedInTheExport()
        {
            string export = Path.Combine(Ui.Dir, "orders.xml");
            File.Delete(export);

            InventoryWindow.Run(form =>
            {
                InventoryWindow.LoadFile(form, InventoryWindow.File("network.xml"));
                OrderForH1(form, false, ("Auftragsbezeichnung", "Inliner 2027"), ("Auftragnehmer", "Kanalbau GmbH"),
                    ("StationierungAnfang", "1.5"), ("StationierungEnde", "12.5"), ("MaterialPrimaer", "GFK"));

                Ui.Answer("FileExportView", view =>
                {
                    Ui.AnswerFile(export);
                    Ui.AnswerMessageBox("OK");
                    Ui.Click(view, "Export");
                    view.Close();
                });
                Ui.Click(form, "Export...");
            });

            var stamm = IsybauLoader.LoadFromXMLFile(export).Datenkollektive.Stammdatenkollektiv[0];
            var order = stamm.Auftrags.Single();
            Assert.Equal(("Inliner 2027", "Kanalbau GmbH", 1), (order.Auftragsbezeichnung, order.Auftragnehmer, order.Auftragskennung));
            var measure = stamm.AbwassertechnischeAnlagen.Single(a => a.Objektbezeichnung == "H1").Sanierung.Massnahmes.Single();
            Assert.Equal((1.5, 12.5, "GFK"), (measure.Lagedaten.StationierungAnfang, measure.Lagedaten.StationierungEnde, measure.Materialkennwerte.MaterialPrimaer));
            Assert.False(measure.Lagedaten.PositionVonIsSet);
            Assert.Null(stamm.AbwassertechnischeAnlagen.Single(a => a.Objektbezeichnung == "L1").Sanierung);
        }

        /// <summary>
        /// A second order for the same object into the existing order: no new order, the object's
        /// measure is updated in place; unparsable numbers keep the old value, an order code that is
        /// not a number unsets it; cancelling the object choice changes nothing.
        /// </summary>
        [Fact]
        public void ExistingOrderUpdatesTheObjectsMeasure()
        {
            Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektiv stamm = null;
            int ordersAfterCancel = 0;
            InventoryWindow.Run(form =>
            {
                InventoryWindow.LoadFile(form, InventoryWindow.File("network.xml"));
                stamm = Manager.Instance.IsybauManager.Identifikation.Datenkollektive.Stammdatenkollektiv[0];
                OrderForH1(form, false, ("Auftragsbezeichnung", "A"), ("StationierungAnfang", "2"), ("MaterialPrimaer", "GFK"));
                OrderForH1(form, true, ("Auftragskennung", "12a"), ("StationierungAnfang", "abc"), ("MaterialVerbund1", "PE"));

                Ui.Answer("ObjectSelectionView", view => Ui.Click(view, "Abbrechen"));
                Ui.Click(form, "Auftrag...");
                ordersAfterCancel = stamm.Auftrags.Count;
            });

            var order = stamm.Auftrags.Single();
            Assert.Equal(1, ordersAfterCancel);
            Assert.False(order.AuftragskennungIsSet);
            var measure = stamm.AbwassertechnischeAnlagen.Single(a => a.Objektbezeichnung == "H1").Sanierung.Massnahmes.Single();
            Assert.Equal((2.0, "GFK", "PE"), (measure.Lagedaten.StationierungAnfang, measure.Materialkennwerte.MaterialPrimaer, measure.Materialkennwerte.MaterialVerbund1));
        }
    }
}
