/*
 * Exports a table as a CSV file. A save dialog opens in the last CSV folder used, with the table
 * name as the default file name. After the user confirms, the chosen folder is stored for next
 * time, the file is written and Explorer is opened with the file selected. Each line comes from
 * one attribute and holds its prefix, its area-boundary area and its boundary length. Returns
 * false when the dialog is cancelled, and nothing is written then.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text;

namespace CadPlugin.LinetypeToolbars
{
    internal class ExportTableCSV
    {
        public static bool Start(Data.Table table)
        {
            var sf = new SaveFileDialog();
            sf.InitialDirectory = Persistence.DataPersistence.LoadCsvLocation();
            sf.OverwritePrompt = true;
            sf.FileName = table.GetTableName() + ".csv";
            sf.Filter = "CSV files (*.csv)|*csv|All files (*.*)|*.*";
            if (sf.ShowDialog() == DialogResult.OK)
            {
                var path = Path.GetDirectoryName(sf.FileName);
                Persistence.DataPersistence.SaveCsvLocation(path);
                var csvResult = GetTableCSV(table);
                File.WriteAllText(sf.FileName, csvResult);
                // Explorer's "/select," argument opens the containing folder with the new file
                // highlighted.
                Process.Start("explorer.exe", "/select, \"" + sf.FileName + "\"");
                return true;
            }
            return false;
        }

        private static string GetTableCSV(Data.Table table)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var a in table.Attributes)
            {
                // Lines are built without a header row or quoting, so the three fields are
                // separated only by commas. Area and length are formatted through
                // ToStringInvariant with 2.
                var line = a.Prefix + "," + a.Area.Boundary.Area.ToStringInvariant(2, false) + "," + a.Area.Boundary.Length.ToStringInvariant(2, false);
                sb.AppendLine(line);
            }
            return sb.ToString();
        }
    }
}
