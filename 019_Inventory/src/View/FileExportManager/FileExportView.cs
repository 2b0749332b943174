using System;
using System.Windows.Forms;

namespace Inventory.View.FileExportManager
{
    /// <summary> Export dialog: the object counts, which data to write, and the export button. </summary>
    public class FileExportView : Form
    {
        readonly Label labelMain = new Label { AutoSize = true };
        readonly Label labelStatus = new Label { AutoSize = true };
        /// <summary>
        /// Both are checked at the start, so Export writes both unless one is unchecked. With both
        /// unchecked the event still fires with (false, false).
        /// </summary>
        readonly CheckBox checkMain = new CheckBox { Text = "Stammdaten", Checked = true, AutoSize = true };
        readonly CheckBox checkStatus = new CheckBox { Text = "Zustandsdaten", Checked = true, AutoSize = true };

        /// <summary> (main data, status data) to export. </summary>
        public event Action<bool, bool> ExportRequest;

        public string NumberOfMainObjects { set => labelMain.Text = value; }
        public string NumberOfStatusObjects { set => labelStatus.Text = value; }

        public FileExportView()
        {
            Text = "Export";
            Width = 320;
            Height = 200;
            var export = new Button { Text = "Export", AutoSize = true };
            // Close is also the CancelButton, so Esc closes; Export leaves the dialog open.
            var close = new Button { Text = "Schließen", AutoSize = true, DialogResult = DialogResult.Cancel };
            export.Click += (_, __) => ExportRequest?.Invoke(checkMain.Checked, checkStatus.Checked);
            // Two columns fill row by row: each checkbox with its count, then Export beside Close.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            table.Controls.Add(checkMain);
            table.Controls.Add(labelMain);
            table.Controls.Add(checkStatus);
            table.Controls.Add(labelStatus);
            table.Controls.Add(export);
            table.Controls.Add(close);
            Controls.Add(table);
            CancelButton = close;
        }
    }
}
