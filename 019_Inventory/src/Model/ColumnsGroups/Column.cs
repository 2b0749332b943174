/*
 * One column entry of a column group: its name, whether it is shown, and whether it is fixed.
 */
namespace Inventory.Model.ColumnsGroups
{
    class Column
    {
        public string Name { get; set; }
        public bool Displayed { get; set; }
        public bool IsFixed { get; set; }
    }
}
