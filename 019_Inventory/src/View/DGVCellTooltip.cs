/*
 * Watches a DataGridView's cell enter and leave events and records the cell under the mouse. For
 * data cells it asks the TooltipMessageRequired callback for a message, passing the row and column
 * in a DGVCellTooltipEventArgs that the handler fills in.
 */
using System;
using System.Windows.Forms;

namespace Inventory.View
{
    class DGVCellTooltipEventArgs : EventArgs
    {
        public string Message { get; set; } = "";
        public int RowIndex { get; private set; }
        public int ColumnIndex { get; private set; }

        public DGVCellTooltipEventArgs(int row, int column)
        {
            RowIndex = row;
            ColumnIndex = column;
        }
    }

    class DGVCellTooltip
    {
        static ToolTip tooltip = new ToolTip();
        DataGridView dgv;
        /// <summary>
        /// -1 means no cell has been entered yet.
        /// </summary>
        int currentRowIndex = -1;
        int currentColumnIndex = -1;
        bool insideCell = false;
        public Action<DGVCellTooltipEventArgs> TooltipMessageRequired;

        public DGVCellTooltip(DataGridView dataGridView)
        {
            dgv = dataGridView;
            dgv.CellMouseEnter += Dgv_CellMouseEnter;
            dgv.CellMouseLeave += Dgv_CellMouseLeave;
        }

        private void Dgv_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Indices are stored even for header cells, before the check below returns.
            currentRowIndex = e.RowIndex;
            currentColumnIndex = e.ColumnIndex;

            // Header cells report -1 as their row or column index; they get no message request,
            // and insideCell stays unchanged.
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
                return;

            insideCell = true;

            var text = "";
            var args = new DGVCellTooltipEventArgs(currentRowIndex, currentColumnIndex);
            TooltipMessageRequired?.Invoke(args);
            // A handler may set Message to null; it is treated as an empty string.
            text = args.Message ?? "";
        }

        private void Dgv_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            insideCell = false;
        }
    }
}
