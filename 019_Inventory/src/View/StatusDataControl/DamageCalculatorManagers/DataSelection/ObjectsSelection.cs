using System;
using System.Windows.Forms;

namespace Inventory.View.StatusDataControl.DamageCalculatorManagers.DataSelection
{
    /// <summary>
    /// Which objects the damage calculation takes: the selected ones, those of the shown
    /// status-data collective (edges and/or nodes) or those of all collectives.
    /// </summary>
    public class ObjectsSelection : Form
    {
        readonly RadioButton radioSelected = new RadioButton { Text = "Ausgewählte Objekte", AutoSize = true, Checked = true };
        readonly RadioButton radioCurrentZus = new RadioButton { AutoSize = true };
        readonly RadioButton radioAllZus = new RadioButton { AutoSize = true };
        readonly CheckBox checkKante = new CheckBox { Text = "Kanten", AutoSize = true, Checked = true };
        readonly CheckBox checkKnoten = new CheckBox { Text = "Knoten", AutoSize = true, Checked = true };
        readonly ListBox listObjects = new ListBox { Dock = DockStyle.Fill };

        public event Action<ObjectsSelectionController.Selection> UserSelected;
        public event Action<ObjectsSelectionController.SelectionObjects> UserSelectedObjects;

        public string[] Objects
        {
            set
            {
                listObjects.Items.Clear();
                listObjects.Items.AddRange(value);
                // The setter needs a non-null array; the count shows in the first option's text.
                radioSelected.Text = "Ausgewählte Objekte (" + value.Length + ")";
            }
        }

        public string CurrentZus { set => radioCurrentZus.Text = "Zustandsdaten " + value; }
        public string[] AllZus { set => radioAllZus.Text = "Alle Zustandsdaten: " + string.Join(", ", value); }

        public ObjectsSelection()
        {
            Text = "Objekte für die Zustandsklassifizierung";
            Width = 420;
            Height = 400;
            var ok = new Button { Text = "OK", AutoSize = true };
            var cancel = new Button { Text = "Abbrechen", AutoSize = true, DialogResult = DialogResult.Cancel };
            ok.Click += (_, __) =>
            {
                // UserSelected is raised before UserSelectedObjects; then DialogResult closes the
                // dialog.
                UserSelected?.Invoke(radioSelected.Checked ? ObjectsSelectionController.Selection.SelectedObjects
                    : radioCurrentZus.Checked ? ObjectsSelectionController.Selection.CurrentZus
                    : ObjectsSelectionController.Selection.AllZus);
                // The two boxes are combined with |, so both unchecked gives None. Their state is
                // reported whichever option is chosen.
                UserSelectedObjects?.Invoke((checkKante.Checked ? ObjectsSelectionController.SelectionObjects.Kante : ObjectsSelectionController.SelectionObjects.None)
                    | (checkKnoten.Checked ? ObjectsSelectionController.SelectionObjects.Knoten : ObjectsSelectionController.SelectionObjects.None));
                DialogResult = DialogResult.OK;
            };
            // The edge and node boxes matter only for the shown collective. They are enabled only
            // while that option is checked.
            radioCurrentZus.CheckedChanged += (_, __) => checkKante.Enabled = checkKnoten.Enabled = radioCurrentZus.Checked;
            // Disabled at start because radioSelected is the checked option.
            checkKante.Enabled = checkKnoten.Enabled = false;

            var top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, FlowDirection = FlowDirection.TopDown };
            top.Controls.AddRange(new Control[] { radioSelected, radioCurrentZus, checkKante, checkKnoten, radioAllZus });
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.AddRange(new Control[] { ok, cancel });
            // The list is added first, so it is docked last. It fills what remains after the top
            // and bottom panels.
            Controls.Add(listObjects);
            Controls.Add(top);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
