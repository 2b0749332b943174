using System;
using System.Windows.Forms;
using DTM.Draw;

namespace DTM
{
    /// <summary>Options of the grid drawing: the cell size in X and Y.</summary>
    public class GridOptions : OptionsForm
    {
        private readonly TextBox _sizeX;
        private readonly TextBox _sizeY;

        public GridOptions() : base("Vierecksnetz/Grid")
        {
            // The format "0.###" shows up to three decimals, e.g. 2.5 as "2.5" and 0.12345 as
            // "0.123".
            _sizeX = AddField("Zellengröße X", DoubleHelper.ToStringInvariant(GridDraw.GridCellSizeX, "0.###"));
            _sizeY = AddField("Zellengröße Y", DoubleHelper.ToStringInvariant(GridDraw.GridCellSizeY, "0.###"));
            AddOkCancel();
        }

        protected override bool Apply()
        {
            // Nothing is stored unless both fields are read as numbers.
            if (!TryRead(new[] { (_sizeX, "Zellengröße X"), (_sizeY, "Zellengröße Y") }, out double[] values))
                return false;
            // Zero or negative sizes are rejected before either static is written, so the two
            // sizes never change one without the other.
            if (values[0] <= 0 || values[1] <= 0)
            {
                MessageBox.Show("Zellengröße muss größer als 0 sein!");
                return false;
            }
            GridDraw.GridCellSizeX = values[0];
            GridDraw.GridCellSizeY = values[1];
            return true;
        }
    }
}
