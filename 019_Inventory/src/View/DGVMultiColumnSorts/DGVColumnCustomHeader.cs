/*
 * Draws a grid column header showing its text. When the column is in the pending multi-column
 * sort, it also draws a small red number giving the column's place in that order. The manager
 * passed in decides whether a column is included and supplies the number. DGVMultiColumnSort puts
 * one of these on each column and invalidates the header cells when the selection resets, so the
 * numbers get redrawn.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Inventory.View.DGVMultiColumnSorts
{
    public class DGVColumnCustomHeader : DataGridViewColumnHeaderCell
    {
        DGVMultiColumnSort mgr;

        public DGVColumnCustomHeader(DGVMultiColumnSort multisortMgr)
        {
            mgr = multisortMgr;
        }

        /// <summary>
        /// Only forwards to the base class.
        /// </summary>
        protected override void OnContentClick(DataGridViewCellEventArgs e)
        {
            base.OnContentClick(e);
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            string excludedPart = value as string;
            // Headers whose value is not a string get the default painting and no sort marker.
            if (excludedPart == null)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }
            SolidBrush cellBackground = null;
            // The background follows the header's selected state, using the style's selection
            // color or its normal back color.
            if ((cellState & DataGridViewElementStates.Selected) != 0)
            {
                cellBackground = new SolidBrush(cellStyle.SelectionBackColor);
            }
            else
            {
                cellBackground = new SolidBrush(cellStyle.BackColor);
            }
            graphics.FillRectangle(cellBackground, new Rectangle(cellBounds.X, cellBounds.Y, cellBounds.Width, cellBounds.Height));
            // The text is drawn from the cell's top-left corner in the style's font and fore
            // color.
            graphics.DrawString(excludedPart, cellStyle.Font, new SolidBrush(cellStyle.ForeColor), cellBounds.X, cellBounds.Y, StringFormat.GenericDefault);

            if (mgr.IsColumnIncluded(ColumnIndex))
            {
                // The marker box is a square one third of the header height, in the top-right
                // corner. A header 30 pixels high at x 100 and 80 wide gives a 10-pixel box
                // starting at x 170, with an Arial font of size 10.
                int dim = cellBounds.Height / 3;
                int x = cellBounds.X + cellBounds.Width - dim;
                int y = cellBounds.Y;
                Graphics g = graphics;
                {
                    StringFormat sf = new StringFormat();
                    sf.LineAlignment = StringAlignment.Far;
                    sf.Alignment = StringAlignment.Far;
                    // GetColumnText throws for columns that are not selected, which is why it is
                    // called only after the IsColumnIncluded check. The text is aligned right and
                    // bottom inside the box.
                    g.DrawString(mgr.GetColumnText(ColumnIndex),
                        new Font("Arial", dim), Brushes.Red,
                        new Rectangle(x, y, dim, dim), sf);
                }
            }
        }
    }
}
