/*
 * Writes one table's attribute areas to a CSV file that the user chooses. The save dialog starts
 * in the last used CSV folder and suggests the table name as the file name. After the user
 * confirms, the folder is remembered, and each attribute becomes a line of prefix, boundary area
 * and boundary length. Explorer is then opened with the new file selected. Cancelling the dialog
 * writes nothing and returns false.
 */
using myHelpers;
using System;
using CadPlugin.HatchToolbars.Data;
using CadPlugin.HatchToolbars.Persistence;
using System.Text;
using System.Windows.Forms;

namespace CadPlugin.HatchToolbars
{
    class ExportTableCSV
    {
        public static bool Start( Table table )
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.InitialDirectory = DataPersistence.LoadCsvLocation();
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.FileName = table.GetTableName() + ".csv";
            saveFileDialog.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";

            if ( saveFileDialog.ShowDialog() == DialogResult.OK )
            {
                string directory = System.IO.Path.GetDirectoryName( saveFileDialog.FileName );
                
                // The folder is stored before the file is written, so it is remembered even if
                // writing fails.
                DataPersistence.SaveCsvLocation(directory);

                var data = GetTableCSV(table);

                System.IO.File.WriteAllText(saveFileDialog.FileName, data);
               
                // The "/select," switch makes Explorer open the folder with the file highlighted;
                // quotes keep paths with spaces intact.
                System.Diagnostics.Process.Start( "explorer.exe", @"/select, " + "\"" + saveFileDialog.FileName +"\"");
                
                return true;
            }
            return false;
        }


        private static string GetTableCSV( Table table )
        {
            StringBuilder sb = new StringBuilder();

            foreach ( var attribut in table.Attributes )
            {
                // One line per attribute, with no header row, for example "A1,12.50,14.00". The
                // numbers are formatted by ToStringInvariant with 2 as its argument.
                string lineEntry = attribut.Prefix + "," + (attribut.Area.Boundary.Area).ToStringInvariant(2) + "," + attribut.Area.Boundary.Length.ToStringInvariant(2);
                sb.AppendLine( lineEntry );
            }

            return sb.ToString();
        }
    }
}
