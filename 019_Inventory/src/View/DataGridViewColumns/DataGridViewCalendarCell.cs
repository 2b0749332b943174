/*
 * Defines a grid cell that stores DateTime values and edits them with
 * DataGridViewCalendarEditingControl. The format chosen in the constructor becomes the cell's
 * Style.Format. That format controls how the picker displays the value, and ParseFormattedValue
 * expects exactly that pattern when it turns the edited text back into a DateTime.
 */
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Inventory.View.DataGridViewColumns
{
    public class DataGridViewCalendarCell : DataGridViewTextBoxCell
    {
        public DataGridViewCalendarCell() : base() { }
        public DataGridViewCalendarCell(Isybau2015.DateTimeIsybauFormat format)
        {
            string sFormat = "";
            switch (format)
            {
                // Full keeps the whole date, while YearMonth and Year drop the day, so for those
                // the editing control shows spin buttons instead of a drop-down calendar.
                case Isybau2015.DateTimeIsybauFormat.Full:
                    sFormat = "yyyy-MM-dd";
                    break;
                case Isybau2015.DateTimeIsybauFormat.YearMonth:
                    sFormat = "yyyy-MM";
                    break;
                case Isybau2015.DateTimeIsybauFormat.Year:
                    sFormat = "yyyy";
                    break;
                case Isybau2015.DateTimeIsybauFormat.Time:
                    sFormat = "HH:mm:ss";
                    break;
            }
            this.Style.Format = sFormat;
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            DataGridViewCalendarEditingControl ctl = DataGridView.EditingControl as DataGridViewCalendarEditingControl;
            // A cell with no value yet starts the picker at the current time, taken from
            // DefaultNewRowValue.
            if (this.Value == null)
            {
                ctl.Value = (System.DateTime)DefaultNewRowValue;
            }
            else
            {
                ctl.Value = (System.DateTime)this.Value;
            }
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            // The text is parsed with the same Style.Format pattern, so with "yyyy-MM" the text
            // "2015-06" becomes 1 June 2015, 00:00.
            return System.DateTime.ParseExact((string)formattedValue, Style.Format, CultureInfo.InvariantCulture);
        }

        public override System.Type EditType
        {
            get { return typeof(DataGridViewCalendarEditingControl); }
        }
        public override System.Type ValueType
        {
            get { return typeof(System.DateTime); }
        }
        public override object DefaultNewRowValue
        {
            get { return System.DateTime.Now; }
        }
    }
}
