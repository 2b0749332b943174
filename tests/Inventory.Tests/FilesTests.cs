using System.IO;
using System.Linq;
using System.Windows.Forms;
using Isybau2015;
using Xunit;

namespace Inventory.Tests
{
    /// <summary> ISYBAU files loaded into a project, recent files, autosave; export. </summary>
    public class FilesTests
    {
        [Fact]
        public void LoadsTwoFilesExportsAndAutosaves()
        {
            string network = InventoryWindow.File("network.xml"), second = InventoryWindow.File("second.xml");
            string export = Path.Combine(Ui.Dir, "export.xml");
            File.Delete(export);
            string[] files = null, mainRows = null;
            int mainAfterExport = 0;

            InventoryWindow.Run(form =>
            {
                InventoryWindow.LoadFile(form, network);
                InventoryWindow.LoadFile(form, second);
                files = form.FileView.DGVFiles.Rows.Cast<DataGridViewRow>().Take(2).Select(r => Path.GetFileName((string)r.Cells[0].Value) + (string)r.Cells[1].Value).ToArray();
                form.Tabs.SelectedTab = form.TabMain;
                mainRows = Enumerable.Range(0, form.DGVMain.RowCount).Select(i => (string)form.DGVMain[0, i].Value).ToArray();

                Ui.Answer("FileExportView", view =>
                {
                    Ui.AnswerFile(export);
                    Ui.AnswerMessageBox("OK");
                    Ui.Click(view, "Export");
                    view.Close();
                });
                Ui.Click(form, "Export...");
                mainAfterExport = Manager.Instance.IsybauManager.Files.Count;
            });

            // The second file was loaded last, so it is the most recent.
            Assert.Equal(new[] { "second.xml  Ja", "network.xml  Ja" }, files);
            // The grid shows the edges (the filter's first type) of the first master-data collective.
            Assert.Equal(new[] { "H1", "L1" }, mainRows);
            Assert.Equal(2, mainAfterExport);

            var exported = IsybauLoader.LoadFromXMLFile(export);
            Assert.Equal(new[] { "STA01", "STA02" }, exported.Datenkollektive.Stammdatenkollektiv.Select(s => s.Kennung));
            Assert.Equal(2, exported.Datenkollektive.Zustandsdatenkollektiv[0].InspizierteAbwassertechnischeAnlagens.Count);
            // On close the project was saved as the autosave.
            Assert.Equal(5, IsybauLoader.LoadFromXMLFile(InventoryWindow.Autosave).Datenkollektive.Stammdatenkollektiv.Sum(s => s.AbwassertechnischeAnlagen.Count));
        }
    
        /// <summary> The next start offers the autosave of the last session and loads it on Yes. </summary>
        [Fact]
        public void NextStartLoadsTheAutosave()
        {
            InventoryWindow.Run(form => InventoryWindow.LoadFile(form, InventoryWindow.File("network.xml")));
            string[] names = null;

            Ui.AnswerMessageBox("Yes");
            InventoryWindow.Run(form =>
            {
                for (int i = 0; i < 50 && Manager.Instance.IsybauManager.Identifikation == null; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                names = Manager.Instance.IsybauManager.Identifikation.Datenkollektive.Stammdatenkollektiv
                    .SelectMany(s => s.AbwassertechnischeAnlagen).Select(a => a.Objektbezeichnung).ToArray();
            }, keepAutosave: true);

            Assert.Equal(new[] { "H1", "L1", "S1", "S2" }, names);
        }
    }
}
