using System;
using System.Windows.Forms;

namespace ZustandsDataLoad.View.ExportCSV
{
    /// <summary>
    /// Checkbox columns of a grid that check or uncheck all selected rows at once: clicking the
    /// checkbox of a selected row sets the same value in that column of every selected row.
    /// </summary>
    internal class DataGridViewMultilineCheck : IDisposable
    {
        readonly DataGridView grid;
        readonly int[] columns;

        public DataGridViewMultilineCheck(DataGridView grid, params int[] checkColumns)
        {
            this.grid = grid;
            columns = checkColumns;
            grid.CellContentClick += Grid_CellContentClick;
        }

        void Grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || Array.IndexOf(columns, e.ColumnIndex) < 0) return;

            grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            object value = grid[e.ColumnIndex, e.RowIndex].Value;
            if (!grid.Rows[e.RowIndex].Selected) return;

            foreach (DataGridViewRow row in grid.SelectedRows)
                if (row.Index != e.RowIndex)
                    row.Cells[e.ColumnIndex].Value = value;
        }

        public void Dispose()
        {
            grid.CellContentClick -= Grid_CellContentClick;
        }
    }
}
