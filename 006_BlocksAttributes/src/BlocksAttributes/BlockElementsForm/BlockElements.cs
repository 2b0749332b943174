using System;
using System.Drawing;
using System.Windows.Forms;

namespace BlocksAttributes.BlockElementsForm
{
    /// <summary>
    /// The "Optionen" dialog of the label command: which parts of the label to create (frame,
    /// background, leader), the frame padding, and whether to place the attributes next to the
    /// insertion point with an offset.
    /// </summary>
    public class BlockElements : Form
    {
        private CheckBox checkBoxBox;
        private CheckBox checkBoxHatch;
        private CheckBox checkBoxLeader;
        private CheckBox checkBoxSetPosition;
        private NumericUpDown numericPadding;
        private NumericUpDown numericOffsetX;
        private NumericUpDown numericOffsetY;
        private Button buttonOk;
        private Button buttonCancel;

        public BlockElements()
        {
            // The dialog starts with SelectedBlockElements' defaults every time, not with the last
            // choice.
            var defaults = new SelectedBlockElements();

            Text = "Label-Objekte";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(260, 250);

            checkBoxBox = addCheckBox("Rahmen", 10, defaults.Box);
            checkBoxHatch = addCheckBox("Hintergrund", 35, defaults.Hatch);
            checkBoxLeader = addCheckBox("Führungslinie", 60, defaults.Leader);
            numericPadding = addNumber("Abstand (x Texthöhe)", 90, defaults.Padding);
            checkBoxSetPosition = addCheckBox("Attribute positionieren", 120, defaults.SetPosition);
            numericOffsetX = addNumber("Versatz X", 145, defaults.OffsetX);
            numericOffsetY = addNumber("Versatz Y", 170, defaults.OffsetY);
            // Only the offsets may go negative. Padding keeps NumericUpDown's default minimum of
            // 0.
            numericOffsetX.Minimum = numericOffsetY.Minimum = -10000;

            buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(90, 210), Size = new Size(75, 25) };
            buttonCancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Location = new Point(175, 210), Size = new Size(75, 25) };
            Controls.Add(buttonOk);
            Controls.Add(buttonCancel);
            // Enter confirms and Esc cancels.
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }

        private CheckBox addCheckBox(string text, int top, bool value)
        {
            var checkBox = new CheckBox { Text = text, Checked = value, Location = new Point(10, top), Size = new Size(240, 20) };
            Controls.Add(checkBox);
            return checkBox;
        }

        private NumericUpDown addNumber(string text, int top, double value)
        {
            Controls.Add(new Label { Text = text, Location = new Point(10, top + 3), Size = new Size(140, 20) });
            // Range 0 to 10000 with two decimals and steps of 0.1. Minimum is lowered only after
            // this runs.
            var number = new NumericUpDown { DecimalPlaces = 2, Increment = 0.1m, Maximum = 10000, Location = new Point(160, top), Size = new Size(90, 20) };
            // Setting Value outside Minimum..Maximum throws, so defaults passed here must lie
            // between 0 and 10000.
            number.Value = (decimal)value;
            Controls.Add(number);
            return number;
        }

        /// <summary> The choice in the dialog. </summary>
        public SelectedBlockElements Selected => new SelectedBlockElements
        {
            Box = checkBoxBox.Checked,
            Hatch = checkBoxHatch.Checked,
            Leader = checkBoxLeader.Checked,
            SetPosition = checkBoxSetPosition.Checked,
            Padding = (double)numericPadding.Value,
            OffsetX = (double)numericOffsetX.Value,
            OffsetY = (double)numericOffsetY.Value
        };

        /// <summary>
        /// Shows the dialog; returns the chosen elements, or null when it is cancelled.
        /// </summary>
        public static SelectedBlockElements ShowSelectDialog()
        {
            // Disposed after use. Selected is read while the form still exists.
            using (var form = new BlockElements())
            {
                // Any result other than OK, including closing by the title bar, gives null.
                if (form.ShowDialog() != DialogResult.OK)
                    return null;
                return form.Selected;
            }
        }
    }
}
