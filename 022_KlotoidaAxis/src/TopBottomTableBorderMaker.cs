/*
 * Draws a border around a PdfPTable after iTextSharp has laid it out. TableLayout receives each
 * row's x edges in widths and the row boundaries' y values in heights, top first. It strokes one
 * rectangle with the stored color and width on the table's line canvas.
 */
using iTextSharp.text.pdf;

namespace Klotoida.Axis
{
    internal class TopBottomTableBorderMaker : IPdfPTableEvent
    {
        iTextSharp.text.BaseColor _borderColor;
        float _borderWidth;

        public TopBottomTableBorderMaker(iTextSharp.text.BaseColor borderColor, float borderWidth)
        {
            _borderColor = borderColor;
            _borderWidth = borderWidth;
        }

        public void TableLayout(PdfPTable table, float[][] widths, float[] heights, int headerRows, int rowStart, PdfContentByte[] canvases)
        {
          
            float[] firstRowEdges = widths[0];
            float[] lastRowEdges = widths[widths.Length - 1];

            float tableLeftX = firstRowEdges[0];
            float tableWidth = firstRowEdges[firstRowEdges.Length - 1] - tableLeftX;

            float lastRowLeftX = lastRowEdges[0];
            float lastRowWidth = lastRowEdges[lastRowEdges.Length - 1] - lastRowLeftX;

            float table1Y = heights[0];
            float borderHeight = heights[1] - table1Y;

            float TableData1Y = heights[heights.Length - 1];



            // With heights {700, 680, 660} the rectangle starts at y 660 and is 40 high, spanning
            // every row.
            float tableBottomY = heights[heights.Length - 1];
            float rowHeight0 = heights[heights.Length - 2] - tableBottomY;
            PdfContentByte cbTop = canvases[PdfPTable.LINECANVAS];
            // SaveState and RestoreState keep this line width and stroke color from carrying over
            // to later drawing on the shared canvas.
            cbTop.SaveState();
            cbTop.SetLineWidth(_borderWidth);
            cbTop.SetColorStroke(_borderColor);
            // Rectangle takes x, y, width and height. The width comes from the last row's edges,
            // and the height is the first boundary's y minus the last boundary's y.
            cbTop.Rectangle(lastRowLeftX, tableBottomY, lastRowWidth, table1Y - tableBottomY);

            cbTop.Stroke();
            cbTop.RestoreState();
        }
    }

}
