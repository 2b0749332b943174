using System;
using System.IO;
using System.Windows.Forms;
using GlobalConfig;

namespace Inventory.Tests
{
    /// <summary> Starts the inventory window as 004's 123Inventary does (RunFacade.PrepareForm, ShowDialog). </summary>
    internal static class InventoryWindow
    {
        internal static string Autosave => Path.Combine(DirectoryManager.Instance.DocumentsSewageDir, "Inventary", "Autosave", "autosave.isybau.xml");

        /// <summary> A copy of a test file (Files/name) in the test folder. </summary>
        internal static string File(string name)
        {
            string file = Path.Combine(Ui.Dir, name);
            System.IO.File.Copy(Path.Combine(Path.GetDirectoryName(typeof(InventoryWindow).Assembly.Location), "InventoryTests", name), file, true);
            return file;
        }

        /// <summary>
        /// Opens the window; script runs in it once it is shown, then the window closes (unless the
        /// script closed it). keepAutosave: the autosave of the last run stays (else it is deleted first).
        /// </summary>
        internal static void Run(Action<FormMain> script, Action<CAD.GeometryAssignment.Data.DataManagerEventArgs> assignGeometry = null, bool keepAutosave = false)
        {
            if (!keepAutosave)
                System.IO.File.Delete(Autosave);
            Exception failure = null;
            Ui.Answer<FormMain>(form =>
            {
                try
                {
                    script(form);
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                if (!form.IsDisposed && form.Visible)
                    form.Close();
            });
            Ui.Modal(() =>
            {
                using (var form = RunFacade.PrepareForm(assignGeometry))
                    form.ShowDialog();
            });
            if (failure != null)
                throw new Exception("Script failed", failure);
        }

        /// <summary> Loads the file through the files tab (open dialog, then the data-group question). </summary>
        internal static void LoadFile(FormMain form, string file)
        {
            Ui.AnswerFile(file);
            Ui.AnswerMessageBox("Yes");
            form.FileView.ButtonAddFiles.PerformClick();
        }
    }
}
