/*
 * Describes one requested action, either an export or an import with its rules; the private
 * constructor means instances come only from GetExport or GetImport, each of which sets exactly
 * one of the two flags.
 */
using System.Windows;
using System.Windows.Forms;

namespace CadPlugin.Toolbars.ToolbarExportImportSettings
{
    public class ImportExportSettings
    {
        public bool Import
        { get; private set; }

        public bool Export
        { get; private set; }

        public ImportRules Rules
        { get; private set; }


        ImportExportSettings()
        {}

        public static ImportExportSettings GetExport(string suggestFileName = "")
        { return new ImportExportSettings() { Export = true }; }

        public static ImportExportSettings GetImport(ImportRules rules)
        { return new ImportExportSettings() { Import = true, Rules = rules }; }
    }
}
