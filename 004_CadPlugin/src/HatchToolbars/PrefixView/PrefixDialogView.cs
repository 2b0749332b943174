using CadPlugin.HatchToolbars.Persistence;
using System.Drawing;
using System.Windows.Forms;
using Attribute = CadPlugin.HatchToolbars.Data.Attribute;

namespace CadPlugin.HatchToolbars.PrefixView
{
    /// <summary>
    /// Asks for the prefix of a new area label (offering the last ones used) and sets it.
    /// </summary>
    class PrefixDialogView : Form
    {
        readonly ComboBox prefix = new ComboBox { Name = "prefix", Dock = DockStyle.Top };

        PrefixDialogView(string current)
        {
            Text = "Präfix";
            ClientSize = new Size(260, 70);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(90, 35) };
            var cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Location = new Point(175, 35) };
            foreach (var p in DataPersistence.GetPrefixHistory())
                prefix.Items.Add(p);
            // The combo box also takes a prefix typed freely, not only one from the history.
            prefix.Text = current;
            Controls.Add(prefix);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public static void ShowDialog(Attribute attribute)
        {
            using (var view = new PrefixDialogView(attribute.Prefix))
            {
                // Cancel leaves both the prefix and the history unchanged.
                if (view.ShowDialog() != DialogResult.OK)
                    return;
                string text = view.prefix.Text;
                // The text is applied as typed, an empty one included.
                attribute.SetNewPrefix(text);
                // The prefix used goes to the top of the history, once.
                var history = DataPersistence.GetPrefixHistory();
                // Removing first keeps the entry from appearing twice, e.g. [B, A] with A chosen
                // becomes [A, B].
                history.Remove(text);
                history.Insert(0, text);
                DataPersistence.SavePrefixHistory(history);
            }
        }
    }
}
