/*
 * Drives a DataGridView that lists shaft inspection states (KZustand) in 21 fixed columns. Cell
 * values are read on demand from an in-memory array and are not stored in rows. The constructor
 * adds the columns in AllColumnNames order, so each column's grid index matches a case in
 * getValueForCell; showing, hiding and reordering later change only Visible and DisplayIndex.
 * After column setup it raises RepopulateDataRequest, which a handler can answer with PopulateData
 * to fill displayedData and set RowCount. Header clicks reach sortByColumns through
 * DGVMultiColumnSort, which sorts displayedData in place and repaints the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

using System.Windows.Forms;

using Inventory.View.DGVMultiColumnSorts;
using Inventory.View.DataGridViewColumnReorderingControl;
using Inventory.Model.ColumnsGroups;

using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten;

namespace Inventory.View.StatusDataControl
{
    public class RightDGVShaftManager : IDisposable
    {
        /// <summary>
        /// Sort state kept across header clicks: columnSortIndex -1 means no sort has happened yet;
        /// otherwise it holds the grid index of the last sorted column, and columnSortOrder holds
        /// its direction.
        /// </summary>
        private SortOrder columnSortOrder = SortOrder.None;
        private int columnSortIndex = -1;

        
        private MainFormStatusText statusText;

        private DGVMultiColumnSort multiSortManager;
        private readonly DataGridView dataGridView;

        // Spaltensteuerung

        /// <summary>
        /// Enthält für jeden Spaltennamen die entsprechende Spalte
        /// </summary>
        private Dictionary<string, DataGridViewColumn> allColumns = new Dictionary<string, DataGridViewColumn>();
        /// <summary>
        /// Loaded in the constructor for the "Status"/"Shaft" view; supplies the visible column
        /// names and their order, and is saved after the reordering dialog is confirmed.
        /// </summary>
        private ColumnGroupsManager columnsManager;





   
        /// <summary>
        /// Fixed list of the 21 column names; its order sets each column's grid index, which
        /// getValueForCell maps by number, so the list and that switch must keep the same order.
        /// </summary>
        public ICollection<string> AllColumnNames { get; private set; }


        /// <summary>
        /// True only for the photo-file column, compared by exact name.
        /// </summary>
        public bool IsFotoColumn(string columnName) {
            return columnName == IsybauColumns.InspKZusFotodatei.Name;
        }

        /// <summary>
        /// Liest columnsManager und zeigt bzw versteckt Spalten in bestimmter Reihenfolge.
        /// Außerdem wird das MainForm über den RepopulateDataRequest event aufgefordert, das Datenraster neu zu befüllen.
        /// </summary>
        private void initializeColumns()
        {
            // Visible names in the order the user chose; a column's position in this list becomes
            // its DisplayIndex.
            List<string> visibleColumnNames = columnsManager.VisibleColumnNames().ToList();
            HashSet<string> visibleColNamesHashSet = new HashSet<string>(visibleColumnNames);

            dataGridView.SuspendLayout();
            // Hidden columns get display indexes after all visible ones, in grid order: with 3
            // visible columns the hidden ones receive 3, 4, 5 and so on, so no two columns share
            // an index.
            int counterHidden = visibleColumnNames.Count;
            foreach (DataGridViewColumn col in dataGridView.Columns) {
                string col_name = col.Name;
                int id = visibleColumnNames.IndexOf(col_name);
                if (id > -1) {
                    col.Visible = true;
                    col.DisplayIndex = id;
                }
                else {
                    col.Visible = false;
                    col.DisplayIndex = counterHidden++;
                }
            }
            // Layout resumes without an immediate layout pass; Invalidate then repaints once with
            // the new order.
            dataGridView.ResumeLayout(false);
            dataGridView.Invalidate();

            // Asks the handler to refill the rows; the event starts with an empty handler, so this
            // call never meets null.
            OnRepopulateDataRequest();
        }

        /// <summary>
        /// Zeigt das Fenster zum Einstellen der Spalten an und setzt danach die Reihenfolge und Sichtbarkeit der Spalten.
        /// </summary>
        public void StartColumnReorderingForm()
        {
            // The dialog receives the manager's column groups; nothing is saved or reapplied
            // unless it returns OK.
            DataGridViewColumnReorderingController controller = new DataGridViewColumnReorderingController();
            var result = controller.OpenForm(columnsManager.ColumnGroups, "Status/Shafts");
            if (result == DialogResult.OK)
            {
                // Saved first, then the grid is rebuilt from the same manager state.
                columnsManager.Save();
                initializeColumns();
            }
        }



        public RightDGVShaftManager(DataGridView dgv, MainFormStatusText status)
        {
            dataGridView = dgv; statusText = status;
            // Existing columns are removed so the grid holds only the columns created below, in a
            // known index order.
            dgv.Columns.Clear();
            
            AllColumnNames = new List<string> {
                IsybauColumns.InspKZusVertikaleLage.Name,
                IsybauColumns.InspKZusInspektionsKode.Name,
                IsybauColumns.InspKZusCharakterisierung1.Name,
                IsybauColumns.InspKZusCharakterisierung2.Name,
                IsybauColumns.InspKZusVerbindung.Name,
                IsybauColumns.InspKZusStreckenschaden.Name,
                IsybauColumns.InspKZusStreckenschadenLfdNr.Name,
                IsybauColumns.InspKZusSchachtbereich.Name,
                IsybauColumns.InspKZusPositionVon.Name,
                IsybauColumns.InspKZusPositionBis.Name,
                IsybauColumns.InspKZusKVerfahrenSanierung.Name,
                IsybauColumns.InspKZusFotodatei.Name,
                IsybauColumns.InspKZusKommentar.Name,
                
                IsybauColumns.KZusKlasDichSZDeAuto.Name,
                IsybauColumns.KZusKlasDichSKDeAuto.Name,
                IsybauColumns.KZusKlasStandSZSeAuto.Name,
                IsybauColumns.KZusKlasStandSKSeAuto.Name,
                IsybauColumns.KZusKlasBetrSZBeAuto.Name,
                IsybauColumns.KZusKlasBetrSKBeAuto.Name,
                IsybauColumns.KZusKlasMaxSZeAuto.Name,
                IsybauColumns.KZusKlasMaxSKeAuto.Name,


            };
            

            columnsManager = new ColumnGroupsManager();
            // Loads the stored layout from all 21 names, passing the first name as its own
            // one-item set.
            columnsManager.Load(AllColumnNames, AllColumnNames.Take(1), "Status", "Shaft");

            { var id = IsybauColumns.InspKZusVertikaleLage;                 allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }
            { var id = IsybauColumns.InspKZusInspektionsKode;               allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }
            { var id = IsybauColumns.InspKZusCharakterisierung1;            allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }
            { var id = IsybauColumns.InspKZusCharakterisierung2;            allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }
            { var id = IsybauColumns.InspKZusVerbindung;                    allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }
            { var id = IsybauColumns.InspKZusStreckenschaden;               allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }
            { var id = IsybauColumns.InspKZusStreckenschadenLfdNr;          allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }
            { var id = IsybauColumns.InspKZusSchachtbereich;                allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }
            { var id = IsybauColumns.InspKZusPositionVon;                   allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }
            { var id = IsybauColumns.InspKZusPositionBis;                   allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }
            { var id = IsybauColumns.InspKZusKVerfahrenSanierung;           allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }
            { var id = IsybauColumns.InspKZusFotodatei;                     allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }
            { var id = IsybauColumns.InspKZusKommentar;                     allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }

            { var id = IsybauColumns.KZusKlasDichSZDeAuto;                  allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }
            { var id = IsybauColumns.KZusKlasDichSKDeAuto;                  allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }
            { var id = IsybauColumns.KZusKlasStandSZSeAuto;                 allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }
            { var id = IsybauColumns.KZusKlasStandSKSeAuto;                 allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }
            { var id = IsybauColumns.KZusKlasBetrSZBeAuto;                  allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }
            { var id = IsybauColumns.KZusKlasBetrSKBeAuto;                  allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }
            { var id = IsybauColumns.KZusKlasMaxSZeAuto;                    allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }
            { var id = IsybauColumns.KZusKlasMaxSKeAuto;                    allColumns.Add(id.Name, DGVColumnFactory.CreateTextBoxColumn(id)); }

            // Every text column is made read-only and all use automatic header sorting; the names
            // added above must be unique, because Dictionary.Add throws on a duplicate key.
            foreach (var keyValue in allColumns)
            {
                if (keyValue.Value is DataGridViewTextBoxColumn) keyValue.Value.ReadOnly = true;
                keyValue.Value.SortMode = DataGridViewColumnSortMode.Automatic;
            }

            // Columns are added in AllColumnNames order, not dictionary order, so grid index i is
            // the i-th name; a name with no created column throws KeyNotFoundException here.
            foreach (string columnID in AllColumnNames)
            {
                DataGridViewColumn col = allColumns[columnID];
                col.MinimumWidth = 70;
                col.SortMode = DataGridViewColumnSortMode.Automatic;
                dataGridView.Columns.Add(col);
            }

            dataGridView.ShowCellToolTips = true;
            dataGridView.CellToolTipTextNeeded += (_, e) => {
                // Header cells (row -1) get no tooltip.
                if (e.RowIndex == -1) return;

                int column_index = e.ColumnIndex;
                
                // A tooltip is set only when the hovered column's index equals that of the
                // timecode column found by name; the null-conditional makes the comparison false
                // when no such column exists.
                if (column_index == dataGridView.Columns[IsybauColumns.InspRZusTimecode.Name]?.Index) {

                    // FilmNameNeeded may have no subscriber; then the name is empty and the
                    // tooltip is cleared to null.
                    string filename = FilmNameNeeded?.Invoke() ?? "";

                    e.ToolTipText = !String.IsNullOrEmpty(filename) ? "Film: \"" + filename + "\" \n" + "Double click to start the film." : null;
                }
            };

            // Header clicks are routed to sortByColumns through this helper, which Dispose
            // releases.
            multiSortManager = new DGVMultiColumnSort(dataGridView, sortByColumns);

            // Runs after all columns are added, since it sets DisplayIndex on every grid column
            // and then requests a data refill.
            initializeColumns();

            // Cell values are pulled from displayedData on demand; pushed edits reach an empty
            // handler and are dropped.
            dataGridView.CellValueNeeded += DataGridView_CellValueNeeded;
            dataGridView.CellValuePushed += DataGridView_CellValuePushed;

            // Hovering a cell shows that column's description in the status text; leaving the cell
            // hides it.
            dataGridView.CellMouseEnter += (_, e) => {
                status.ShowIsybauColumnDescription(dataGridView, e.ColumnIndex);
            };
            dataGridView.CellMouseLeave += (_, __) => {
                status.HideMessage();
            };
        }
        
        public void Dispose() {

            // Releases the sort helper created in the constructor.
            multiSortManager?.Dispose();
        }


        

        /// <summary>
        /// Clickt man einen columnHeader an, wird dies erkannt und die Zeilen des DGV neu sortiert
        /// </summary>
        /// <param name="columns"></param>
        private void sortByColumns(ColumnsComparisonOrder columns) {
            
            // das hier ist nötig, damit Änderungen in Zellen direkt beim Sortieren übernommen werden
            if (dataGridView.IsCurrentCellInEditMode) dataGridView.EndEdit();
            
            // Only the first column in the comparison order decides the toggle state; First throws
            // if the order is empty.
            int columnIndex = columns.Indexes.First();
            
            DataGridViewColumn clickedColumn = dataGridView.Columns[columnIndex];

            ////Determine the columnSortOrder
            if (columnSortIndex == -1) {
                // The first sort ever starts ascending.
                this.columnSortOrder = SortOrder.Ascending;
                this.columnSortIndex = columnIndex;
            }
            else
            {
                // Sortierindex ist gleich und es gibt schon eine sortierung. Einfach nur Sortierreihenfolge des Spaltensortierindex ändern
                if (columnSortIndex == columnIndex) {
                    // Clicking the same column again flips the direction, e.g. column 3 ascending,
                    // then column 3 again, gives descending; a different column resets to
                    // ascending.
                    this.columnSortOrder = (columnSortOrder == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
                }
                // Sortierindex ist ungleich. Da wir eine Komplettsortierung durchführen wird einfach die Spalte nur zwischengespeichert
                else {
                    this.columnSortIndex = columnIndex;
                    this.columnSortOrder = SortOrder.Ascending;
                }
            }

            int direction = this.columnSortOrder == SortOrder.Ascending ? 1 : -1;

            // Sort the data
            if (displayedData != null) {
                // Sorts the backing array in place by the same cell values the grid shows, so
                // afterwards each row index points to the record at its new position.
                Array.Sort(displayedData, new ColumnsComparer<KZustand>(columnSortOrder, getValueForCell, columns));
            }
            // Repainting makes the grid request the visible cells again through CellValueNeeded,
            // now in sorted order.
            dataGridView.Invalidate();
        }


        private void DataGridView_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
        }

        private void DataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e) {
            object value = getValueForCell(e.RowIndex, e.ColumnIndex);
            // A null value leaves e.Value as the grid supplied it, which covers missing
            // classification parts and unmapped columns.
            if (value != null) e.Value = value;
        }


        private void OnRepopulateDataRequest() {
            RepopulateDataRequest();
        }
        /// <summary>
        /// Starts with an empty handler so raising it needs no null check.
        /// </summary>
        public event Action RepopulateDataRequest = () => { };
        /// <summary>
        /// Optional callback, read only when building the timecode tooltip.
        /// </summary>
        public event Func<String> FilmNameNeeded;

        /// <summary>
        /// Backing rows in display order; null until PopulateData receives a non-null collection.
        /// </summary>
        private KZustand[] displayedData;
        public void PopulateData(IEnumerable<KZustand> collection) {
            // delete all rows
            dataGridView.RowCount = 0;
            // Rows are cleared before the array is replaced so the grid does not ask for old row
            // indexes; a null collection leaves the grid empty.
            displayedData = null;
            if (collection == null) return;
            
            // Copied into an array so sorting can reorder it in place; setting RowCount then makes
            // the grid request cells row by row.
            displayedData = collection.ToArray();
            dataGridView.RowCount = displayedData.Length;
        }

        /// <summary>
        /// Maps a grid column index to a KZustand value: 0–12 come from the record itself, 13–20
        /// from its Klassifizierung, and any other index returns null. For example, column 15
        /// returns Standsicherheit.SZSeAutoFormatted, or null when Klassifizierung or
        /// Standsicherheit is missing.
        /// </summary>
        private object getValueForCell(int column, KZustand rz) {
        switch (column) {
            case 0:     return rz.VertikaleLageFormatted;
            case 1:     return rz.InspektionsKode;
            case 2:     return rz.Charakterisierung1;
            case 3:     return rz.Charakterisierung2;

            case 4:    return rz.VerbindungFormatted;
            case 5:    return rz.Streckenschaden;
            case 6:    return rz.StreckenschadenLfdNrFormatted;
            case 7:    return rz.Schachtbereich;
            case 8:    return rz.PositionVonFormatted;
            case 9:    return rz.PositionBisFormatted;
            case 10:    return rz.KVerfahrenSanierung;
            case 11:    return rz.Fotodatei;
            case 12:    return rz.Kommentar;

            default:
            // The pattern binds a non-null Klassifizierung; when it is null, execution goes
            // straight to return null.
            if (rz.Klassifizierung is { }  klassifizierung) {
                switch (column) {

                case 13: return klassifizierung.Dichtheit?.SZDeAutoFormatted;
                case 14: return klassifizierung.Dichtheit?.SKDeAutoFormatted;
                case 15: return klassifizierung.Standsicherheit?.SZSeAutoFormatted;
                case 16: return klassifizierung.Standsicherheit?.SKSeAutoFormatted;
                case 17: return klassifizierung.Betriebssicherheit?.SZBeAutoFormatted;
                case 18: return klassifizierung.Betriebssicherheit?.SKBeAutoFormatted;
                case 19: return klassifizierung.MaxSZeAutoFormatted;
                case 20: return klassifizierung.MaxSKeAutoFormatted;
                }

            }
                return null;
            }
        }

        private object getValueForCell(int row, int column) {
            // The header row or header column (-1) has no value.
            if (row == -1 || column == -1) return null;
            
            DataGridViewColumn dgvCol = dataGridView.Columns[column];
            string columnID = dgvCol.Name;

            // Row indexes refer to displayedData's current order, which sortByColumns changes in
            // place; a null entry gives an empty cell.
            KZustand rz = displayedData[row];
            if (rz == null) return null;


            // Delegates by grid column index, not by name, so it depends on the column order set
            // in the constructor.
            return getValueForCell(column, rz);
        }

    }
}
