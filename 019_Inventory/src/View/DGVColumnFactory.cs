/*
 * Creates DataGridView columns named after a ColumnID and carrying its tooltip text. It offers a
 * combo box column filled from a reference table, a three-state check box column, a calendar
 * column for a given date format, and a plain text box column. Only the text box column sets
 * HeaderText from id.Header.
 */
using Isybau2015;
using Isybau2015.ReferenceTables;
using System.Data;
using System.Windows.Forms;





namespace Inventory.View
{
    public static class DGVColumnFactory
    {

        /// <summary>
        /// Create a new column of type DataGridViewComboBoxColumn for a given reference table
        /// </summary>
        public static DataGridViewColumn CreateComboBoxColumn(ColumnID id, IReferenceTable table)
        {
            var dt = new DataTable();
            // Two unnamed columns hold each reference pair: the key in the first and the value in
            // the second.
            dt.Columns.Add();
            dt.Columns.Add();
            foreach (var refpair in table.Values)
                dt.Rows.Add(refpair.Key, refpair.Value);

            var col = new DataGridViewColumns.DataGridViewComboBoxCustomColumn()
            {
                Name = id.Name,
                ToolTipText = id.TooltipText
            };
            // The table is built in full before it is handed to the column.
            col.SetDataSource(dt);
            return col;
        }

        public static DataGridViewColumn CreateCheckBoxColumn(ColumnID id)
        {
            var col = new DataGridViewCheckBoxColumn()
            {
                Name = id.Name,
                ToolTipText = id.TooltipText,
                ThreeState = true
            };
            return col;
        }

        /// <summary>
        /// Creates a new column for date-time editing
        /// </summary>
        public static DataGridViewColumn CreateCalendarColumn(ColumnID id, DateTimeIsybauFormat format)
        {
            var col = new DataGridViewColumns.DataGridViewCalendarColumn(format)
            {
                Name = id.Name,
                ToolTipText = id.TooltipText
            };
            return col;
        }

        public static DataGridViewColumn CreateTextBoxColumn(ColumnID id)
        {
            var col = new DataGridViewTextBoxColumn()
            {
                Name = id.Name,
                HeaderText = id.Header,
                ToolTipText = id.TooltipText
            };
            return col;
        }
    }
}
