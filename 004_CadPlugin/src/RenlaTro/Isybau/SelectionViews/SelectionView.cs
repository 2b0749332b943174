using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CadPlugin.RenlaTro.Isybau.SelectionViews
{
    /// <summary>
    /// Lets the user choose one of the given names (the start shaft of an imported ISYBAU network):
    /// OK closes it with Result the chosen name.
    /// </summary>
    internal class SelectionView : Form
    {
        /// <summary>
        /// DropDownList lets the user pick only a listed name, so Result is never free text.
        /// </summary>
        private readonly ComboBox names = new ComboBox { Name = "names", DropDownStyle = ComboBoxStyle.DropDownList, Width = 240 };

        /// <summary>
        /// Null when nothing is selected, which is always the case after Initialize with no items,
        /// even if OK is pressed.
        /// </summary>
        public string Result => names.SelectedItem as string;

        public SelectionView()
        {
            Text = "Auswahl";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
            var panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(8) };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.LeftToRight, AutoSize = true };
            panel.Controls.Add(new Label { Text = "Name", AutoSize = true });
            panel.Controls.Add(names);
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            panel.Controls.Add(buttons);
            Controls.Add(panel);
            // Enter presses OK and Esc presses Abbrechen. Each button's DialogResult closes the
            // dialog when it is shown with ShowDialog.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public void Initialize(IEnumerable<string> items)
        {
            names.Items.Clear();
            names.Items.AddRange(items.Cast<object>().ToArray());
            // With an empty list nothing is selected, so Result stays null.
            if (names.Items.Count > 0)
                names.SelectedIndex = 0;
        }
    }
}
