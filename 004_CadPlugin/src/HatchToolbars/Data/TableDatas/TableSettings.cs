/*
 * Holds a table layout: one fixed header column labelled "Name", a list of value columns, and a
 * flag for a sum row. The header is kept apart from Columns, and both GetAllColumns and Clone put
 * it first.
 */
namespace CadPlugin.HatchToolbars.Data.TableDatas
{
    using System.Collections.Generic;
    using System.Linq;

    internal class TableSettings
    {
        public TableColumn Header { get; private set; }

        public IList<TableColumn> Columns { get; private set; }

        /// <summary>
        /// Counts the header as well, so three value columns give 4.
        /// </summary>
        public int TotalColumnsCount => Columns.Count + 1;

        public int ValueColumnsCount => Columns.Count;

        public bool ShowSumRow { get; set; }

        public TableSettings()
        {
            this.ShowSumRow = true;
            this.Header = new TableColumn(ToolbarNodManager.HeaderColumn, ColumnType.Header, "Name");
            this.Columns = new List<TableColumn>();
        }

        public IList<TableColumn> GetAllColumns()
        {
            return new[] { this.Header }.Concat(this.Columns).ToList();
        }

        public TableSettings Clone()
        {
            var clone = new TableSettings();
            clone.Header = this.Header.Clone();
            clone.ShowSumRow = this.ShowSumRow;
            foreach (var column in this.Columns) clone.Columns.Add(column.Clone());
            return clone;
        }
    }
}
