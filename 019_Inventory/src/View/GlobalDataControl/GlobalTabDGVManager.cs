/*
 * Shows the AbwassertechnischeAnlagen of one loaded Identifikation in a grid that supplies its
 * cell values on demand through CellValueNeeded. The constructor builds nine fixed columns, adds
 * them to the grid in AllColumnNames order and applies the visibility and order kept by a
 * ColumnGroupsManager. initializeColumns reapplies that layout after the reordering dialog and
 * raises RepopulateDataRequest. LoadData keeps the Identifikation and the entries of its first
 * Stammdatenkollektiv, and getValueForCell maps a row and column index onto them.
 */
using Inventory.Model.ColumnsGroups;
using Inventory.View.DataGridViewColumnReorderingControl;
using Isybau2015;
using Isybau2015.ReferenceTables.G;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace Inventory.View.GlobalDataControl
{
    public class GlobalTabDGVManager
    {
        /// <summary>
        /// Starts with an empty handler so it can be invoked without a null check; the first raise
        /// already happens inside the constructor, before any caller could subscribe.
        /// </summary>
        public event Action RepopulateDataRequest = new Action(() => { });
        private ColumnGroupsManager columnsManager;
        private readonly DataGridView dataGridView;

        /// <summary>
        /// Column objects by ColumnID name, filled once in the constructor.
        /// </summary>
        private Dictionary<string, DataGridViewColumn> allColumns = new Dictionary<string, DataGridViewColumn>();

        /// <summary>
        /// Row source: grid row i shows element i; null until LoadData finds data.
        /// </summary>
        private Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen[] displayedData;

        private Identifikation identifikation;

        private MainFormStatusText statusText { get; set; }

        public GlobalTabDGVManager(DataGridView dgv, MainFormStatusText status)
        {
            statusText = status;
            dataGridView = dgv;
            dgv.Columns.Clear();
            // The order of this list fixes each column's index in dataGridView.Columns, and
            // getValueForCell switches on that index, so both must change together.
            AllColumnNames = new List<string>()
            {
                IsybauColumns.AdminLiegenBezeichnung.Name,
                IsybauColumns.AdminLiegenSchaftsnummer.Name,
                IsybauColumns.AbwasserLageStrassenschluessel.Name,
                IsybauColumns.AbwasserLageStrassename.Name,
                IsybauColumns.AbwasserLageOrtsteilschluessel.Name,
                IsybauColumns.AbwasserLageOrtsteilname.Name,
                IsybauColumns.AbwasserLageOberflaeche.Name,
                IsybauColumns.AbwasserLageKommentar.Name,
                IsybauColumns.AbwasserLageUeber.Name
                
            };
            columnsManager = new ColumnGroupsManager();
            columnsManager.Load(AllColumnNames, AllColumnNames.Take(1), "Global", null);

            ColumnID cur;

            cur = IsybauColumns.AdminLiegenBezeichnung;
            allColumns.Add(cur.Name, DGVColumnFactory.CreateTextBoxColumn(cur));
            // The first column, whose name ObjectNameColumn returns, stays in view during
            // horizontal scrolling.
            allColumns[cur.Name].Frozen = true;
            cur = IsybauColumns.AdminLiegenSchaftsnummer;
            allColumns.Add(cur.Name, DGVColumnFactory.CreateTextBoxColumn(cur));
            cur = IsybauColumns.AbwasserLageStrassenschluessel;
            allColumns.Add(cur.Name, DGVColumnFactory.CreateTextBoxColumn(cur));
            cur = IsybauColumns.AbwasserLageStrassename;
            allColumns.Add(cur.Name, DGVColumnFactory.CreateTextBoxColumn(cur));
            cur = IsybauColumns.AbwasserLageOrtsteilschluessel;
            allColumns.Add(cur.Name, DGVColumnFactory.CreateTextBoxColumn(cur));
            cur = IsybauColumns.AbwasserLageOrtsteilname;
            allColumns.Add(cur.Name, DGVColumnFactory.CreateTextBoxColumn(cur));
            cur = IsybauColumns.AbwasserLageOberflaeche;
            // Only the Oberflaeche column is a combo box, filled from G106.Instance; Ueber is a
            // check box.
            allColumns.Add(cur.Name, DGVColumnFactory.CreateComboBoxColumn( cur, G106.Instance));
            cur = IsybauColumns.AbwasserLageKommentar;
            allColumns.Add(cur.Name, DGVColumnFactory.CreateTextBoxColumn(cur));
            cur = IsybauColumns.AbwasserLageUeber;
            allColumns.Add(cur.Name, DGVColumnFactory.CreateCheckBoxColumn(cur));

            foreach (var kvPair in allColumns)
            {
                // Text columns are made read-only; the combo and check box columns keep their
                // default, and CellValuePushed does nothing with edits.
                if ((kvPair.Value is DataGridViewTextBoxColumn))
                    kvPair.Value.ReadOnly = true;
                kvPair.Value.SortMode = DataGridViewColumnSortMode.Automatic;
            }
            dataGridView.Invalidated += (_,__) => { Debug.WriteLine("Global DGV redrawn"); };
            // Order:
            foreach (var colName in AllColumnNames)
            {
                var col = allColumns[colName];
                col.MinimumWidth = 70;
                col.SortMode = DataGridViewColumnSortMode.Automatic;
                dataGridView.Columns.Add(col);
            }
            initializeColumns();
            foreach (DataGridViewColumn col in dgv.Columns)
                col.SortMode = DataGridViewColumnSortMode.Automatic;
            dataGridView.CellValueNeeded += DataGridView_CellValueNeeded;
            dataGridView.CellValuePushed += DataGridView_CellValuePushed;
            dataGridView.CellMouseEnter += (_, e) =>
            {
                // Hovering a cell shows that column's description in the status text, and leaving
                // the cell hides the message.
                status.ShowIsybauColumnDescription(dataGridView, e.ColumnIndex);
            };
            dataGridView.CellMouseLeave += (_, __) =>
            {
                status.HideMessage();
            };
        }

        private void OnRepopulateDataRequest()
        {
            RepopulateDataRequest.Invoke();
        }


        public ICollection<string> AllColumnNames { get; private set; }

        /// <summary>
        /// Name of the frozen first column, the one answered by case 0 of getValueForCell.
        /// </summary>
        public string ObjectNameColumn
        {
            get
            {
                return IsybauColumns.AdminLiegenBezeichnung.Name;
            }
        }


        private void DataGridView_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {   // Not needed for this grid
        }

        private void DataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {   // Fill Cell
            // A null result leaves e.Value as the grid supplied it.
            var value = getValueForCell(e.RowIndex, e.ColumnIndex);
            if (value != null)
                e.Value = value;
        }

        /// <summary>
        /// Visible columns take a DisplayIndex equal to their position in the visible list; hidden
        /// ones follow in Columns order. Example: if only the columns at Columns index 3 and 0 are
        /// visible, in that order, index 3 gets DisplayIndex 0, index 0 gets 1, and the seven
        /// hidden columns get 2 to 8.
        /// </summary>
        private void initializeColumns()
        {
            var visibleColumns = columnsManager.VisibleColumnNames().ToList();
            var visibleColumnsHashSet = new HashSet<string>(visibleColumns);
            dataGridView.SuspendLayout();
            int nextIndex = visibleColumns.Count;
            foreach (DataGridViewColumn dgvColumn in dataGridView.Columns)
            {
                var name = dgvColumn.Name;
                int pos = visibleColumns.IndexOf(name);
                if (pos > -1)   // Column visible
                {
                    dgvColumn.Visible = true;
                    dgvColumn.DisplayIndex = pos;
                }
                else
                {
                    dgvColumn.Visible = false;
                    dgvColumn.DisplayIndex = nextIndex++;
                }
            }
            // Layout resumes without an immediate pass; Invalidate then requests the redraw before
            // subscribers are asked to repopulate.
            dataGridView.ResumeLayout(false);
            dataGridView.Invalidate();
            OnRepopulateDataRequest();
        }

        public void StartColumnReorderingForm()
        {
            var catg = new DataGridViewColumnReorderingController();
            // Only an OK result saves the groups and reapplies the layout; any other result does
            // neither.
            var result = catg.OpenForm(columnsManager.ColumnGroups,"[Global] Columns for objects");
            if (result == DialogResult.OK)
            {
                columnsManager.Save();
                initializeColumns();
            }
        }

        public void LoadData(Identifikation id)
        {
            // Rows and references are cleared first, so an id with no usable data leaves an empty
            // grid with nothing from the previous load.
            dataGridView.RowCount = 0;
            displayedData = null;
            identifikation = null;
            try
            {
                // Only the first Stammdatenkollektiv is shown; one without an
                // AbwassertechnischeAnlagen list leaves the grid empty.
                if (id != null
                    && id.Datenkollektive.Stammdatenkollektiv != null
                    && id.Datenkollektive.Stammdatenkollektiv.Count > 0
                    && id.Datenkollektive.Stammdatenkollektiv[0].AbwassertechnischeAnlagen != null
                    )
                {
                    identifikation = id;
                    displayedData = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen[
                        id.Datenkollektive.Stammdatenkollektiv[0].AbwassertechnischeAnlagen.Count];
                    for (int i = 0; i < displayedData.Length; i++)
                    {
                        // Copies the references into an array indexed by grid row.
                        displayedData[i] = id.Datenkollektive.Stammdatenkollektiv[0].AbwassertechnischeAnlagen[i];
                    }
                    // RowCount is set once every slot is filled, as the grid may ask for cell
                    // values (CellValueNeeded) while the rows are being added.
                    dataGridView.RowCount = id.Datenkollektive.Stammdatenkollektiv[0].AbwassertechnischeAnlagen.Count;
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// Returns null for header positions (row or column -1) and for columns 2 to 8 when the row
        /// has no Lage; the caller then sets no value. Cases refer to the Columns index, not the
        /// display position, so reordering by the user does not change which value a column gets.
        /// </summary>
        private object getValueForCell(int row, int column)
        {
            if (row == -1 || column == -1)
                return null;
            string columnName = dataGridView.Columns[column].Name;
            var obj = displayedData[row];
            switch (column)
            {

                // Columns 0 and 1 come from the site admin data and repeat the same value on every
                // row. They return a bracketed placeholder when there is no admin data or site
                // record, and they are answered before the Lage check.
                case 0: return identifikation.Admindaten?.Liegenschaft?.Liegenschaftsbezeichnung ?? "[Liegenchaft bezeichnung]";
                case 1: return identifikation.Admindaten?.Liegenschaft?.Liegenschaftsnummer ?? "[Liegenschaft nummer]";
                default: break;
            }
            if(obj.Lage==null)
                return null;
            var lg = obj.Lage;
            switch (column)
            {
                case 2: return lg.StrassenschluesselFormatted;
                case 3: return lg.Strassenname;
                case 4: return lg.OrtsteilschluesselFormatted;
                case 5: return lg.Ortsteilname;
                case 6: return lg.LageOberflaecheComboBoxValue;
                case 7: return lg.KommentarLage;
                case 8:
                    // Ueber is tri-state: Indeterminate when the formatted value is null or empty,
                    // otherwise Checked or Unchecked from the boolean. Example: an empty
                    // UeberschwemmungsgebietFormatted gives Indeterminate whatever
                    // Ueberschwemmungsgebiet holds.
                    CheckState ueber = CheckState.Indeterminate;
                    if (!string.IsNullOrEmpty(lg.UeberschwemmungsgebietFormatted))
                        ueber = lg.Ueberschwemmungsgebiet ? CheckState.Checked : CheckState.Unchecked;
                    return ueber;
                default: break;
            }
            return null;
        }
    }
}
