using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CadPlugin.GUI
{
    /// <summary>
    /// Dialog of 123AxOrtho66: which level lines of the .066 file are drawn (all checked at first).
    /// </summary>
    public class LevellineChoser : Form
    {
        readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        LevellineChoser(List<int> levellines)
        {
            Text = "Horizonte wählen";
            StartPosition = FormStartPosition.CenterScreen;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            foreach (int h in levellines)
                list.Items.Add(h, true);
            Controls.Add(list);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The checked level lines, or null when the dialog is cancelled.</summary>
        public static List<int> ChoseLevelline(List<int> levellines)
        {
            using (var dialog = new LevellineChoser(levellines))
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return null;
                return dialog.list.CheckedItems.Cast<int>().ToList();
            }
        }
    }
}
