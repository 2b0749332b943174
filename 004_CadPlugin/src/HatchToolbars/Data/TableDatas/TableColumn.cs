/*
 * Describes one loaded table column: its entry name such as Column0, its type and its header text,
 * all fixed at construction; Clone makes an equal copy.
 */
namespace CadPlugin.HatchToolbars.Data.TableDatas
{
    internal class TableColumn
    {
        public ColumnType Column { get; private set; }
        public string Name { get; private set; }
        public string ColumnId { get; private set; }
        public TableColumn(string columnId, ColumnType type, string name)
        {
            ColumnId = columnId;
            Column = type;
            Name = name;
        }

        public TableColumn Clone()
        {
            return new TableColumn(ColumnId, Column, Name);
        }
    }
}
