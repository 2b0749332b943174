using System.IO;
using System.Windows.Forms;
using C123Yard;
using C123Yard.Examples;
using WELBEBEX;
using Xunit;

namespace C123Dialogs.Tests
{
    /// <summary>The dialogs answered as the example programs answer them from standard input.</summary>
    public class ExampleAnswersTests
    {
        /// <summary>A button that shows only an image is pressed by its name: a picked station goes to the module.</summary>
        [Fact]
        public void InsertDialogTakesAStationPickedByTheAddButton()
        {
            YardDrawing d = WelbebexModule.CreateDrawing();
            d.Picks.Enqueue(new[] { 50.0, 3 });
            var mgr = new ComManager();
            Assert.Equal(DialogResult.OK, Ui.Show(WelbebexModule.Dialog("qs", mgr), "btnAdd", "Ok"));
            Assert.Equal(1, mgr.IQSectMultiInsert.GetQSectInsertCount());
        }

        /// <summary>The export's file dialog, shown twice, takes the next answer each time.</summary>
        [Fact]
        public void SecondExportTakesTheNextFileName()
        {
            WelbebexModule.CreateDrawing();
            string first = Path.Combine(Ui.Dir, "erste.txt"), second = Path.Combine(Ui.Dir, "zweite.txt");
            File.Delete(first);
            File.Delete(second);
            string prompt = null;
            Ui.Show(new CDlg123FLAECHEOPT(new ComManager()), Ui.Do(f =>
            {
                Ui.Click(f, "btnExport");
                Ui.Click(f, "btnExport");
                Ui.Click(f, "btnOk");
            }), first, second, Ui.Do(p => { prompt = p.Text; p.Close(); }));
            Ui.ThrowErrors();
            // no other window (the first file's overwrite prompt) opened
            Assert.Null(prompt);
            Assert.True(File.Exists(second));
        }

        /// <summary>A message box answered over a dialog leaves it when it closes (Mono's finalizer
        /// of an owned form lays out its owner, which ended the examples with an error).</summary>
        [Fact]
        public void MessageBoxLeavesTheDialogItAnswered()
        {
            WelbebexModule.CreateDrawing();
            Form box = null, owner = null;
            Ui.Show(new CDlg123LINIE(new ComManager()), "Start", Ui.Do(m =>
            {
                box = m;
                m.DialogResult = DialogResult.OK;
            }), Ui.Do(f =>
            {
                owner = box.Owner;
                Ui.Click(f, "btnClose");
            }));
            Ui.ThrowErrors();
            Assert.NotNull(box);
            Assert.Null(owner);
        }
    }
}
