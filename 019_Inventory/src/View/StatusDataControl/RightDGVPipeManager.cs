/*
 * Drives a pipe inspection-status grid that fetches each cell on demand from an array of RZustand
 * records instead of storing values in rows. The constructor builds every column once in a fixed
 * order, hooks the tooltip, hover and value events, and applies the saved column layout.
 * PopulateData then swaps the backing array and sets the row count, and the grid asks for each
 * cell through CellValueNeeded, which maps the column's position to a record property. Sorting
 * reorders the array itself and repaints. Edits to the comment column are written back to the
 * record at that row, and column visibility and order come from a column group manager that a
 * reordering dialog can change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FirstPreview.View.StatusDataControl;
using Inventory.Filters;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten.RZustands;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten.RZustands.Klassifizierungs;
using Isybau2015.ReferenceTables.U;
using Inventory.Model.ColumnsGroups;
using Inventory.View.DataGridViewColumnReorderingControl;
using Inventory.View.DGVMultiColumnSorts;

namespace Inventory.View.StatusDataControl
{
    public class RightDGVPipeManager : IDisposable
    {
        private MainFormStatusText statusText = null;

        /// <summary>
        /// Holds the saved visible column list and its order; initializeColumns reads it and the
        /// reordering dialog edits it.
        /// </summary>
        private ColumnGroupsManager columnsManager;

        private readonly DataGridView dataGridView;
        /// <summary>
        /// Column objects keyed by column name; the insertion order here does not decide grid
        /// order, which comes from AllColumnNames.
        /// </summary>
        private Dictionary<string, DataGridViewColumn> allColumns = new Dictionary<string, DataGridViewColumn>();
        /// <summary>
        /// Turns header clicks into calls to sortByColumns; disposed in Dispose.
        /// </summary>
        private DGVMultiColumnSort multiSortManager;

        /// <summary>
        /// Current sort state; index -1 means no column has been sorted yet, so the first click on
        /// any column sorts ascending.
        /// </summary>
        private SortOrder columnSortOrder = SortOrder.None;
        private int columnSortIndex = -1;
        /// <summary>
        /// Backing rows: grid row i shows displayedData[i]. Null until PopulateData receives a
        /// collection, and reordered in place by sorting.
        /// </summary>
        private RZustand[] displayedData = null;

        

        /// <summary>
        /// Starts with an empty handler so it is never null and can be raised from the constructor
        /// before anyone subscribes.
        /// </summary>
        public event Action RepopulateDataRequest = delegate { };
        /// <summary>
        /// Asked for the current film name when the timecode tooltip is built; with no handler or
        /// an empty result the tooltip is suppressed.
        /// </summary>
        public event Func<string> FilmNameNeeded;

        public RightDGVPipeManager (DataGridView dgv, MainFormStatusText status)
        {
            statusText = status;
            dataGridView = dgv;
            // Clears existing columns so that each column's position in the grid matches the case
            // numbers used by getValueForCell.
            dgv.Columns.Clear();

            // initialize variable with all needed columns
            AllColumnNames = new List<string>
            {
                IsybauColumns.InspRZusStation.Name,
                IsybauColumns.InspRZusInspektionsKode.Name,
                IsybauColumns.InspRZusTimecode.Name,
                IsybauColumns.InspRZusCharakterisierung1.Name,
                IsybauColumns.InspRZusCharakterisierung2.Name,
                IsybauColumns.InspRZusVerbindung.Name,
                IsybauColumns.InspRZusQ1Numerisch.Name,
                IsybauColumns.InspRZusQ1Text.Name,
                IsybauColumns.InspRZusQ2Numerisch.Name,
                IsybauColumns.InspRZusQ2Text.Name,
                IsybauColumns.InspRZusStreckenschaden.Name,
                IsybauColumns.InspRZusStreckenSchadenLfdNr.Name,
                IsybauColumns.InspRZusPositionVon.Name,
                IsybauColumns.InspRZusPositionBis.Name,
                IsybauColumns.InspRZusGrundAbbruch.Name,
                IsybauColumns.InspRZusBezeichnungSanierung.Name,
                IsybauColumns.InspRZusBAKSanierung.Name,
                IsybauColumns.InspRZusBALSanierung.Name,
                IsybauColumns.InspRZusQZustandSanierung.Name,
                IsybauColumns.InspRZusRVerfahrenSanierung.Name,
                IsybauColumns.InspRZusFotodatei.Name,
                IsybauColumns.InspRZusFotoSpeichermedium.Name,
                IsybauColumns.InspRZusFotonummer.Name,
                IsybauColumns.InspRZusKommentar.Name,
                IsybauColumns.InspRZusGruppe.Name,
                IsybauColumns.RZusKlasDichSZDeAuto.Name,
                IsybauColumns.RZusKlasDichSKDeAuto.Name,
                IsybauColumns.RZusKlasStandSZSeAuto.Name,
                IsybauColumns.RZusKlasStandSKSeAuto.Name,
                IsybauColumns.RZusKlasBetrSZBeAuto.Name,
                IsybauColumns.RZusKlasBetrSKBeAuto.Name,
                IsybauColumns.RZusKlasMaxSZeAuto.Name,
                IsybauColumns.RZusKlasMaxSKeAuto.Name
            };

            // Column Group
            columnsManager = new ColumnGroupsManager();
            // The layout manager receives the complete name list and, separately, only its first
            // entry, the station column.
            columnsManager.Load(AllColumnNames, AllColumnNames.Take(1), "Status", "Pipes");

            // create all columns
            allColumns.Add(IsybauColumns.InspRZusStation.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.InspRZusStation));
            allColumns.Add(IsybauColumns.InspRZusTimecode.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.InspRZusTimecode));
            allColumns.Add(IsybauColumns.InspRZusInspektionsKode.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.InspRZusInspektionsKode));
            allColumns.Add(IsybauColumns.InspRZusCharakterisierung1.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.InspRZusCharakterisierung1));
            allColumns.Add(IsybauColumns.InspRZusCharakterisierung2.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.InspRZusCharakterisierung2));
            allColumns.Add(IsybauColumns.InspRZusVerbindung.Name, DGVColumnFactory.CreateCheckBoxColumn(IsybauColumns.InspRZusVerbindung));
            allColumns.Add(IsybauColumns.InspRZusQ1Numerisch.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.InspRZusQ1Numerisch));
            allColumns.Add(IsybauColumns.InspRZusQ1Text.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.InspRZusQ1Text));
            allColumns.Add(IsybauColumns.InspRZusQ2Numerisch.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.InspRZusQ2Numerisch));
            allColumns.Add(IsybauColumns.InspRZusQ2Text.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.InspRZusQ2Text));
            allColumns.Add(IsybauColumns.InspRZusStreckenschaden.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.InspRZusStreckenschaden, U126.Instance));
            allColumns.Add(IsybauColumns.InspRZusStreckenSchadenLfdNr.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.InspRZusStreckenSchadenLfdNr));
            allColumns.Add(IsybauColumns.InspRZusPositionVon.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.InspRZusPositionVon));
            allColumns.Add(IsybauColumns.InspRZusPositionBis.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.InspRZusPositionBis));
            allColumns.Add(IsybauColumns.InspRZusGrundAbbruch.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.InspRZusGrundAbbruch, U134.Instance));
            allColumns.Add(IsybauColumns.InspRZusBezeichnungSanierung.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.InspRZusBezeichnungSanierung));
            allColumns.Add(IsybauColumns.InspRZusBAKSanierung.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.InspRZusBAKSanierung, U128.Instance));
            allColumns.Add(IsybauColumns.InspRZusBALSanierung.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.InspRZusBALSanierung, U129.Instance));
            allColumns.Add(IsybauColumns.InspRZusQZustandSanierung.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.InspRZusQZustandSanierung));
            allColumns.Add(IsybauColumns.InspRZusRVerfahrenSanierung.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.InspRZusRVerfahrenSanierung, U130.Instance));
            allColumns.Add(IsybauColumns.InspRZusFotodatei.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.InspRZusFotodatei));
            allColumns.Add(IsybauColumns.InspRZusFotoSpeichermedium.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.InspRZusFotoSpeichermedium, U111.Instance));
            allColumns.Add(IsybauColumns.InspRZusFotonummer.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.InspRZusFotonummer));
            allColumns.Add(IsybauColumns.InspRZusKommentar.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.InspRZusKommentar));
            allColumns.Add(IsybauColumns.InspRZusGruppe.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.InspRZusGruppe));
            allColumns.Add(IsybauColumns.RZusKlasDichSZDeAuto.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.RZusKlasDichSZDeAuto));
            allColumns.Add(IsybauColumns.RZusKlasDichSKDeAuto.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.RZusKlasDichSKDeAuto));
            allColumns.Add(IsybauColumns.RZusKlasStandSZSeAuto.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.RZusKlasStandSZSeAuto));
            allColumns.Add(IsybauColumns.RZusKlasStandSKSeAuto.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.RZusKlasStandSKSeAuto));
            allColumns.Add(IsybauColumns.RZusKlasBetrSZBeAuto.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.RZusKlasBetrSZBeAuto));
            allColumns.Add(IsybauColumns.RZusKlasBetrSKBeAuto.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.RZusKlasBetrSKBeAuto));
            allColumns.Add(IsybauColumns.RZusKlasMaxSZeAuto.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.RZusKlasMaxSZeAuto));
            allColumns.Add(IsybauColumns.RZusKlasMaxSKeAuto.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.RZusKlasMaxSKeAuto));

            // Text box columns are made read-only, with the comment column as the one exception;
            // check box and combo box columns keep their default ReadOnly setting.
            foreach (KeyValuePair<string, DataGridViewColumn> kvp in allColumns)
            {
                if (kvp.Value is DataGridViewTextBoxColumn) kvp.Value.ReadOnly = true;
                if (kvp.Value.Name == IsybauColumns.InspRZusKommentar.Name) kvp.Value.ReadOnly = false; // writable
                kvp.Value.SortMode = DataGridViewColumnSortMode.Automatic;
            }

            // add the columns in the correct order
            foreach (string name in this.AllColumnNames)
            {
                // Columns are added in AllColumnNames order, so each column's Index equals its
                // position in that list, and the cases in getValueForCell rely on this; a new
                // column must go into the list and into the switch at the same position.
                DataGridViewColumn col = allColumns[name];
                col.MinimumWidth = 70;
                col.SortMode = DataGridViewColumnSortMode.Automatic;
                dataGridView.Columns.Add(col);
            }


            dataGridView.ShowCellToolTips = true;
            // design of tooltip
            dataGridView.CellToolTipTextNeeded += (_, e) =>
            {
                // Row -1 is the header row, which gets no custom tooltip.
                if (e.RowIndex == -1) return;
                // Only the timecode cell gets the film tooltip; other cells keep their default
                // tooltip text.
                if (e.ColumnIndex == dataGridView.Columns[IsybauColumns.InspRZusTimecode.Name].Index)
                {
                    string filmname = FilmNameNeeded?.Invoke() ?? "";
                    e.ToolTipText = !string.IsNullOrEmpty(filmname) 
                        ? $"Film: \"{ filmname }\" \nDouble click to start the film." 
                        : null;
                }
            };

            // The sort helper receives sortByColumns as its callback.
            multiSortManager = new DGVMultiColumnSort(dataGridView, sortByColumns);

            // setup column according to the first tab
            initializeColumns();

            // Cells are filled and stored through these value events rather than through cell
            // storage.
            dataGridView.CellValueNeeded += DataGridView_CellValueNeeded;
            dataGridView.CellValuePushed += DataGridView_CellValuePushed;

            // change description text depending on column
            dataGridView.CellMouseEnter += (_, e) =>
            {
                // Shows the description of the hovered column in the status area; leaving the cell
                // hides it again.
                status.ShowIsybauColumnDescription(dataGridView, e.ColumnIndex);
            };
            dataGridView.CellMouseLeave += (_, __) =>
            {
                status.HideMessage();
            };
        }

        /// <summary>
        /// Releases only the multi-column sort helper created in the constructor.
        /// </summary>
        public void Dispose()
        {
            multiSortManager?.Dispose();
        }

        /// <summary>
        /// Sorts the backing array by the clicked columns and repaints. The direction toggles when
        /// the same first column is clicked again and resets to ascending for a new one: clicking
        /// column 3 gives ascending, column 3 again gives descending, then column 5 gives
        /// ascending.
        /// </summary>
        private void sortByColumns (ColumnsComparisonOrder columns)
        {
            // Ends any open edit first, so a pending comment is pushed into the record at its
            // current row before the array is reordered; otherwise it would be written to whatever
            // record lands at that row after sorting.
            if (dataGridView.IsCurrentCellInEditMode) dataGridView.EndEdit();

            // it only sorts by the first column
            int colindex = columns.Indexes.First();
            DataGridViewColumn col = dataGridView.Columns[colindex];

            // sortorder is always inverted when pressing again the same colum
            if (columnSortIndex == -1)
            {
                columnSortOrder = SortOrder.Ascending;
                columnSortIndex = colindex;
            }
            else
            {
                if (columnSortIndex == colindex)
                {
                    columnSortOrder = columnSortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
                }
                else
                {
                    columnSortIndex = colindex;
                    columnSortOrder = SortOrder.Ascending;
                }
            }
            int order = columnSortOrder == SortOrder.Ascending ? 1 : -1;

            // With no data loaded only the sort state changes. The comparer reads values through
            // getValueForCell, so rows are ordered by the same values the cells display.
            if (displayedData != null)
                Array.Sort(
                    displayedData,
                    new ColumnsComparer<RZustand>(
                        columnSortOrder, 
                        getValueForCell,                        
                        columns
                    )
                );

            // The grid holds no row data, so a repaint is enough to show the new order: each
            // visible cell asks for its value again.
            dataGridView.Invalidate();
        }

        /// <summary>
        /// Writes user edits back into the record; only the comment column is stored here, and
        /// edits reported for any other column are not kept.
        /// </summary>
        private void DataGridView_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            DataGridViewColumn col = dataGridView.Columns[e.ColumnIndex];
            if (col == null) return;

            // row axis comment value
            if (col.Name == IsybauColumns.InspRZusKommentar.Name)
            {
                // The row index maps straight into displayedData, which is why sorting reorders
                // the array and not the grid.
                RZustand RZ = displayedData[e.RowIndex];
                // A non-string value, such as null for a cleared cell, stores null.
                RZ.Kommentar = e.Value as string;
            }
        }
        /// <summary>
        /// Supplies each cell's value on demand; when the lookup yields null, e.Value is left
        /// untouched.
        /// </summary>
        private void DataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            object val = getValueForCell(e.RowIndex, e.ColumnIndex);
            if (val != null)
                e.Value = val;
        }

        /// <summary>
        /// Raised at the end of initializeColumns, after every layout change.
        /// </summary>
        private void OnRepopulateDataRequest()
        {
            RepopulateDataRequest.Invoke();
        }

        /// <summary>
        /// Full column name list in grid order, fixed in the constructor.
        /// </summary>
        public ICollection<string> AllColumnNames { get; private set; }

        /// <summary>
        /// True only for the photo file column.
        /// </summary>
        public bool IsFotoColumn (string columnName)
        {
            return columnName == IsybauColumns.InspRZusFotodatei.Name;
        }
        /// <summary>
        /// True only for the timecode column, the one whose tooltip names the film.
        /// </summary>
        public bool IsVideoColumn (string columnName)
        {
            return columnName == IsybauColumns.InspRZusTimecode.Name;
        }

        /// <summary>
        /// Opens the reordering dialog on the manager's column groups; only an OK result saves the
        /// layout and re-applies it to the grid.
        /// </summary>
        public void StartColumnReorderingForm ()
        {
            var dlg = new DataGridViewColumnReorderingController();
            if (dlg.OpenForm(columnsManager.ColumnGroups, "Status/Pipes") == System.Windows.Forms.DialogResult.OK)
            {
                columnsManager.Save();
                initializeColumns();
            }
        }

        /// <summary>
        /// Applies the manager's visible list: listed columns are shown at their list position, and
        /// all others are hidden and placed after them in grid order. For example, with visible
        /// [Kode, Station] the code column gets display index 0, the station column 1, and the
        /// hidden columns 2, 3 and so on.
        /// </summary>
        private void initializeColumns ()
        {
            var visibleColumns = columnsManager.VisibleColumnNames().ToList();
            var visibleSet = new HashSet<string>(visibleColumns);

            // Layout is suspended while many DisplayIndex values change, then resumed without
            // forcing a layout pass.
            dataGridView.SuspendLayout();
            int index = visibleColumns.Count;
            foreach (DataGridViewColumn col in dataGridView.Columns)
            {
                string name = col.Name;
                int pos = visibleColumns.IndexOf(name);
                if (pos > -1)
                {
                    col.Visible = true;
                    col.DisplayIndex = pos;
                }
                else
                {
                    col.Visible = false;
                    col.DisplayIndex = index++;
                }
            }
            dataGridView.ResumeLayout(false);

            dataGridView.Invalidate();
            OnRepopulateDataRequest();
        }

        /// <summary>
        /// Replaces the rows shown. The row count drops to zero before the array is swapped, so the
        /// grid never requests cells for rows the new array may lack; a null collection leaves the
        /// grid empty. The new array is not re-sorted by the previous sort column.
        /// </summary>
        public void PopulateData(IEnumerable<RZustand> collection)
        {
            dataGridView.RowCount = 0;
            displayedData = null;
            if (collection == null) return;

            // Materialised once, so row indexes stay stable and the array can be sorted in place.
            displayedData = collection.ToArray();
            dataGridView.RowCount = displayedData.Length;
        }

        /// <summary>
        /// Reading the cell Value runs the same value lookup as painting; with no current row or a
        /// non-string value, an empty string is returned.
        /// </summary>
        public string GetSelectedStationDistance()
        {
            if (dataGridView.CurrentRow == null) return "";
            else return dataGridView.CurrentRow.Cells[IsybauColumns.InspRZusStation.Name].Value as string ?? "";
        }
        /// <summary>
        /// Same as the station lookup, but for the inspection code column.
        /// </summary>
        public string GetSelectedStationKode ()
        {
            if (dataGridView.CurrentRow == null) return "";
            else return dataGridView.CurrentRow.Cells[IsybauColumns.InspRZusInspektionsKode.Name].Value as string ?? "";
        }


        /// <summary>
        /// Maps a column's position in dataGridView.Columns, not its display position, to a
        /// property of the record, so reordering columns on screen does not change this mapping. An
        /// empty string blanks a cell; null leaves the grid's value unset.
        /// </summary>
        private object getValueForCell(int column, RZustand rz)
        {
            switch (column)
            {
                case 0: return rz.StationFormatted;
                case 1: return rz.InspektionsKode;
                // The timecode is shown only when the stored value is an int; anything else shows
                // an empty cell.
                case 2: return rz.AuswahlelementTimecode is int ? rz.AuswahlelementTimecodeFormatted : "";

                case 3: return rz.Charakterisierung1;
                case 4: return rz.Charakterisierung2;
                case 5: return rz.Verbindung;
                // Auswahlelement1Numerisch holds either a number or text: a double is formatted
                // into column 6 and leaves column 7 empty, while a string goes to column 7 and
                // leaves column 6 empty. Columns 8 and 9 split the second value the same way.
                case 6: return rz.Auswahlelement1Numerisch is double ? rz.Auswahlelement1NumerischFormatted : "";
                case 7: return rz.Auswahlelement1Numerisch is string ? rz.Auswahlelement1Numerisch : "";
                case 8: return rz.Auswahlelement2Numerisch is double ? rz.Auswahlelement2NumerischFormatted : "";
                case 9: return rz.Auswahlelement2Numerisch is string ? rz.Auswahlelement2Numerisch : "";
                case 10: return rz.Streckenschaden;
                case 11: return rz.StreckenschadenLfdNrFormatted;
                case 12: return rz.PositionVonFormatted;
                case 13: return rz.PositionBisFormatted;
                case 14: return rz.GrundAbbruch;
                case 15: return rz.BezeichnungSanierung;
                // A single AuswahlelementSanierung value goes to the BAK or the BAL column,
                // depending on AuswahlelementSanierungSelected; the other column stays empty.
                case 16: return rz.AuswahlelementSanierungSelected == AuswahlElementSanierung.BAKSanierung ? rz.AuswahlelementSanierung : "";
                case 17: return rz.AuswahlelementSanierungSelected == AuswahlElementSanierung.BALSanierung ? rz.AuswahlelementSanierung : "";
                case 18: return rz.QZustandSanierungFormatted;
                case 19: return rz.RVerfahrenSanierung;
                case 20: return rz.Fotodatei;
                case 21: return rz.FotoSpeichermedium;
                case 22: return rz.Fotonummer;
                case 23: return rz.Kommentar;
                case 24: return rz.GruppeFormatted;

                // Columns 25 to 32 come from the classification; a missing classification blanks
                // all of them.
                default:
                    Klassifizierung klass = rz.Klassifizierung;
                    if (klass == null) return null;

                    Dichtheit dichtheit = klass.Dichtheit;
                    Standsicherheit standsicherheit = klass.Standsicherheit;
                    Betriebssicherheit betriebssicherheit = klass.Betriebssicherheit;

                    // Each group is consulted only when present. A missing group falls through to
                    // the final switch, which has no case for that group's columns, so column 27
                    // with no Standsicherheit, for example, returns null.
                    if (dichtheit != null)
                        switch (column)
                        {
                            case 25: return dichtheit.SZDeAutoFormatted;
                            case 26: return dichtheit.SKDeAutoFormatted;
                        }
                    if (standsicherheit != null)
                        switch (column)
                        {
                            case 27: return standsicherheit.SZSeAutoFormatted;
                            case 28: return standsicherheit.SKSeAutoFormatted;
                        }
                    if (betriebssicherheit != null)
                        switch (column)
                        {
                            case 29: return betriebssicherheit.SZBeAutoFormatted;
                            case 30: return betriebssicherheit.SKBeAutoFormatted;
                        }
                    switch (column)
                    {
                        case 31: return klass.MaxSZeAutoFormatted;
                        case 32: return klass.MaxSKeAutoFormatted;
                    }
                    return null;
            }
        }

        /// <summary>
        /// Grid-coordinate wrapper used by CellValueNeeded and sorting: header cells (index -1) and
        /// null records give null; otherwise the record at that row is looked up by column
        /// position.
        /// </summary>
        private object getValueForCell (int row, int column)
        {
            if (row == -1 || column == -1) return null;
            string colName = dataGridView.Columns[column].Name;

            RZustand rz = displayedData[row];
            if (rz == null) return null;
            return getValueForCell(column, rz);
        }


        
    }
}
