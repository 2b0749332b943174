using System.Linq;
using System.Windows.Forms;
using Inventory.CAD;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// The inventory window as 004's 123Inventary opens it (behind the licence check:
    /// RunFacade.PrepareForm and ShowDialog); "Zeichnen" hands the chosen objects to the CAD side.
    /// </summary>
    public class DrawTests
    {
        /// <summary> Loads network.xml, selects the first row of the master-data grid (H1), then runs action. </summary>
        static void WithH1Selected(FormMain form)
        {
            InventoryWindow.LoadFile(form, InventoryWindow.File("network.xml"));
            form.Tabs.SelectedTab = form.TabMain;
            form.DGVMain.CurrentCell = form.DGVMain[0, 0];
        }

        static void Choose(string button, string uncheck = null)
        {
            Ui.Answer("ObjectsSelection", f =>
            {
                if (uncheck != null)
                    ((CheckBox)f.Controls.Find(uncheck, true).Single()).Checked = false;
                ((Button)f.Controls.Find(button, true).Single()).PerformClick();
            });
        }

        [Fact]
        public void DrawHandsTheSelectedObjectsToCad()
        {
            InventoryWindow.Run(form =>
            {
                WithH1Selected(form);
                Choose("buttonSelectedObjects");
                Ui.Click(form, "Zeichnen");
            });

            Assert.Equal(InventoryAction.Update, RunFacade.PerformAction);
            var data = RunFacade.CadDrawingData;
            var h1 = data.Objects.Single();
            Assert.Equal("H1", h1.Abwasser.Objektbezeichnung);
            Assert.True(h1.IsObjectPipe);
            Assert.True(data.DrawGeometry);
            // The status tab's current object (H1, its first row) counts as selected status data.
            Assert.Equal("O", h1.Inspizierte.GetInspektionDirection());
            Assert.Null(RunFacade.ActiveForm);
        }

        /// <summary>
        /// "All objects": every master-data object, with the inspections of the status data; a kind
        /// unchecked in the dialog is drawn without them. Closing without drawing sets no action.
        /// </summary>
        [Fact]
        public void DrawAllObjectsWithTheirInspections()
        {
            InventoryWindow.Run(form =>
            {
                WithH1Selected(form);
                Choose("buttonAllObjects", uncheck: "checkBoxIncludeStatusShafts");
                Ui.Click(form, "Zeichnen");
            });

            var objects = RunFacade.CadDrawingData.Objects.ToDictionary(o => o.Abwasser.Objektbezeichnung);
            Assert.Equal(new[] { "H1", "L1", "S1", "S2" }, objects.Keys.OrderBy(k => k));
            Assert.Equal("O", objects["H1"].Inspizierte.GetInspektionDirection());
            Assert.Null(objects["S1"].Inspizierte);
            Assert.True(RunFacade.CadDrawingData.DrawDamages);

            InventoryWindow.Run(form => { });
            Assert.Equal(InventoryAction.None, RunFacade.PerformAction);
        }

        /// <summary> "Geometrie zuweisen" raises AssignGeometry with the selected pipes and shafts. </summary>
        [Fact]
        public void AssignGeometryRaisesTheEventWithTheSelection()
        {
            CAD.GeometryAssignment.Data.DataManagerEventArgs args = null;
            InventoryWindow.Run(form =>
            {
                WithH1Selected(form);
                Choose("buttonSelectedObjects");
                Ui.Click(form, "Geometrie zuweisen");
            }, a => args = a);

            Assert.Equal(new[] { "H1" }, args.Pipes.Select(p => p.Name));
            Assert.Empty(args.Shafts);
        }
    }
}
