using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BlockExportView
{
    /// <summary>
    /// The table window of 123BlockExport: shows the rows (x, y, z, Name, one column per attribute
    /// tag) and exports them to a CSV file (';'-separated, numbers with '.').
    /// </summary>
    public class Program : Form
    {
        /// <summary>
        /// The rows list is kept so Export writes the data as it was passed in, not the text shown
        /// in the grid.
        /// </summary>
        readonly List<string> header;
        readonly List<List<object>> rows;

        Program(List<string> header, List<List<object>> rows)
        {
            this.header = header;
            this.rows = rows;
            Text = "Block Export";
            Width = 700;
            Height = 400;
            StartPosition = FormStartPosition.CenterScreen;
            // The grid is display only, and no blank new-row is offered at the bottom.
            var grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
            foreach (var name in header)
                grid.Columns.Add(name, name);
            foreach (var row in rows)
                grid.Rows.Add(row.ToArray());
            var export = new Button { Text = "Exportieren", Dock = DockStyle.Bottom };
            export.Click += Export;
            var close = new Button { Text = "Schließen", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(grid);
            Controls.Add(export);
            Controls.Add(close);
            AcceptButton = export;
            CancelButton = close;
        }

        public static void StartExporter(List<string> header, List<List<object>> rows)
        {
            // Blocks until the window closes; the dialog result is not used.
            using (var form = new Program(header, rows))
                form.ShowDialog();
        }

        void Export(object sender, EventArgs e)
        {
            using (var dlg = new SaveFileDialog { Filter = "CSV (*.csv)|*.csv", DefaultExt = "csv" })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                var lines = new List<string> { string.Join(";", header) };
                // Invariant culture writes numbers with '.', e.g. 12.5 rather than 12,5, whatever
                // the user's locale.
                lines.AddRange(rows.Select(r => string.Join(";", r.Select(c => Convert.ToString(c, CultureInfo.InvariantCulture)))));
                File.WriteAllLines(dlg.FileName, lines);
            }
            // Closes the window only after a file was written; cancelling the save dialog keeps it
            // open.
            DialogResult = DialogResult.OK;
        }
    }
}
