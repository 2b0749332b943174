using System.Collections.Generic;
using System.Windows.Forms;

namespace CadPlugin.Commands
{
    /// <summary>
    /// The label settings dialog of 123QSLabel: one row per level line of each axis (shown or not,
    /// ratio or percent, text size) and the decimal places of ratio and percent labels.
    /// </summary>
    public class LabelSettings : Form
    {
        readonly LabelSettingsHolder holder;
        /// <summary>
        /// Adding and deleting rows is off, so grid row i always matches rows[i], which SetLabels
        /// relies on when it writes the values back.
        /// </summary>
        readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
        readonly NumericUpDown ratioDecimals = new NumericUpDown { Minimum = 0, Maximum = 10 };
        readonly NumericUpDown percentDecimals = new NumericUpDown { Minimum = 0, Maximum = 10 };
        /// <summary>
        /// These are the holder's own settings objects, in grid row order; SetLabels writes the
        /// edited values into them directly.
        /// </summary>
        readonly List<LevellineLabelSettings> rows = new List<LevellineLabelSettings>();

        LabelSettings(LabelSettingsHolder holder)
        {
            this.holder = holder;
            Text = "Beschriftung Querschnitte";
            Width = 600;
            Height = 400;
            StartPosition = FormStartPosition.CenterScreen;
            grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Achse", ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Linie", ReadOnly = true });
            grid.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Anzeigen" });
            var type = new DataGridViewComboBoxColumn { HeaderText = "Format" };
            type.Items.AddRange(Common.Language.Ratio, Common.Language.Percent);
            grid.Columns.Add(type);
            grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Texthöhe" });
            foreach (var axis in holder.Axes)
                foreach (int levelline in holder.GetAllLevellines(axis.Key))
                {
                    var ls = holder[axis.Key, levelline];
                    rows.Add(ls);
                    // The cell order (axis, line, show, format, text height) must match the column
                    // order, because SetLabels reads cells 2, 3 and 4 by index.
                    grid.Rows.Add(axis.Value, ls.Name, ls.Display, ls.Type == LabelType.PERCENT ? Common.Language.Percent : Common.Language.Ratio, ls.TextSize);
                }
            ratioDecimals.Value = holder.NumberOfDecimalPlacesForRatio;
            percentDecimals.Value = holder.NumberOfDecimalPlacesForPercent;

            var decimals = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 30 };
            decimals.Controls.Add(new Label { Text = "Nachkommastellen Verhältnis", AutoSize = true });
            decimals.Controls.Add(ratioDecimals);
            decimals.Controls.Add(new Label { Text = "Prozent", AutoSize = true });
            decimals.Controls.Add(percentDecimals);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(grid);
            Controls.Add(decimals);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>Shows the settings; with OK they are written to the holder and true returned.</summary>
        public static bool SetLabels(LabelSettingsHolder holder)
        {
            using (var dialog = new LabelSettings(holder))
            {
                // On Cancel nothing is written, so the holder keeps its old values.
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                // Commits a cell that is still being edited, so its typed value is the one read
                // below.
                dialog.grid.EndEdit();
                for (int i = 0; i < dialog.rows.Count; i++)
                {
                    var cells = dialog.grid.Rows[i].Cells;
                    dialog.rows[i].Display = (bool)cells[2].Value;
                    // Any format other than the percent text counts as ratio.
                    dialog.rows[i].Type = (string)cells[3].Value == Common.Language.Percent ? LabelType.PERCENT : LabelType.RATIO;
                    // Edited cells hold text, converted with the current culture. Text that is not
                    // a number throws, and the rows before it have already been written by then.
                    dialog.rows[i].TextSize = System.Convert.ToDouble(cells[4].Value);
                }
                // The spinners are limited to 0..10, so the casts to int are exact.
                holder.NumberOfDecimalPlacesForRatio = (int)dialog.ratioDecimals.Value;
                holder.NumberOfDecimalPlacesForPercent = (int)dialog.percentDecimals.Value;
                return true;
            }
        }
    }
}
