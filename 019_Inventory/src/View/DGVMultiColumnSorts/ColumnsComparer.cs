/*
 * Compares two rows for the grid's multi-column sort, reading cell values through a
 * caller-supplied function. Columns are tried in the given order, and later columns are read only
 * while earlier ones tie. The column order from ColumnsComparisonOrder is copied into an array
 * when the comparer is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Inventory.View.DGVMultiColumnSorts
{
    public class ColumnsComparer<T> : IComparer<T>
    {
        private SortOrder order;
        private Func<int, T, Object> getValue;
        private int[] indexes;

        public ColumnsComparer(SortOrder order, Func<int, T, Object> getTValue, ColumnsComparisonOrder columns)
        {
            indexes = columns.Indexes.ToArray();
            // Compare reads indexes[0] without checking, so an empty order is rejected here
            // instead.
            if (indexes.Length == 0) throw new System.ArgumentException("Comparing columns index collection must have at least 1 index.");
            this.order = order;
            getValue = getTValue;
        }

        public int Compare(T x, T y)
        {
            int result = 0;
            int sortDirection = (this.order == SortOrder.Ascending) ? 1 : -1;
            int index = 0;
            do
            {
                int columnIndex = indexes[index];
                Object valueX = getValue(columnIndex, x);
                Object valueY = getValue(columnIndex, y);
                IComparable c1 = valueX as IComparable;
                IComparable c2 = valueY as IComparable;
                // This is reference equality, true when both values are null or are the same
                // object. Equal but distinct values go on to CompareTo. Values that are not
                // IComparable become null through "as" and sort as null, which comes before any
                // non-null value when ascending.
                if (c1 == c2)
                {
                    result = 0;
                }
                else if (c1 == null) result = -1; else if (c2 == null) result = 1;
                else result = c1.CompareTo(c2);
                // One direction applies to every column: a 1 under Descending becomes -1.
                result *= sortDirection;
                index += 1;
                // After the last column the result is returned even when it is 0, so the loop
                // never reads past the array.
                if (index >= indexes.Length) return result;
            } while (result == 0);
            return result;
        }
    }
}
