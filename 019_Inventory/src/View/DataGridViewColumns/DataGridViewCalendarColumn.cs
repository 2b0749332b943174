/*
 * Grid column whose cell template is a DataGridViewCalendarCell, optionally built with a date
 * format that every cell of the column then shares; CellTemplate only passes through to the base.
 */
using System.Windows.Forms;

namespace Inventory.View.DataGridViewColumns
{
    public class DataGridViewCalendarColumn : DataGridViewColumn
    {
        public DataGridViewCalendarColumn() : base(new DataGridViewCalendarCell()) { }
        public DataGridViewCalendarColumn(Isybau2015.DateTimeIsybauFormat f) : base(new DataGridViewCalendarCell(f)) { }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                base.CellTemplate = value;
            }
        }
    }
}
