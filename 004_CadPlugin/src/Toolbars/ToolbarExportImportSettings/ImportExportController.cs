/*
 * Shows the import/export dialog modally and returns whatever Settings the view holds once it
 * closes.
 */
using System.Windows.Forms;

namespace CadPlugin.Toolbars.ToolbarExportImportSettings
{
    internal class ImportExportController
    {
        public static ImportExportSettings StartDialog()
        {
            ImportExportView v = new ImportExportView();
            v.ShowDialog();

            return v.Settings;
        }
    }
}
