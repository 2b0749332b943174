using CadPlugin.LinetypeToolbars.Data;
using CadPlugin.LinetypeToolbars.Data.TableDatas;
using CadPlugin.LinetypeToolbars.Persistence;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CadPlugin.LinetypeToolbars.ToolbarSettings
{
    /// <summary>
    /// Chooses the value columns of new tables and whether they get a sum row; kept for later
    /// sessions.
    /// </summary>
    class TableSettingsView : Form
    {
        /// <summary>
        /// valueColumns and columnNames are parallel arrays: index i is the same column in both and
        /// in the list box.
        /// </summary>
        static readonly ColumnType[] valueColumns = { ColumnType.Area, ColumnType.Length, ColumnType.Hoehe, ColumnType.Breite };
        static readonly string[] columnNames = { "Fläche", "Länge", "Höhe", "Breite" };

        readonly CheckedListBox columns = new CheckedListBox { Dock = DockStyle.Top, Height = 80, CheckOnClick = true };
        readonly CheckBox sumRow = new CheckBox { Text = "Summenzeile", Dock = DockStyle.Top };

        TableSettingsView(TableSettings settings)
        {
            Text = "Tabelleneinstellungen";
            ClientSize = new Size(260, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            for (int i = 0; i < valueColumns.Length; i++)
                columns.Items.Add(columnNames[i], settings.Columns.Any(x => x.Column == valueColumns[i]));
            sumRow.Checked = settings.ShowSumRow;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(90, 115) };
            var cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Location = new Point(175, 115) };
            Controls.Add(sumRow);
            Controls.Add(columns);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public static void ShowTable()
        {
            using (var view = new TableSettingsView(TableSettingsManager.TableSettings))
            {
                if (view.ShowDialog() != DialogResult.OK)
                    return;
                // A new settings object replaces the old one, so only the checked columns of these
                // four types are kept.
                var settings = new TableSettings { ShowSumRow = view.sumRow.Checked };
                // A new generator each time, so the column ids are handed out afresh on every
                // save.
                var ids = new ColumnIdGenerator();
                // CheckedIndices run in list order, so the columns follow that order, not the
                // order they were clicked.
                foreach (int i in view.columns.CheckedIndices)
                    settings.Columns.Add(new TableColumn(ids.GetNextName(), valueColumns[i], columnNames[i]));
                TableSettingsManager.SetNewSettings(settings);
                DataPersistence.SaveTableColumns(settings.Columns);
                DataPersistence.SaveShowTableSumRow(settings.ShowSumRow);
            }
        }
    }
}
