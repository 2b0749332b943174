/*
 * Lets the user reorder the rows of a DataGridView by dragging them with the left mouse button.
 * The constructor attaches every handler to the grid, and the handlers share drag state through
 * the instance fields. A mouse move past a small threshold picks the row under the cursor and
 * starts a move drag. Each DragOver then moves that row to the hovered index at once, and DragDrop
 * or DragLeave ends the drag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CadPlugin.HatchToolbars
{
    class DragRow
    {
        public bool IsDragging { get; set; }

        /// <summary>
        /// Holds the dragged row's current index in the grid, updated by DragOver so the row can be
        /// removed from where it now sits.
        /// </summary>
        int lastRowIndex = -1;
        DataGridViewRow moveRow;

        /// <summary>
        /// Set on press and after each accepted move, so small moves add up: a press at (10,10)
        /// ignores (11,10) but accepts (12,10).
        /// </summary>
        Point previous;

        public DragRow(DataGridView dgv)
        {
            dgv.AllowDrop = true;

            dgv.MouseDown += (_, e) =>
            {
                previous = e.Location;
            };
            dgv.MouseUp += (_, e) =>
            {
            };
            dgv.MouseMove += (_, e) =>
            {
                if ((e.Button & MouseButtons.Left) != MouseButtons.Left)
                    return;

                // Get the deltas from the original position in case the mouse accidentally moves
                double dX = e.X - previous.X;
                double dY = e.Y - previous.Y;

                // Prevent accidental dragging by requiring a 2px drag
                if (Math.Abs(dX) < 2 && Math.Abs(dY) < 2)
                    return;
                previous = e.Location;

                if (!IsDragging)
                {
                    var posisiton = dgv.PointToClient(new Point(e.X, e.Y));
                    var hit = dgv.HitTest(e.X, e.Y);

                    int rowIndex = hit.RowIndex;

                    if (rowIndex != -1)
                    {
                        moveRow = dgv.Rows[rowIndex];
                        lastRowIndex = moveRow.Index;
                        IsDragging = true;
                        // DoDragDrop blocks until the drag ends, so DragOver and DragDrop run
                        // while this call is still in progress.
                        DragDropEffects dropEffect = dgv.DoDragDrop(
                            moveRow,
                            DragDropEffects.Move);
                    }
                }
            };

            // Once the flag is cleared, DragOver reports no effect even if the pointer comes back
            // over the grid.
            dgv.DragLeave += (_, e) => IsDragging = false;

            dgv.DragOver += (_, e) =>
            {
                if (IsDragging)
                {
                    e.Effect = DragDropEffects.Move;
                    // Drag event coordinates are screen coordinates, so they are converted before
                    // hit testing.
                    Point clientPoint = dgv.PointToClient(new Point(e.X, e.Y));

                    int hoverRowIndex = dgv.HitTest(clientPoint.X, clientPoint.Y).RowIndex;

                    if (hoverRowIndex > -1 && hoverRowIndex < dgv.Rows.Count && hoverRowIndex != lastRowIndex)
                    {
                        // For example, dragging row 1 over row 3 removes it at 1 and inserts it at
                        // 3, and lastRowIndex becomes 3 for the next comparison.
                        dgv.Rows.RemoveAt(lastRowIndex);
                        dgv.Rows.Insert(hoverRowIndex, moveRow);
                        lastRowIndex = hoverRowIndex;
                    }
                }
                else
                    e.Effect = DragDropEffects.None;
            }; // end of table.DragOver

            dgv.DragDrop += (_, e) =>
            {
                if (!IsDragging)
                    return;

                Point clientPoint = dgv.PointToClient(new Point(e.X, e.Y));

                int rowIndex = dgv.HitTest(clientPoint.X, clientPoint.Y).RowIndex;

                // The rows are already in place from DragOver, so the drop only ends the drag.
                IsDragging = false;
            }; // end of table.DragDrop
        }
    }
}
