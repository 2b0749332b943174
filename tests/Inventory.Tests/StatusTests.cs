using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;
using Xunit;

namespace Inventory.Tests
{
    /// <summary> The status-data tab (inspections, states, photos, classes) and the shaft inspection status. </summary>
    public class StatusTests
    {
        static string[] Column(DataGridView grid, string column) => Enumerable.Range(0, grid.RowCount).Select(i => grid[column, i].Value as string).ToArray();

        static void Click(DataGridView grid, string column, int row)
        {
            // OnCellClick is protected, so it is raised through reflection with the column found
            // by name.
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(grid.Columns[column].Index, row) });
        }

        [Fact]
        public void StatusTabShowsStatesPhotoAndClasses()
        {
            string photo = Path.Combine(Ui.Dir, "bab.jpg");
            // A 40 x 30 image, so the size shown later proves this very file was displayed.
            using (var image = new Bitmap(40, 30))
                image.Save(photo, ImageFormat.Jpeg);
            string[] pipes = null, types = null, codes = null, classesBefore = null, classesAfter = null, manual = null, shafts = null, shaftCodes = null;
            Size shown = Size.Empty;

            InventoryWindow.Run(form =>
            {
                // Set before loading so the photo written to Ui.Dir is looked up there.
                View.MediaDisplayControl.MediaManager.Instance.MediaFolder = Ui.Dir;
                InventoryWindow.LoadFile(form, InventoryWindow.File("network.xml"));
                form.Tabs.SelectedTab = form.TabStatus;
                var view = form.StatusDataView;
                pipes = Column(view.DGVLeft, "ZusInspObjektbezeichnung");
                types = Column(view.DGVLeft, "ZusInspAnlagentyp");
                codes = Column(view.DGVRightPipe, "InspRZusInspektionsKode");
                classesBefore = Column(view.DGVRightPipe, "RZusKlasDichSKDeAuto");

                // Row 1 is the BAB state.
                Click(view.DGVRightPipe, "InspRZusFotodatei", 1);
                // Lets the media window open before OpenForms is searched for it.
                Application.DoEvents();
                var media = Application.OpenForms.OfType<View.StatusDataControl.MediaDisplay.MediaDisplayView>().Single();
                shown = media.PictureBoxForImage.Image.Size;

                // The damage calculator on the selected object (H1): its classes come back into the
                // grid, the manual class the user typed stays.
                view.DGVLeft["RohrBewKlasseManuell", 0].Value = "2";
                // Both answers are registered before the button press that shows them.
                Ui.Answer("ObjectsSelection", f => Ui.Click(f, "OK"));
                Ui.Answer<ZustandsDataLoad.MainForm>(f => f.Close());
                view.ButtonDamageCalculation.PerformClick();
                classesAfter = Column(view.DGVRightPipe, "RZusKlasDichSKDeAuto");
                manual = Column(view.DGVLeft, "RohrBewKlasseManuell").Concat(Column(view.DGVLeft, "RohrBewKlasseAutomatisch")).ToArray();

                form.GlobalFilter.ComboBoxType.SelectedIndex = 5; // Knoten
                shafts = Column(view.DGVLeft, "ZusInspObjektbezeichnung");
                // Pipe types come first, then shaft types, matching "Haltung", "Schacht".
                types = types.Concat(Column(view.DGVLeft, "ZusInspAnlagentyp")).ToArray();
                // Code-list columns show the code; their list gives its text.
                types = types.Select(code => ((View.DataGridViewColumns.DataGridViewComboBoxCustomColumn)view.DGVLeft.Columns["ZusInspAnlagentyp"]).GetDataSource()
                    .Rows.Cast<System.Data.DataRow>().FirstOrDefault(r => (string)r[0] == code)?[1] as string).ToArray();
                view.DGVLeft.CurrentCell = view.DGVLeft["ZusInspObjektbezeichnung", 0]; // the user picks S1
                shaftCodes = Column(view.DGVRightShaft, "InspKZusInspektionsKode");
            });

            Assert.Equal(new[] { "H1" }, pipes);
            Assert.Equal(new[] { "Haltung", "Schacht" }, types);
            Assert.Equal(new[] { "BCD", "BAB", "BCE" }, codes);
            // Empty class cells may hold null, so null is compared as "".
            Assert.Equal(new[] { "", "", "" }, classesBefore.Select(c => c ?? ""));
            Assert.Equal(new Size(40, 30), shown);
            Assert.Equal(new[] { "", "3", "" }, classesAfter.Select(c => c ?? ""));
            // Manual class of H1 first, then the automatic one; the typed "2" stays while the
            // calculation gives "3".
            Assert.Equal(new[] { "2", "3" }, manual);
            Assert.Equal(new[] { "S1" }, shafts);
            Assert.Equal(new[] { "DAB" }, shaftCodes);
        }

        /// <summary> A status entered for a selected shaft becomes a shaft inspection of the status data. </summary>
        [Fact]
        public void ShaftInspectionStatusForTheSelectedShaft()
        {
            InspizierteAbwassertechnischeAnlagen created = null;
            InventoryWindow.Run(form =>
            {
                InventoryWindow.LoadFile(form, InventoryWindow.File("network.xml"));
                form.GlobalFilter.ComboBoxType.SelectedIndex = 5; // Knoten
                form.Tabs.SelectedTab = form.TabMain;
                form.DGVMain.CurrentCell = form.DGVMain[0, 1]; // S2
                Ui.Answer("ShaftStatusView", dialog =>
                {
                    var view = (View.ShaftInspectionStatus.IShaftStatusView)dialog;
                    // The time part is given on purpose; the stored inspection date is expected at
                    // midnight.
                    view.Date.Value = new DateTime(2020, 3, 4, 10, 30, 0);
                    view.Comment = "Deckel lose";
                    Ui.Click(dialog, "Weiter");
                });
                Ui.Click(form, "Schachtinspektion");
                // The new shaft inspection is expected in the first status collective.
                created = Manager.Instance.IsybauManager.Identifikation.Datenkollektive.Zustandsdatenkollektiv[0]
                    .InspizierteAbwassertechnischeAnlagens.Single(i => i.Objektbezeichnung == "S2");
            });

            Assert.Equal("Deckel lose", created.OptischeInspektion.Bemerkung);
            Assert.Equal(new DateTime(2020, 3, 4), created.OptischeInspektion.Inspektionsdatum);
        }

        /// <summary> A date the shaft was already inspected on is refused; only the corrected one is taken. </summary>
        [Fact]
        public void ShaftInspectionStatusRefusesAnInspectedDate()
        {
            DateTime[] dates = null;
            InventoryWindow.Run(form =>
            {
                InventoryWindow.LoadFile(form, InventoryWindow.File("network.xml"));
                form.GlobalFilter.ComboBoxType.SelectedIndex = 5; // Knoten
                form.Tabs.SelectedTab = form.TabMain;
                form.DGVMain.CurrentCell = form.DGVMain[0, 0]; // S1, inspected on 2016-05-04
                Ui.Answer("ShaftStatusView", dialog =>
                {
                    var view = (View.ShaftInspectionStatus.IShaftStatusView)dialog;
                    // The first Weiter is refused and the dialog stays open, so the date can be
                    // corrected and sent again.
                    view.Date.Value = new DateTime(2016, 5, 4, 9, 0, 0);
                    Ui.Click(dialog, "Weiter");
                    view.Date.Value = new DateTime(2020, 3, 4, 9, 0, 0);
                    Ui.Click(dialog, "Weiter");
                });
                Ui.Click(form, "Schachtinspektion");
                dates = Manager.Instance.IsybauManager.Identifikation.Datenkollektive.Zustandsdatenkollektiv[0]
                    .InspizierteAbwassertechnischeAnlagens.Where(i => i.Objektbezeichnung == "S1").Select(i => i.OptischeInspektion.Inspektionsdatum).ToArray();
            });

            // Only the existing date and the corrected one; the refused date adds no inspection.
            Assert.Equal(new[] { new DateTime(2016, 5, 4), new DateTime(2020, 3, 4) }, dates);
        }

        /// <summary> The objects clicked in the master-data grid are selected in the status tab when it opens. </summary>
        [Fact]
        public void StatusTabSelectsTheObjectClickedInTheMasterData()
        {
            string[] afterL1 = null, afterH1 = null;
            InventoryWindow.Run(form =>
            {
                InventoryWindow.LoadFile(form, InventoryWindow.File("network.xml"));
                var left = form.StatusDataView.DGVLeft;
                string[] ClickAndShowStatus(int row)
                {
                    form.Tabs.SelectedTab = form.TabMain;
                    // Mouse down and up go 5 pixels inside the cell's display rectangle, so the
                    // grid handles them as a click on that row.
                    var cell = form.DGVMain.GetCellDisplayRectangle(0, row, false);
                    var mouse = new MouseEventArgs(MouseButtons.Left, 1, cell.X + 5, cell.Y + 5, 0);
                    typeof(DataGridView).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form.DGVMain, new object[] { mouse });
                    typeof(DataGridView).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form.DGVMain, new object[] { mouse });
                    form.Tabs.SelectedTab = form.TabStatus;
                    return left.SelectedCells.Cast<DataGridViewCell>().Select(c => left[0, c.RowIndex].Value as string).ToArray();
                }
                // L1 first, then H1, so H1's selection cannot be left over from an earlier click.
                afterL1 = ClickAndShowStatus(1);
                afterH1 = ClickAndShowStatus(0);
            });

            // L1 has no inspection: nothing is selected in the status tab (H1, its only pipe, is not).
            Assert.Empty(afterL1);
            Assert.Equal(new[] { "H1" }, afterH1);
        }
    }
}
