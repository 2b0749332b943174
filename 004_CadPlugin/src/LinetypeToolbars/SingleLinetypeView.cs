using CadPlugin.Common;
using CadPlugin.LinetypeToolbars.Persistence;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace CadPlugin.LinetypeToolbars
{
    /// <summary>
    /// Sets a length stamp: its name, the drawing's linetype it draws with and the label's text
    /// height. The dialog keeps its size and place for the next time.
    /// </summary>
    class SingleLinetypeView : Form
    {
        readonly SingleLinetypeData data;
        readonly TextBox name = new TextBox { Dock = DockStyle.Top };
        readonly ComboBox linetype = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        readonly TextBox textSize = new TextBox { Dock = DockStyle.Top };

        public SingleLinetypeView(SingleLinetypeData data)
        {
            this.data = data;
            Text = "Längen-Stempel";
            // Manual placement is needed, or the saved Location would be ignored.
            StartPosition = FormStartPosition.Manual;
            Size = new Size(DataPersistence.GetSingleLinetypeDialogWidth(), DataPersistence.GetSingleLinetypeDialogHeight());
            Location = new Point(DataPersistence.GetSingleLinetypeDialogPositionX(), DataPersistence.GetSingleLinetypeDialogPositionY());
            name.Text = data.Name;
            foreach (var l in CADLineTypeHelper.GetLineTypes(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument))
                linetype.Items.Add(l);
            // If the stored pattern is not a linetype of the drawing, nothing is selected and OK
            // keeps the old pattern.
            linetype.SelectedItem = data.LinetypeType.PatternName;
            // Uses the invariant culture, like the read-back on close, so 2.5 is shown and read as
            // "2.5" whatever the locale.
            textSize.Text = data.TextSize.ToString(CultureInfo.InvariantCulture);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            // Top-docked controls are added in reverse, so the name ends up at the top and the
            // text height at the bottom.
            Controls.Add(textSize);
            Controls.Add(linetype);
            Controls.Add(name);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                data.Name = name.Text;
                if (linetype.SelectedItem != null)
                    data.LinetypeType.PatternName = (string)linetype.SelectedItem;
                double size;
                // Text that is not a number keeps the old text height.
                if (double.TryParse(textSize.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out size))
                    data.TextSize = size;
            }
            // Size and place are saved on every close, including Cancel.
            DataPersistence.SaveSingleLinetypeDialogWidth(Width);
            DataPersistence.SaveSingleLinetypeDialogHeight(Height);
            DataPersistence.SaveSingleLinetypeDialogPositionX(Location.X);
            DataPersistence.SaveSingleLinetypeDialogPositionY(Location.Y);
            base.OnFormClosing(e);
        }
    }
}
