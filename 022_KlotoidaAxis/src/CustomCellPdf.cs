/*
 * Cell event for iTextSharp tables that strokes a dashed rectangle inside each cell, inset by
 * cellSpacing on every side; a 100-wide cell with spacing 2 gets a 96-wide outline. It draws on
 * the table's line canvas with a dash of 1 unit on, 3 off, phase 1.
 */
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;
using AxisCad;

namespace Klotoida.Axis
{
    internal class CustomCellPdf : IPdfPCellEvent
    {
        private int cellSpacing;
        public CustomCellPdf(int cellSpacing)
        {
            this.cellSpacing = cellSpacing;
        }


        public void CellLayout(PdfPCell cell, Rectangle position, PdfContentByte[] canvases)
        {
            PdfContentByte canvas = canvases[PdfPTable.LINECANVAS];
            canvas.Rectangle(position.Left + cellSpacing, position.Bottom + cellSpacing,
                position.Right - cellSpacing - (position.Left + cellSpacing),
                position.Top - cellSpacing - (position.Bottom + cellSpacing));
            canvas.SetLineDash(1f, 3f, 1f);
            canvas.Stroke();
        }
    }

}
