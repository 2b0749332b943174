using System;
using System.Drawing;
using System.Windows.Forms;

namespace _123ASCII
{
    /// <summary>
    /// "Dezimal-Punkte Einfügen": the number of decimal places of each column (0: none), one row of
    /// a grid over the split columns.
    /// </summary>
    class DecimalPointInsertion : Form
    {
        private readonly DataGridView grid = new DataGridView();

        /// <summary>The places chosen (one per column), or null when cancelled.</summary>
        public static int[] InsertDecimalPoints(_123ASCIIController controller, int[] decimalPlaces)
        {
            using (var form = new DecimalPointInsertion(controller.ColumnCount, decimalPlaces))
            {
                if (form.ShowDialog() != DialogResult.OK)
                    return null;
                int[] places = new int[form.grid.Columns.Count];
                for (int c = 0; c < places.Length; c++)
                    int.TryParse(Convert.ToString(form.grid[c, 0].Value), out places[c]);
                return places;
            }
        }

        private DecimalPointInsertion(int columns, int[] decimalPlaces)
        {
            Text = "Dezimal-Punkte Einfügen";
            ClientSize = new Size(420, 130);
            grid.Location = new Point(10, 10);
            grid.Size = new Size(400, 70);
            grid.AllowUserToAddRows = false;
            grid.RowHeadersVisible = false;
            for (int c = 0; c < columns; c++)
                grid.Columns.Add("Spalte" + (c + 1), "Spalte " + (c + 1));
            if (columns > 0)
            {
                grid.Rows.Add();
                for (int c = 0; c < columns; c++)
                    grid[c, 0].Value = (decimalPlaces != null && c < decimalPlaces.Length ? decimalPlaces[c] : 0).ToString();
            }
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(250, 95) };
            var cancel = new Button { Text = "Abbruch", DialogResult = DialogResult.Cancel, Location = new Point(335, 95) };
            Controls.AddRange(new Control[] { grid, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
