/*
 * Shows a modal export dialog that counts the main-data and status-data objects and writes the
 * data to an XML file the user picks. Export stores the identification in a static field before it
 * builds the controller, because the constructor computes the statistics from that field right
 * away. When the view raises ExportRequest, the controller saves the data held by
 * Manager.Instance.IsybauManager through both the Isybau XML writer and FileManager, then clears
 * the order-changed flag.
 */
using Isybau2015;
using Isybau2015.Identifikations.Datenkollektives;
using Isybau2015.Orders;
using System.Windows.Forms;

namespace Inventory.View.FileExportManager
{
    class FileExportController
    {
        private readonly FileExportView view;
        private static Isybau2015.Identifikation identifikation;

        public static void Export(Identifikation id)
        {
            identifikation = id;
            FileExportController controller = new FileExportController();
            controller.Show();
        }
        private FileExportController()
        {
            view = new FileExportView();
            view.ExportRequest += view_ExportRequest;
            refreshStatistics();
        }

        private void Show()
        {
            view.ShowDialog();
        }

        private void view_ExportRequest(bool mainDataExport, bool statusDataExport)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Isybau XML (*.xml)|*.xml";
            dialog.OverwritePrompt = true;
            // Cancelling the file dialog exports nothing and leaves OrderDataChanged untouched.
            if(dialog.ShowDialog() == DialogResult.OK)
            {
                IsybauSave.SaveToXMLFile(dialog.FileName, Manager.Instance.IsybauManager.Identifikation, true, true, mainDataExport, statusDataExport);
                FileManager.Save(Manager.Instance.IsybauManager, dialog.FileName);
                Manager.Instance.IsybauManager.OrderDataChanged = false;
                MessageBox.Show("Saved successfully!");
            }
        }

        private void refreshStatistics()
        {
            int mainObjectsCount = 0;
            int statusObjectsCount = 0;
            // Totals are summed across all collectives: two main-data collectives with 3 and 4
            // facilities show 7.
            foreach (Stammdatenkollektiv sdk in identifikation.Datenkollektive.Stammdatenkollektiv)
                mainObjectsCount += sdk.AbwassertechnischeAnlagen.Count;
            foreach (Zustandsdatenkollektiv zsdk in identifikation.Datenkollektive.Zustandsdatenkollektiv)
                statusObjectsCount += zsdk.InspizierteAbwassertechnischeAnlagens.Count;
            view.NumberOfMainObjects = mainObjectsCount.ToString();
            view.NumberOfStatusObjects = statusObjectsCount.ToString();
        }
    }
}
