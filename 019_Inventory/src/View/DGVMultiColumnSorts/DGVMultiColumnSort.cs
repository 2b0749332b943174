/*
 * Lets a user sort a DataGridView by one column with a plain header click, or by several columns
 * in a chosen order. Holding Ctrl, seen through an application message filter, turns on selection
 * mode. In that mode header clicks append column indexes to selectedOrder, and Space passes that
 * list to the sort callback. Releasing Ctrl leaves the mode and clears the list. The constructor
 * gives each existing column a DGVColumnCustomHeader, which reads the selection back through
 * IsColumnIncluded and GetColumnText, and starts a CursorTooltip that follows the start and stop
 * events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace Inventory.View.DGVMultiColumnSorts
{
    public class DGVMultiColumnSort : IDisposable
    {
        private Action<ColumnsComparisonOrder> callback;
        /// <summary>
        /// Column indexes in click order. A click appends without checking, so clicking a column
        /// twice lists it twice, and GetColumnText reports its first position.
        /// </summary>
        private readonly List<int> selectedOrder = new List<int>();
        private MyMessageFilter messageFilter;
        private bool __selectingInProgress;

        public DataGridView DataGridView { get; private set; }

        public DGVMultiColumnSort(DataGridView dgv, Action<ColumnsComparisonOrder> sortMethod)
        {
            this.callback = sortMethod;
            DataGridView = dgv;
            // Only columns present at construction get the custom header. Columns added later keep
            // their default one.
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                col.HeaderCell = new DGVColumnCustomHeader(this);
            }
            dgv.ColumnHeaderMouseClick += Dgv_ColumnHeaderMouseClick;
            messageFilter = new MyMessageFilter(this);
            // The filter sees key messages for the application's message loop, not only those
            // aimed at this grid. Dispose removes it.
            Application.AddMessageFilter(messageFilter);
            // The tooltip object is kept reachable only by its subscriptions to this manager's
            // events.
            new CursorTooltip(this);
        }

        public event Action StartMultiSelection;
        public event Action StopMultiSelection;
        private void OnStartMultiSelection()
        {
            if (StartMultiSelection != null)
                StartMultiSelection();
        }
        private void OnStopMultiSelection()
        {
            if (StopMultiSelection != null)
                StopMultiSelection();
        }

        private void Dgv_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            Debug.WriteLine("Header click");
            if (!SelectingInProgress)
            {
                Debug.WriteLine("Sorting single column");
                // Outside selection mode, each click sorts by that column alone, through a
                // one-element order.
                callback(new ColumnsComparisonOrder(Enumerable.Repeat(e.ColumnIndex, 1)));
            }
            else
            {
                Debug.WriteLine("Selecting multiple for sort");
                // During selection a click only records the column. No sort happens until Space is
                // pressed.
                selectedOrder.Add(e.ColumnIndex);
            }
        }

        public void PerformMultiSort()
        {
            if (SelectingInProgress)
            {
                // An empty selection does nothing. Otherwise the list itself is passed, not a
                // copy, so it is cleared under any holder when selection mode ends.
                if (selectedOrder.Count > 0)
                    callback(new ColumnsComparisonOrder(selectedOrder));
            }
        }

        public bool SelectingInProgress
        {
            get
            {
                return __selectingInProgress;
            }
            set
            {
                // The XOR is true only when the value actually changes. Auto-repeated key-down
                // messages for a held Ctrl therefore neither restart selection nor clear the list.
                bool sent = __selectingInProgress ^ value;
                __selectingInProgress = value;
                if (sent && value)
                    OnStartMultiSelection();
                if (sent && (!value))
                    OnStopMultiSelection();
                // The recorded headers are invalidated before the list is cleared, because the
                // list says which headers still show a red number.
                if (sent)
                {
                    foreach (int column in selectedOrder)
                        DataGridView.InvalidateCell(column, -1);
                    selectedOrder.Clear();
                }
            }
        }

        public bool IsColumnIncluded(int column)
        {
            return selectedOrder.Contains(column);
        }

        public string GetColumnText(int column)
        {
            if (!IsColumnIncluded(column))
                throw new System.ArgumentException("Column <" + column.ToString() + "> not selected for sorting!");
            // The position is zero-based: the first clicked column shows "0".
            return (selectedOrder.FindIndex(x => x == column)).ToString();
        }

        public void Dispose()
        {
            // After this, DataGridView is null.
            Application.RemoveMessageFilter(messageFilter);
            messageFilter = null;
            DataGridView = null;
        }

        class MyMessageFilter : IMessageFilter
        {
            DGVMultiColumnSort manager;
            const int WM_KEYDOWN = 0x100;
            const int WM_KEYUP = 0x101;

            public MyMessageFilter(DGVMultiColumnSort mgr)
            {
                manager = mgr;
            }

            public bool PreFilterMessage(ref Message m)
            {
                uint m1 = 0;
                Keys keyCode;
                switch (m.Msg)
                {
                    case WM_KEYDOWN:
                        // The low 16 bits of wParam hold the virtual-key code. Either Ctrl key
                        // reports as ControlKey.
                        m1 = (uint)(int)m.WParam;
                        keyCode = (Keys)(int)(m1 & 65535);
                        if (keyCode == Keys.ControlKey)
                        {
                            manager.SelectingInProgress = true;
                        }
                        if (keyCode == Keys.Space)
                        {
                            if (manager.SelectingInProgress)
                            {
                                manager.PerformMultiSort();
                            }
                        }
                        break;

                    case WM_KEYUP:
                        m1 = (uint)(int)m.WParam;
                        keyCode = (Keys)(int)(m1 & 65535);
                        if (keyCode == Keys.ControlKey)
                        {
                            manager.SelectingInProgress = false;
                        }
                        break;
                }
                // Returning false lets every message go on to its target, so Ctrl and Space still
                // reach the focused control.
                return false;
            }
        }
    }
}
