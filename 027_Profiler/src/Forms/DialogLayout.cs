using System.Drawing;
using System.Windows.Forms;

namespace Profiler.Forms
{
    /// <summary>
    /// Places the controls of the edit dialogs in rows of label and field.
    /// </summary>
    internal static class DialogLayout
    {
        internal const int LabelWidth = 110;
        internal const int FieldWidth = 170;
        internal const int RowHeight = 27;

        /// <summary>
        /// Moves y down by RowHeight, so rows started at 10 land at 10, 37, 64. A null label leaves
        /// the label column empty.
        /// </summary>
        internal static T Row<T>(Control parent, string label, T field, ref int y) where T : Control
        {
            if (label != null)
            {
                parent.Controls.Add(new Label { Text = label, Location = new Point(10, y + 3), Size = new Size(LabelWidth, 20) });
            }
            field.Location = new Point(LabelWidth + 15, y);
            field.Width = FieldWidth;
            parent.Controls.Add(field);
            y += RowHeight;
            return field;
        }

        internal static ComboBox List()
        {
            return new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        }

        internal static void Fill(ComboBox box, System.Collections.Generic.IEnumerable<string> items, string selected)
        {
            box.Items.Clear();
            foreach (string item in items)
            {
                box.Items.Add(item);
            }
            // Clear drops the selection, so a selected value missing from the new items leaves
            // nothing selected.
            box.SelectedItem = selected;
        }

        internal static string Selected(ComboBox box)
        {
            // Empty string, never null, when nothing is selected.
            return box.SelectedItem as string ?? "";
        }

        /// <summary> OK and Cancel at the bottom, and the line that tells why OK was refused. </summary>
        internal static Label Buttons(Form form, Button ok, Button cancel, ref int y)
        {
            Label message = new Label { ForeColor = Color.Red, Location = new Point(10, y), Size = new Size(LabelWidth + FieldWidth + 5, 20) };
            form.Controls.Add(message);
            y += 22;
            ok.Location = new Point(LabelWidth + 15, y);
            cancel.Location = new Point(LabelWidth + 15 + 90, y);
            ok.Width = cancel.Width = 80;
            // OK has no DialogResult, so its click handler decides whether the dialog closes.
            cancel.DialogResult = DialogResult.Cancel;
            form.Controls.Add(ok);
            form.Controls.Add(cancel);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = form.MinimizeBox = false;
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterParent;
            // Five rows from 10 leave y at 145, and 167 after the message line, so the client area
            // is 310 by 202.
            form.ClientSize = new Size(LabelWidth + FieldWidth + 30, y + 35);
            return message;
        }
    }
}
