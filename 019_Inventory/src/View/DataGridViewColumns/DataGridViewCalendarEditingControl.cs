/*
 * Provides the DateTimePicker that a DataGridView hosts to edit calendar cells. The grid sets the
 * row, the style and the value through the IDataGridViewEditingControl members.
 * ApplyCellStyleToEditingControl switches the picker to the cell's custom format, and the
 * formatted value is read and written as text in that format. Every value change marks the control
 * as changed and tells the grid that the current cell is dirty.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Inventory.View.DataGridViewColumns
{
    public class DataGridViewCalendarEditingControl : DateTimePicker, IDataGridViewEditingControl
    {
        private DataGridView dgv;
        private int rowIndex;
        private bool valueChanged = false;

        public DataGridViewCalendarEditingControl() : base() { }
        public object EditingControlFormattedValue
        {
            get
            {
                return Value.ToString(CustomFormat);
            }
            set
            {
                try
                {
                    // Non-string values are ignored, and a string that does not match CustomFormat
                    // falls back to the current time instead of throwing.
                    if (value is string)
                    {
                        Value = System.DateTime.ParseExact((string)value, CustomFormat, CultureInfo.InvariantCulture);
                    }
                }
                catch
                {
                    Value = System.DateTime.Now;
                }
            }
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            this.Font = dataGridViewCellStyle.Font;
            CalendarForeColor = dataGridViewCellStyle.ForeColor;
            CalendarMonthBackground = dataGridViewCellStyle.BackColor;
            Format = DateTimePickerFormat.Custom;
            CustomFormat = dataGridViewCellStyle.Format;
            // Formats without a day part, such as "yyyy" or "HH:mm:ss", get up/down spin buttons,
            // while "yyyy-MM-dd" keeps the drop-down calendar.
            ShowUpDown = !CustomFormat.Contains("dd");
        }

        public DataGridView EditingControlDataGridView
        {
            get { return dgv; }
            set { dgv = value; }
        }

        public int EditingControlRowIndex
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }

        public bool EditingControlValueChanged
        {
            get { return valueChanged; }
            set { valueChanged = value; }
        }

        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Navigation keys always stay with the picker so they move between the date parts; any
            // other key goes to the picker only when the grid does not want it.
            switch (key & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Down:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageDown:
                case Keys.PageUp:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public Cursor EditingPanelCursor
        {
            get { return base.DefaultCursor; }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            valueChanged = true;
            // Round-trips the value through CustomFormat, which trims it to what the format shows:
            // with "yyyy", 10 June 2015 becomes 1 January 2015.
            EditingControlFormattedValue = Value.ToString(CustomFormat);
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        protected override void OnValueChanged(System.EventArgs eventargs)
        {
            // Notify the DataGridView that the contents of the cell have changed.
            valueChanged = true;
            EditingControlDataGridView.NotifyCurrentCellDirty(true);
            base.OnValueChanged(eventargs);
        }
    }
}
