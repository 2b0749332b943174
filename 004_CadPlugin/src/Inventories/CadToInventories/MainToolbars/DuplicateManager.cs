/*
 * Keeps one column of a DataGridView free of blank and repeated names. Each row add, row removal,
 * value change and edit end reruns CheckNames. CheckNames groups the rows by trimmed name, resets
 * every cell and marks blanks and duplicates in light red, setting IsValid. During an edit,
 * CellBeginEdit collects the other rows' names. The editor's KeyUp handler then shows an
 * ErrorProvider icon once the typed text matches one of them. That handler is attached when the
 * editing control appears and removed when the edit ends.
 */
using CadPlugin.Inventories;
using CadPlugin.Inventories.CadToInventories.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CadPlugin.Inventories.CadToInventories.MainToolbars
{
    class DuplicateManager
    {
        DataGridView dgv { get; set; }

        string columnName { get; set; }
        int columnIndex { get; set; }

        Color cellDefaultBackgroundColor { get; set; }
        Color cellErrorBackColor { get; set; }

        /// <summary>
        /// False until CheckNames first runs, since the constructor does not check; afterwards
        /// false when any name is blank or repeated.
        /// </summary>
        public bool IsValid { get; private set; }

        DataGridViewTextBoxEditingControl textControl { get; set; } = null;
        /// <summary>
        /// Names of every row except the one being edited, filled at CellBeginEdit and cleared when
        /// the edit ends.
        /// </summary>
        HashSet<string> currentNames {get;set;} = new HashSet<string>();

        ErrorProvider eProvider { get; set; }

        public DuplicateManager(DataGridView view, string columnName)
        {
            dgv = view;
            this.columnName = columnName;
            columnIndex = view.Columns[columnName].Index;

            cellDefaultBackgroundColor = this.dgv.DefaultCellStyle.BackColor;
            cellErrorBackColor = Color.FromArgb(255, 201, 201); // some light red

            eProvider = new ErrorProvider();

            this.dgv.RowsAdded += Dgv_RowsAdded;
            this.dgv.RowsRemoved += Dgv_RowsRemoved;
            this.dgv.CellValueChanged += Dgv_CellValueChanged;
            this.dgv.CellBeginEdit += Dgv_CellBeginEdit;
            this.dgv.CellEndEdit += Dgv_CellEndEdit;
            this.dgv.EditingControlShowing += Dgv_EditingControlShowing;

            

        }

        /// <summary>
        /// Attaches the live check to the text editor. Dgv_CellEndEdit detaches it, so repeated
        /// edits do not stack handlers on a reused control.
        /// </summary>
        void Dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            textControl = e.Control as DataGridViewTextBoxEditingControl;
            if (textControl == null)
                return;

            textControl.KeyUp += TextControl_KeyUp;
            
        }

        /// <summary>
        /// Compares the raw, untrimmed text with exact case. So typing "Pump " next to "Pump" shows
        /// no icon, yet CheckNames trims both and flags them once the edit ends.
        /// </summary>
        void TextControl_KeyUp(object sender, KeyEventArgs e)
        {
            var val = textControl.EditingControlFormattedValue as string;

            eProvider.Clear();
            if (currentNames.Contains(val))
            {
                // Negative padding places the icon inside the editor's right edge.
                eProvider.SetIconPadding(textControl, -20);
                eProvider.SetError(this.textControl, "Name is taken.");                  
            }


        }

        void Dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (textControl != null)
                textControl.KeyUp -= TextControl_KeyUp;
            eProvider.Clear();
            currentNames.Clear();
            CheckNames();
        }

        void Dgv_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {

            // Clears the error colour on the cell being edited while the user types.
            dgv[e.ColumnIndex, e.RowIndex].Style.BackColor = cellDefaultBackgroundColor;

            currentNames.Clear();
            // Reads the watched column whichever column is being edited, skipping only the edited
            // row.
            foreach (DataGridViewRow row in this.dgv.Rows)
            {
                if (row.Index == e.RowIndex) continue;


                string name = row.Cells[columnIndex].Value as string;

                if (!currentNames.Contains(name))
                    currentNames.Add(name);

            }
        }



        void Dgv_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {

            CheckNames();
        }

        void Dgv_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {

            CheckNames();
        }

        void Dgv_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            CheckNames();
        }

        /// <summary>
        /// Rebuilds the grouping from scratch each time. Example: names "Pump", " Pump" and empty
        /// share the key "Pump" or "". Both Pump cells turn red with "Name is used more than
        /// once.", the empty one reads "Name not entered!", and IsValid ends false.
        /// </summary>
        private void CheckNames()
        {
            var dic = new Dictionary<string, List<DataGridViewCell>>();

            var count = dgv.Rows.Count;
            
            for(int i=0;i<count;i++)
            {
                var cell = dgv[columnIndex, i] as DataGridViewTextBoxCell;

                var name = (cell.Value as string);
                name = name??"";
                name = name.Trim();

                if (!dic.ContainsKey(name))
                    dic.Add(name, new List<DataGridViewCell>());

                dic[name].Add(cell);

                // Every cell is reset first, so cells fixed since the last check lose their marks.
                cell.Style.BackColor = cellDefaultBackgroundColor;
                cell.ToolTipText = null;


            }
            IsValid = true;
            foreach (var item in dic)
            {
                
                // A blank name is an error even when it occurs only once.
                if (item.Key == "" || item.Value.Count > 1)
                {
                    IsValid = false;
                    foreach (var cell in item.Value)
                    {
                        cell.Style.BackColor = cellErrorBackColor;
                        if (item.Key == "")
                            cell.ToolTipText = "Name not entered!";
                        else
                            cell.ToolTipText = "Name is used more than once.";
                    }
                }
                item.Value.Clear();
            }

            dic.Clear();
        }

    }
}
