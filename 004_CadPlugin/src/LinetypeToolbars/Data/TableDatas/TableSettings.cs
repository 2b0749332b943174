/*
 * Holds a table layout: a fixed header column, an ordered list of value columns and a flag for
 * showing a sum row, and can flatten or copy that layout.
 */
using CadPlugin.Toolbars.ControlBars.LinetypeToolbar;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.LinetypeToolbars.Data.TableDatas
{
    internal class TableSettings
    {
        public TableColumn Header
        { get; private set; }

        public IList<TableColumn> Columns
        { get; private set; }

        /// <summary>
        /// Counts the header plus every value column, so an empty Columns list gives 1.
        /// </summary>
        public int TotalColumnsCount
        { get { return Columns.Count + 1; } }

        public int ValueColumnsCount
        { get { return Columns.Count; } }

        public bool ShowSumRow
        { get; set; }

        public TableSettings()
        {
            ShowSumRow = true;
            Header = new TableColumn(ToolbarNodManager.HeaderColumn, ColumnType.Header, "Name");
            Columns = new List<TableColumn>();
        }

        public IList<TableColumn> GetAllColumns()
        {
            // The header always comes first, followed by the value columns in order; the returned
            // list is new, so adding to it leaves Columns unchanged.
            return new[] { Header }.Concat(Columns).ToList();
        }

        public TableSettings Clone()
        {
            var n = new TableSettings();
            n.Header = Header.Clone();
            // The copy gets its own list filled with each column's Clone() result, so adding or
            // removing columns on one side does not affect the other.
            foreach (var c in Columns) n.Columns.Add(c.Clone());
            n.ShowSumRow = ShowSumRow;

            return n;
        }
    }
}
