/*
 * Lets the user reorder the rows of a DataGridView by dragging them with the mouse. The
 * constructor hooks the grid's mouse events. A press records the row, and moving inside that row
 * starts a drag. Each time the pointer enters another row, the dragged row is moved there.
 * Releasing the button or leaving the grid ends the drag and raises DraggingCompleted.
 * RowAllowedToDrag can veto both starting a drag on a row and dropping onto a target row.
 */
using System;
using System.Windows.Forms;

namespace Inventory.View.DataGridViewColumnReorderingControl {
    public class DataGridViewDrag {
        private readonly DataGridView dgv;
        private int clickedRow;

        public event Action DraggingCompleted;
        public event Func<int, bool> RowAllowedToDrag;
        /// <summary>
        /// With no subscriber, every row may be dragged and targeted.
        /// </summary>
        private bool OnRowAllowedToDrag(int rowIndex) {
            if (RowAllowedToDrag != null)
                return RowAllowedToDrag(rowIndex);
            else
                return true;
        }


        private bool pressed = false;
        private bool isDragging = false;
        private DataGridViewRow draggedRow = null;
        public DataGridViewDrag(DataGridView dataGridView) {
            dgv = dataGridView;
            dgv.CellMouseDown += Dgv_CellMouseDown;
            dgv.CellMouseUp += Dgv_CellMouseUp;
            dgv.CellMouseEnter += Dgv_CellMouseEnter;
            dgv.MouseLeave += Dgv_MouseLeave;
            dgv.CellMouseMove += Dgv_CellMouseMove;
            dgv.MultiSelect = false;
        }

        /// <summary>
        /// Leaving the grid also clears the press, so the drag cannot resume when the pointer comes
        /// back.
        /// </summary>
        private void Dgv_MouseLeave(object sender, EventArgs e) {
            if (isDragging)
                stopDragging();
            pressed = false;
        }

        private void Dgv_CellMouseEnter(object sender, DataGridViewCellEventArgs e) {
            if (e.RowIndex == -1)
                return;
            // The new-row placeholder is never moved and never used as a target.
            if (isDragging && !draggedRow.IsNewRow && !dgv.Rows[e.RowIndex].IsNewRow && OnRowAllowedToDrag(e.RowIndex)) {
                dgv.SuspendLayout();
                // The removal shifts the later rows up, so dragging row 2 into row 5 puts it after
                // the former row 5.
                dgv.Rows.RemoveAt(draggedRow.Index);
                dgv.Rows.Insert(e.RowIndex, draggedRow);
                // This moves the current cell onto the row at its new index, keeping the same
                // column.
                dgv.CurrentCell = dgv[dgv.CurrentCell.ColumnIndex, draggedRow.Index];
                dgv.ResumeLayout();
            }
        }

        private void Dgv_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e) {
            // A header press stores -1 and so never starts a drag.
            if (pressed && e.RowIndex >=0 && e.RowIndex == clickedRow)
                if ( OnRowAllowedToDrag(e.RowIndex))
                    startDragging(e.RowIndex);
        }

        private void Dgv_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e) {
            if (isDragging)
                 stopDragging();
            pressed = false;
        }

        private void Dgv_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e) {
            pressed = true;
            clickedRow = e.RowIndex;
        }
        private void startDragging(int rowIndex) {
            dgv.Cursor = System.Windows.Forms.Cursors.Hand;
            isDragging = true;
            draggedRow = dgv.Rows[rowIndex];
            dgv.MultiSelect = false;
        }
        private void stopDragging() {
            dgv.Cursor = System.Windows.Forms.Cursors.Arrow;
            isDragging = false;
            draggedRow = null;
            DraggingCompleted?.Invoke();
         }
    }
}
