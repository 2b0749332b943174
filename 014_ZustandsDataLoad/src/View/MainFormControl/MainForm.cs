using System.Drawing;
using System.Windows.Forms;
using ZustandsDataLoad.View.ObjectDamagesDataControl;

namespace ZustandsDataLoad
{
    /// <summary>
    /// The damage calculator window: object type and objects on the left, the damages of the
    /// chosen object with their classes and the class table image, and the object assessment.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// DropDownList allows only the listed types, no typed text.
        /// </summary>
        public ComboBox ComboBoxObjectType { get; } = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        public DataGridView DGVObjects { get; } = NewGrid("Objekt", "Nr.", "Richtung", "Objektklasse", "OZe");
        public DataGridView DGVDamages { get; } = NewGrid("Station", "Kode", "Ch1", "Ch2", "Q1", "Einheit", "D", "S", "B", "SZe", "SKe", "Beschreibung");
        public PictureBox PictureBoxCodeTable { get; } = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
        public ObjectDamagesDataView ObjectDamagesDataView { get; } = new ObjectDamagesDataView { Dock = DockStyle.Fill };
        public Button ButtonExport { get; } = new Button { Text = "Export CSV", AutoSize = true };
        /// <summary>
        /// DialogResult Cancel closes a modal form when clicked; as CancelButton it also answers
        /// Esc.
        /// </summary>
        public Button ButtonClose { get; } = new Button { Text = "Schließen", AutoSize = true, DialogResult = DialogResult.Cancel };

        public MainForm()
        {
            Text = "Zustandsklassifizierung";
            Size = new Size(1200, 800);
            StartPosition = FormStartPosition.CenterScreen;

            var left = new Panel { Dock = DockStyle.Left, Width = 360 };
            DGVObjects.Dock = DockStyle.Fill;
            left.Controls.Add(DGVObjects);
            // Added after the grid, so the combo box docks first at the top and the grid fills the
            // rest.
            left.Controls.Add(ComboBoxObjectType);

            var bottom = new SplitContainer { Dock = DockStyle.Bottom, Height = 300 };
            bottom.Panel1.Controls.Add(ObjectDamagesDataView);
            bottom.Panel2.Controls.Add(PictureBoxCodeTable);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            // Right-to-left flow: Close ends up rightmost, Export to its left.
            buttons.Controls.Add(ButtonClose);
            buttons.Controls.Add(ButtonExport);

            DGVDamages.Dock = DockStyle.Fill;
            // Docking runs from the last added control to the first: the buttons take the bottom
            // edge, then the left panel, then the bottom split; the damages grid, added first,
            // fills what remains.
            Controls.Add(DGVDamages);
            Controls.Add(bottom);
            Controls.Add(left);
            Controls.Add(buttons);
            CancelButton = ButtonClose;
        }

        static DataGridView NewGrid(params string[] headers)
        {
            var g = new DataGridView
            {
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                ReadOnly = true,
                RowHeadersVisible = false,
                MultiSelect = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            };
            // Name and header are the same text; rows are filled by position in this column order.
            foreach (var h in headers) g.Columns.Add(h, h);
            return g;
        }

        /// <summary> Gives the control the focus (so that the mouse wheel scrolls the grid under the mouse). </summary>
        public static void ControlFocus(Control c)
        {
            // CanFocus is false for hidden or disabled controls, so the call then does nothing.
            if (c != null && c.CanFocus) c.Focus();
        }
    }
}
