/*
 * Holds one table column's key, type and display name, all fixed at construction. Clone returns a
 * new instance carrying the same three values.
 */
namespace CadPlugin.LinetypeToolbars.Data.TableDatas {
    internal class TableColumn {
        public ColumnType Column { get; private set; }
        public string Name { get; private set; }
        public string ColumnId { get; private set; }

        public TableColumn(string columnId, ColumnType type, string name) {
            ColumnId = columnId;
            Column = type;
            Name = name;
        }

        public TableColumn Clone() {
            return new TableColumn(ColumnId, Column, Name);
        }
    }
}
