using System;
using System.Collections.Generic;
using System.Linq;

namespace Inventory.Model.ColumnsGroups
{
    /// <summary>
    /// A named set of columns whose list order is the display order.
    /// </summary>
    class ColumnGroup
    {
        // Name of the group as displayed in GUI and stored in XML
        public string Name { get; set; } = "[default]";

        // Columns visible and hidden in this group
        public IEnumerable<Column> Columns { get { return columns; } }
        private List<Column> columns = new List<Column>();

        /// <summary>
        /// Initializes columns to be shown as default
        /// </summary>
        public void Initialize(IEnumerable<string> columnNames)
        {
            // Appends without checking for duplicates; duplicate names make ReorderColumns throw
            // in ToDictionary.
            foreach (var name in columnNames)
            {
                columns.Add(new Column() { Name = name, Displayed = true, IsFixed = false });
            }

        }

        /// <summary>
        /// Column names that are not possed into this method are marked as not displayed.
        /// </summary>
        public void SetVisibleColumn(IEnumerable<string> columnNames)
        {
            // The match is exact and case-sensitive; names that are not in the group are ignored.
            var hashset = new HashSet<string>(columnNames);
            foreach (var column in columns)
            {
                column.Displayed = hashset.Contains(column.Name);
            }
        }

        /// <summary>
        /// Column names that are not possed into this method are marked as not fixed.
        /// </summary>
        public void SetFixedColumn(IEnumerable<string> columnNames)
        {
            var hashset = new HashSet<string>(columnNames);
            foreach (var column in columns)
            {
                column.IsFixed = hashset.Contains(column.Name);
            }
        }


        /// <summary>
        /// Puts the given names first in that order and keeps the other columns after them in their
        /// old relative order.
        /// </summary>
        public void ReorderColumns(IEnumerable<string> newColumnOrder)
        {
            var countId = columns.Count;

            // Move the columns that will not be in the group into other list
            // to be appended at the end of the columns list
            var otherColumns = new List<Column>();
            var newOrder = new HashSet<string>(newColumnOrder);
            foreach (var c in columns)
            {
                if (!newOrder.Contains(c.Name))
                    otherColumns.Add(c);
            }

            // Built before Clear so every Column object is kept; a name that is not in the group
            // throws KeyNotFoundException.
            var columnsMap = columns.ToDictionary(x => x.Name, x => x);
            columns.Clear();
            foreach (var name in newColumnOrder)
            {
                columns.Add(columnsMap[name]);
            }
            if (otherColumns.Count > 0)
                columns.AddRange(otherColumns);

            // A name given twice adds that column twice, which makes the count differ and throws.
            if (columns.Count != countId)
            {
                MyLog.MyTraceSource.Warning("Number of columns is corrupted. All columns: " + string.Join("", columns.Select(x => x.Name + ", ")));
                throw new MyExceptions.DuplicateElementException("Number of columns in a group is corrupted.");
            }

            // Cleanup
            newOrder.Clear();
            columnsMap.Clear();
        }
    }
}
