using System.Windows.Forms;

namespace ZustandsDataLoad.View.ObjectDamagesDataControl
{
    /// <summary> The object assessment: its damages (index, code, SZe, length, product) and the totals. </summary>
    public class ObjectDamagesDataView : UserControl, IObjectDamagesDataView
    {
        readonly DataGridView grid = new DataGridView();
        readonly Label labelSLZ = new Label(), labelOZv = new Label(), labelUL = new Label(), labelSLZ_OZv_UL = new Label(),
            labelSL = new Label(), labelOZe = new Label(), labelOK = new Label();

        public ObjectDamagesDataView()
        {
            grid.Dock = DockStyle.Fill;
            // The grid is display only; rows come from the controller through DGVDamagesData.
            grid.AllowUserToAddRows = false;
            grid.ReadOnly = true;
            grid.RowHeadersVisible = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.Columns.Add("Index", "Nr.");
            grid.Columns.Add("Kode", "Schaden");
            grid.Columns.Add("SZe", "SZe");
            grid.Columns.Add("dln", "Länge");
            grid.Columns.Add("SZe_dln", "SZe × Länge");

            // The table has two columns and each row() call adds a caption and its value, so the
            // order of calls is the display order.
            var table = new TableLayoutPanel { Dock = DockStyle.Bottom, ColumnCount = 2, AutoSize = true };
            void row(string text, Label value)
            {
                value.AutoSize = true;
                table.Controls.Add(new Label { Text = text, AutoSize = true });
                table.Controls.Add(value);
            }
            row("Schadenslängenzahl SLZ", labelSLZ);
            row("Vorläufige Objektzahl OZv", labelOZv);
            row("Untersuchungslänge UL", labelUL);
            row("SLZ / (OZv × UL)", labelSLZ_OZv_UL);
            row("Zuschlag", labelSL);
            row("Endgültige Objektzahl OZe", labelOZe);
            row("Objektklasse", labelOK);

            // The grid is added before the table so that the bottom-docked table is laid out first
            // and the grid fills only what remains. Reversing the order would let the grid cover
            // the totals.
            Controls.Add(grid);
            Controls.Add(table);
        }

        public DataGridView DGVDamagesData => grid;
        /// <summary>
        /// The label properties are write-only, so the controller pushes formatted text and reads
        /// nothing back.
        /// </summary>
        public string LabelSLZ { set => labelSLZ.Text = value; }
        public string LabelOZv { set => labelOZv.Text = value; }
        public string LabelUL { set => labelUL.Text = value; }
        public string LabelSLZ_OZv_UL { set => labelSLZ_OZv_UL.Text = value; }
        public string LabelSL { set => labelSL.Text = value; }
        public string LabelOZe { set => labelOZe.Text = value; }
        public string LabelOK { set => labelOK.Text = value; }
    }
}
