using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Inventory.Tests
{
    /// <summary> The documents of an object (copied into the object's folder under the documents folder). </summary>
    public class DocumentsTests
    {
        [Fact]
        public void DocumentsAreAddedToTheObjectAndRemoved()
        {
            // The folder is emptied and recreated so a copy left by an earlier run cannot make
            // File.Exists(copied) pass.
            string docs = Path.Combine(Ui.Dir, "docs");
            if (Directory.Exists(docs)) Directory.Delete(docs, true);
            Directory.CreateDirectory(docs);
            // The documents folder the user chose last time (user setting).
            var settings = typeof(FormMain).Assembly.GetType("Inventory.Properties.Settings");
            var defaults = settings.GetProperty("Default").GetValue(null);
            // The setting is set through reflection to the test folder, so the copy lands under
            // docs and not in the user's documents folder.
            settings.GetProperty("LastDocumentsDirectory").SetValue(defaults, docs);
            string plan = Path.Combine(Ui.Dir, "plan.pdf");
            File.WriteAllText(plan, "plan");
            string[] listed = null;
            // Both start at -1 so the asserts fail if the dialog handler never runs.
            int rowsAfterRemove = -1, documentsAfterRemove = -1;
            // The copy is expected under the object's folder, then the typed name "Sanierung",
            // then the ticked date 2020-02-01 written as 01.02.2020.
            string copied = Path.Combine(docs, "Sewage", "Mitte_Hauptstrasse", "H1", "Haltung", "Sanierung", "01.02.2020", "plan.pdf");
            bool existed = false;

            InventoryWindow.Run(form =>
            {
                InventoryWindow.LoadFile(form, InventoryWindow.File("network.xml"));
                form.Tabs.SelectedTab = form.TabMain;
                form.DGVMain.CurrentCell = form.DGVMain[0, 0]; // H1
                // Answers are registered before the click that opens the dialog; the Dokumente
                // click comes last.
                Ui.Answer("DocumentsView", view =>
                {
                    var grid = Ui.All<DataGridView>(view).Single();
                    Ui.Answer("AddDocumentsView", add =>
                    {
                        Ui.AnswerFile(plan);
                        Ui.Click(add, "Dateien...");
                        Ui.All<TextBox>(add).Single().Text = "Sanierung";
                        Ui.All<CheckBox>(add).Single(c => c.Text == "Datum").Checked = true;
                        Ui.All<DateTimePicker>(add).Single().Value = new System.DateTime(2020, 2, 1);
                        Ui.Click(add, "OK");
                    });
                    Ui.Click(view, "Hinzufügen...");
                    listed = grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[1].Value).ToArray();
                    // Checked inside the dialog, before Entfernen deletes the copy again.
                    existed = File.Exists(copied);

                    grid.CurrentCell = grid[0, 0];
                    Ui.Click(view, "Entfernen");
                    rowsAfterRemove = grid.RowCount;
                    // Read from the loaded model as well as the grid, so removal from the object
                    // itself is checked, not only the display.
                    documentsAfterRemove = Manager.Instance.IsybauManager.Identifikation.Datenkollektive.Stammdatenkollektiv[0].AbwassertechnischeAnlagen[0].Dokuments.Count;
                    view.Close();
                });
                Ui.Click(form, "Dokumente...");
            });

            Assert.Equal(new[] { "plan.pdf 01.02.2020" }, listed);
            Assert.True(existed);
            Assert.Equal(0, rowsAfterRemove);
            Assert.Equal(0, documentsAfterRemove);
            Assert.False(File.Exists(copied));
        }

        /// <summary> A document whose folder was deleted on disk is still removed from the object. </summary>
        [Fact]
        public void DocumentWithoutItsFolderIsRemoved()
        {
            string docs = Path.Combine(Ui.Dir, "docs");
            if (Directory.Exists(docs)) Directory.Delete(docs, true);
            Directory.CreateDirectory(docs);
            var settings = typeof(FormMain).Assembly.GetType("Inventory.Properties.Settings");
            settings.GetProperty("LastDocumentsDirectory").SetValue(settings.GetProperty("Default").GetValue(null), docs);
            string plan = Path.Combine(Ui.Dir, "plan.pdf");
            File.WriteAllText(plan, "plan");
            int documentsAfterRemove = -1;

            InventoryWindow.Run(form =>
            {
                InventoryWindow.LoadFile(form, InventoryWindow.File("network.xml"));
                form.Tabs.SelectedTab = form.TabMain;
                form.DGVMain.CurrentCell = form.DGVMain[0, 0]; // H1
                Ui.Answer("DocumentsView", view =>
                {
                    var grid = Ui.All<DataGridView>(view).Single();
                    Ui.Answer("AddDocumentsView", add =>
                    {
                        Ui.AnswerFile(plan);
                        Ui.Click(add, "Dateien...");
                        Ui.All<TextBox>(add).Single().Text = "Alt";
                        Ui.Click(add, "OK");
                    });
                    Ui.Click(view, "Hinzufügen...");
                    // Without a ticked date the folder ends at the typed name "Alt", so this
                    // deletes the whole copy before removal.
                    Directory.Delete(Path.Combine(docs, "Sewage", "Mitte_Hauptstrasse", "H1", "Haltung", "Alt"), true);

                    grid.CurrentCell = grid[0, 0];
                    Ui.Click(view, "Entfernen");
                    documentsAfterRemove = Manager.Instance.IsybauManager.Identifikation.Datenkollektive.Stammdatenkollektiv[0].AbwassertechnischeAnlagen[0].Dokuments.Count;
                    view.Close();
                });
                Ui.Click(form, "Dokumente...");
            });

            Assert.Equal(0, documentsAfterRemove);
        }
    }
}
