/*
 * Carries the ordered column indexes for a sort, holding the given sequence itself rather than a
 * copy.
 */
using System.Collections.Generic;

namespace Inventory.View.DGVMultiColumnSorts
{
    public class ColumnsComparisonOrder
    {
        public IEnumerable<int> Indexes { get; private set; }

        public ColumnsComparisonOrder(IEnumerable<int> indexes)
        {
            Indexes = indexes;
        }
    }
}
