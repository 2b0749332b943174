using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace CadPlugin.LinetypeToolbars
{
    /// <summary>
    /// Lets the user reorder rows of one DataGridView by dragging them with the left button; the
    /// row is moved live while hovering, not on drop.
    /// </summary>
    class DragRow
    {
        /// <summary>
        /// Row that is being moved
        /// </summary>
        DataGridViewRow moveRow;
        
        /// <summary>
        /// Last position of the mouse
        /// </summary>
        Point previous;
        /// <summary>
        /// Is row being dragged
        /// </summary>
        public bool IsDragging
        {
            get;
            set;
        }
        int lastRowIndex = -1;
        // Crate new instance of Drag for specific DataGridView
        public DragRow(DataGridView dgv)
        {
            // Enable row drop for DataGridView
            dgv.AllowDrop = true;
            //MouseDown event
            dgv.MouseDown += delegate(object _, MouseEventArgs e)
            {
                // Starting point for measuring movement, so a plain click does not begin a drag.
                previous = e.Location;
            };
            //MouseUp event
            dgv.MouseUp += delegate(object _, MouseEventArgs e)
           {
           };
            //MouseMove Event
            dgv.MouseMove += delegate(object _, MouseEventArgs e)
            {
                // Left button is down
                if ((e.Button & MouseButtons.Left) != MouseButtons.Left)
                    return;
                // distance of last move
                double dx = e.X - previous.X;
                double dy = e.Y - previous.Y;
                // Updated on every move, so the threshold applies to each step, not to the total
                // distance from the press.
                previous = e.Location;
                // Threshold
                if (Math.Abs(dx) < 2.0 && Math.Abs(dy) < 2.0)
                    return;

                // Only start drag and drop if mouse has moved from the row
                if (!IsDragging)
                {
                    // mouse position
                    var pt = dgv.PointToClient(new Point(e.X, e.Y));
                    // Mouse event coordinates are already client coordinates, so the hit test uses
                    // e.X and e.Y directly.
                    var hit = dgv.HitTest(e.X, e.Y);

                    // Draggable row
                    int dropIndex = hit.RowIndex;
                    if (dropIndex != -1)
                    {
                        // Kept so DragOver can reinsert this same row object at each new position.
                        moveRow = dgv.Rows[dropIndex] as DataGridViewRow;
                        lastRowIndex = moveRow.Index;

                        // Start dragging
                        IsDragging = true;

                        // Drag operation
                        var result = dgv.DoDragDrop(moveRow, DragDropEffects.Move);
                    }
                }
            };
            // Leaving the grid ends the drag; rows already moved stay where they are.
            dgv.DragLeave += delegate(object _, EventArgs e)
           {
               IsDragging = false;
           };

            // DragOver is regularry called
            dgv.DragOver += (_, e) =>
            {
                // Refuses drops that did not start from this grid's own MouseMove.
                if (IsDragging)
                {
                    // We react as we drag
                    e.Effect = DragDropEffects.Move;

                    // drag hover position
                    var pt = dgv.PointToClient(new Point(e.X, e.Y));
                    // hover row at row
                    var dropIndex = dgv.HitTest(pt.X, pt.Y).RowIndex;
                    // Skips header or empty areas (index -1) and the row's current slot, so each
                    // hover reorders at most once per new row.
                    if (dropIndex > -1 && dropIndex < dgv.Rows.Count && dropIndex != lastRowIndex)
                    {
                        // remove and insert new
                        dgv.Rows.RemoveAt(lastRowIndex);
                        // Example: a row at 1 hovered over 3 is removed, the others shift up, and
                        // it is inserted at 3, landing exactly under the cursor.
                        dgv.Rows.Insert(dropIndex, moveRow);
                        lastRowIndex = dropIndex;
                    }

                }
                else
                    // no drag drop
                    e.Effect = DragDropEffects.None;
            };

            // DragDrop occurs only when the mouse button is released
            dgv.DragDrop += (_, e) =>
            {
                // Order is already final here; dropping only clears the drag state.
                if (!IsDragging) return;

                // Moved from row is moveRow

                // Mouse position
                var pt = dgv.PointToClient(new Point(e.X, e.Y));
                //  drop at row                
                var dropIndex = dgv.HitTest(pt.X, pt.Y).RowIndex;

                if (e.Effect == DragDropEffects.Move)
                {
                }

                IsDragging = false;
            };
        }

    }


}
