/*
 * Two grid helpers. The first listens to a DataGridView's selection and mouse events and shows a
 * tooltip beside the last hovered cell: the sum of the selected cells when all of them are
 * numbers, otherwise how many cells are selected. The tooltip appears only when the selection
 * stays within one column. The second keeps per-column visibility flags (the user's choice plus
 * pipe and shaft flags) and applies them to a column collection when the grid switches between
 * pipe and shaft mode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Inventory.View.StatusDataControl
{
    /// <summary>
    /// 1列内のセルを選択した時、値が数値なら選択したセルの合計値を、そうでなければ選択したセルの数をツールチップ表示する。
    /// ただし、複数列にまたがって選択していると表示しない。
    /// </summary>
    public class DGVColumnCalculator
    {
        private readonly DataGridView dataGridView;
        /// <summary>
        /// X holds the row index and Y the column index, the reverse of the usual order; the lookup
        /// in the selection handler reads them the same way.
        /// </summary>
        private Point currentCell = new Point();
        private ToolTip toolTip = new ToolTip();

        public DGVColumnCalculator(DataGridView dgv)
        {
            dataGridView = dgv;
            dgv.SelectionChanged += Dgv_SelectionChanged;
            dgv.MouseLeave += (_, __) => toolTip.Hide(dataGridView);
            dgv.CellMouseEnter += (_, e) =>
                {
                    currentCell.X = e.RowIndex;
                    currentCell.Y = e.ColumnIndex;
                };
        }

        private void Dgv_SelectionChanged(object sender, EventArgs e)
        {
            toolTip.Hide(dataGridView);
            // Stays -1 when nothing is selected; the handler returns as soon as a second column
            // index appears.
            int colNo = -1;
            if (dataGridView.SelectedCells != null)
            {
                foreach (DataGridViewCell cell in dataGridView.SelectedCells)
                {
                    if (colNo == -1)
                        colNo = cell.ColumnIndex;
                    else if (colNo != cell.ColumnIndex)
                        return;
                }
            }
            if (colNo == -1) return;
            DataGridViewSelectedCellCollection cells = dataGridView.SelectedCells;

            double sum = 0; bool isnumber = true;
            foreach (DataGridViewCell cell in cells)
            {
                // Non-empty strings are parsed as numbers and int or double values are added
                // directly. Null or empty values count as non-numeric, so the tooltip shows a
                // count instead. For example, "1.5" and 2 give "= 3.50".
                if (!string.IsNullOrEmpty(cell.Value as string))
                {
                    double tmp = 0;
                    if (!double.TryParse(cell.Value as string, out tmp))
                    {
                        isnumber = false;
                        break;
                    }
                    sum += tmp;
                }
                else if (cell.Value is int)
                    sum += (int)cell.Value;
                else if (cell.Value is double)
                    sum += (double)cell.Value;
                else
                {
                    isnumber = false;
                    break;
                }
            }
            string text = "";
            if (isnumber)
                text = "= " + sum.ToString("0.00");
            else
            {
                text = "total= " + cells.Count;
                // A count tooltip for a single cell is not shown.
                if (cells.Count == 1) return;
            }

            // The tooltip is placed at the top-right corner of the hovered cell and lasts 20000
            // ms.
            if (currentCell.X < dataGridView.Rows.Count && currentCell.Y < dataGridView.Columns.Count)
            {
                Rectangle rect = dataGridView.GetCellDisplayRectangle(currentCell.Y, currentCell.X, true);
                Point p = new Point(rect.Right, rect.Y);
                toolTip.Show(text, dataGridView, p.X, p.Y, 20000);
            }
        }
    }

    public class LeftDGVManagerVisibleColumns
    {
        /// <summary>
        /// UserColumns is the user's choice. CurrentColumns is what was last applied, which is the
        /// user's choice masked by the mode. PipeColumns and ShaftColumns mark the columns that
        /// belong to each mode.
        /// </summary>
        public bool[] UserColumns { get; private set; }
        public bool[] CurrentColumns { get; private set; }
        public bool[] PipeColumns { get; private set; }
        public bool[] ShaftColumns { get; private set; }
        private int columnCount;

        public bool this[int index]
        {
            get { return UserColumns[index]; }
            // Writes only UserColumns. It does not change CurrentColumns or any grid column until
            // a Switch method runs.
            set
            {
                UserColumns[index] = value;
            }
        }

        public LeftDGVManagerVisibleColumns(int columnCount)
        {
            this.columnCount = columnCount;
            UserColumns = Enumerable.Repeat(true, columnCount).ToArray();
            CurrentColumns = Enumerable.Repeat(true, columnCount).ToArray();
            PipeColumns = Enumerable.Repeat(false, columnCount).ToArray();
            ShaftColumns = Enumerable.Repeat(false, columnCount).ToArray();
        }

        /// <summary>
        /// Any column not listed becomes hidden in both arrays. The grid columns themselves are not
        /// updated here.
        /// </summary>
        public void SetUserColumns(params int[] indexes)
        {
            HashSet<int> set = new HashSet<int>(indexes);
            for (int i = 0; i < columnCount; i++)
                CurrentColumns[i] = UserColumns[i] = set.Contains(i);
        }

        /// <summary>
        /// Adds flags and never clears them, so repeated calls add to the existing set.
        /// </summary>
        public void SetPipeColumns(params int[] indexes)
        {
            foreach (int index in indexes)
                PipeColumns[index] = true;
        }
        public void SetShaftColumns(params int[] indexes)
        {
            foreach (int index in indexes)
                ShaftColumns[index] = true;
        }

        public void SwitchToPipe(DataGridViewColumnCollection columns)
        {
            for (int i = 0; i < columnCount; i++)
            {
                bool tmp = true;
                // Columns with neither flag are skipped, so their visibility stays as it is. If a
                // column has both flags, the pipe check wins.
                if (PipeColumns[i])
                    tmp = true;
                else if (ShaftColumns[i])
                    tmp = false;
                else
                    continue;
                // A pipe column is shown only if the user chose it; shaft columns are hidden.
                CurrentColumns[i] = UserColumns[i] & tmp;
                columns[i].Visible = CurrentColumns[i];
            }
        }

        public void SwitchToShaft(DataGridViewColumnCollection columns)
        {
            for (int i = 0; i < columnCount; i++)
            {
                bool tmp = true;
                // The same rule in reverse. A column with both flags is hidden here, because the
                // pipe check comes first.
                if (PipeColumns[i])
                    tmp = false;
                else if (ShaftColumns[i])
                    tmp = true;
                else
                    continue;
                CurrentColumns[i] = UserColumns[i] & tmp;
                columns[i].Visible = CurrentColumns[i];
            }
        }
    }
}
