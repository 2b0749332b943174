/*
 * Lists inspected wastewater objects from one status-data collection in a DataGridView that pulls
 * each cell value on demand. The constructor builds a fixed set of 58 columns. Each column's
 * position in AllColumnNames becomes its Index, and getValueForCell switches on those numbers, so
 * the list order and the numeric cases must change together. PopulateData filters the collection
 * by the shared DataFilter and StatusFilter settings and then by owner, stores the result in
 * displayedData and sets RowCount. The grid then reads cells through CellValueNeeded and
 * getValueForCell, sorting reorders displayedData in place, and only the two manual-class columns
 * write edits back to the model.
 */
using Inventory.Filters;
using Inventory.Model;
using Inventory.Model.ColumnsGroups;
using Inventory.View.DataGridViewColumnReorderingControl;
using Inventory.View.DGVMultiColumnSorts;
using Isybau2015;
using Isybau2015.Identifikations;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;
using Isybau2015.Ownerships;
using Isybau2015.ReferenceTables.G;
using Isybau2015.ReferenceTables.U;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Inventory.View.StatusDataControl
{
    /// <summary>
    /// Implements IDisposable so the sort manager and tooltip created in the constructor can be
    /// released.
    /// </summary>
    public class LeftDGVManager : IDisposable
    {
        #region Variables

        /// <summary>
        /// Maps each inspected entry to its master-data entity. It is rebuilt by Refresh in
        /// PopulateData and must be current before filterOwners, GetOwnersForCurrentSelection or
        /// the owner column read from it.
        /// </summary>
        IsybauObjectAssociator associate;

        /// <summary>
        /// Fixed column order: a name's position here becomes the column's
        /// DataGridViewColumn.Index, running from 0 for the object name to 57 for owners.
        /// getValueForCell, Dgv_CellValuePushed and the pipe and shaft ranges rely on those
        /// numbers.
        /// </summary>
        public ICollection<String> AllColumnNames { get; private set; }
        /// <summary>
        /// Names of columns only meaningful for pipes (grid indexes 14 to 42) and, on the next
        /// line, only for shafts (43 to 56); both lists are filled at the end of the constructor.
        /// </summary>
        private List<String> pipeOnlyColumns = new List<string>();
        private List<String> shaftOnlyColumns = new List<string>();

        /// <summary>
        /// Tracks which column indexes the user chose and which belong to pipes or shafts, sized to
        /// the number of column names.
        /// </summary>
        public LeftDGVManagerVisibleColumns ColumnVisibility { get; private set; }

        MainFormStatusText statusText;
        ColumnGroupsManager columnsManager;
        DGVMultiColumnSort multiSortManager;
        ToolTip toolTipDGV;

        /// <summary>
        /// Assigned once in the constructor; its columns are replaced there, and Dispose does not
        /// dispose the grid itself.
        /// </summary>
        readonly DataGridView dataGridView;

        /// <summary>
        /// Represents entities, whose data is displayed in the data grid view.
        /// </summary>
        private InspizierteAbwassertechnischeAnlagen[] displayedData;

        #region Sorting

        /// <summary>
        /// Sort state: an index of -1 means nothing has been sorted yet, and sortByColumns flips
        /// the order when the same first column is picked again.
        /// </summary>
        private SortOrder columnSortOrder = SortOrder.None;
        private int columnSortIndex = -1;

        #endregion

        /// <summary>
        /// Lookup from column name to the column object built in the constructor; a name added
        /// twice would make Dictionary.Add throw.
        /// </summary>
        Dictionary<string, DataGridViewColumn> allColumns = new Dictionary<string, DataGridViewColumn>();

        /// <summary>
        /// Document whose owner table filterOwners and GetOwnersForCurrentSelection read. It is set
        /// only when PopulateData finds the requested status collection and stays null otherwise.
        /// </summary>
        private Identifikation identifikation;

        /// <summary>
        /// True while PopulateData rebuilds rows, so the CurrentCellChanged events caused by
        /// resetting RowCount and CurrentCell do not raise SelectionChanged.
        /// </summary>
        private bool isDataUpdating = false;

        #endregion

        /// <summary>
        /// Called with the video reference string of the hovered cell; a null or empty answer, or
        /// no subscriber, suppresses the tooltip.
        /// </summary>
        public event Func<string, string> FilmNameNeeded;

        /// <summary>
        /// Index of the owners column, which is the last of the 58 entries in AllColumnNames.
        /// </summary>
        private int OwnerColumn = 57;
        #region Constructor

        /// <summary>
        /// Order of steps matters here. Column objects are built, added to the grid in
        /// AllColumnNames order, and only then does initializeColumns apply the saved visibility.
        /// The pipe and shaft index sets are resolved from the grid by name last.
        /// </summary>
        public LeftDGVManager(DataGridView dgv, MainFormStatusText status)
        {
            dataGridView = dgv;
            // Clears any existing columns so that Index values start at 0 and match the numeric
            // cases in getValueForCell.
            dgv.Columns.Clear();

            statusText = status;

            AllColumnNames = new List<String>()
            {
                #region Zus+Insp
                IsybauColumns.ZusInspObjektbezeichnung.Name,
                IsybauColumns.ZusInspAnlagentyp.Name,

                IsybauColumns.InspizOptAuftragskennung.Name,
                IsybauColumns.InspizOptInspektionsdatum.Name,
                IsybauColumns.InspizOptInspektionsverfahren.Name,
                IsybauColumns.InspizOptNameUntersucher.Name,
                IsybauColumns.InspizOptUhrzeit.Name,
                IsybauColumns.InspizOptWetter.Name,
                IsybauColumns.InspizOptTemperatur.Name,
                IsybauColumns.InspizOptReinigung.Name,
                IsybauColumns.InspizOptWasserhaltung.Name,
                IsybauColumns.InspizOptVideospeichermedium.Name,
                IsybauColumns.InspizOptVideoablagereferenz.Name,
                IsybauColumns.InspizOptBemerkung.Name,
                #endregion

                #region Opti -> Rohr
                IsybauColumns.OptiRohrRohrleitungstyp.Name,
                IsybauColumns.OptiRohrInspektionsrichtung.Name,
                IsybauColumns.OptiRohrBezugspunktLage.Name,
                IsybauColumns.OptiRohrInspektionsLaenge.Name,
                IsybauColumns.OptiRohrInspektionsart.Name,
                IsybauColumns.OptiRohrArtVideoreferenz.Name,

                IsybauColumns.RohrRGrundKnotenZulauf.Name,
                IsybauColumns.RohrRGrundKnotenZulaufTyp.Name,
                IsybauColumns.RohrRGrundKnotenAblauf.Name,
                IsybauColumns.RohrRGrundKnotenAblaufTyp.Name,
                IsybauColumns.RohrRGrundHerkunftProfilmasse.Name,
                IsybauColumns.RohrRGrundProfilhoehe.Name,
                IsybauColumns.RohrRGrundProfilbreite.Name,
                IsybauColumns.RohrRGrundProfilart.Name,
                IsybauColumns.RohrRGrundHerkunftMaterial.Name,
                IsybauColumns.RohrRGrundMaterial.Name,
                IsybauColumns.RohrRGrundInnenschutz.Name,
                IsybauColumns.RohrRGrundRegeleinzelrohrlaenge.Name,
                IsybauColumns.RohrRGrundArtAuskleidung.Name,
                IsybauColumns.RohrRGrundKanalArt.Name,

                IsybauColumns.RohrBewBewertungsverfahren.Name,
                IsybauColumns.RohrBewBewertungsdatum.Name,
                IsybauColumns.RohrBewMassgebenderSchaden.Name,
                IsybauColumns.RohrBewMassgebendeQuantifizierung.Name,
                IsybauColumns.RohrBewZahlVorlaeufig.Name,
                IsybauColumns.RohrBewZusatzpunkte.Name,
                IsybauColumns.RohrBewZahlEndgueltig.Name,
                IsybauColumns.RohrBewKlasseAutomatisch.Name,
                IsybauColumns.RohrBewKlasseManuell.Name,
                #endregion

                #region Opti -> Knoten

                IsybauColumns.OptiKnotBezugspunktVertikal.Name,
                IsybauColumns.OptiKnotBezugspunktHorizontal.Name,
                IsybauColumns.OptiKnotArtVideoreferenz.Name,

                IsybauColumns.KnotGrundInnenschutz.Name,
                IsybauColumns.KnotGrundArtAuskleidung.Name,

                IsybauColumns.KnotBewBewertungsverfahren.Name,
                IsybauColumns.KnotBewBewertungsdatum.Name,
                IsybauColumns.KnotBewMassgebenderSchaden.Name,
                IsybauColumns.KnotBewMassgebendeQuantifizierung.Name,
                IsybauColumns.KnotBewZahlVorlaeufig.Name,
                IsybauColumns.KnotBewZusatzpunkte.Name,
                IsybauColumns.KnotBewZahlEndgueltig.Name,
                IsybauColumns.KnotBewKlasseAutomatisch.Name,
                IsybauColumns.KnotBewKlasseManuell.Name,

                #endregion

                #region Owners

                IsybauColumns.Owners.Name
                #endregion
            };

            // Loads the user's saved column groups under the key "Status", passing the object-name
            // column separately from the full name list.
            ColumnVisibility = new LeftDGVManagerVisibleColumns(AllColumnNames.Count);
            columnsManager = new ColumnGroupsManager();
            columnsManager.Load(AllColumnNames, Enumerable.Repeat(ObjectNameColumn, 1), "Status");

            #region Setup all columns

            #region ZusInsp

            var column = IsybauColumns.ZusInspObjektbezeichnung;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));
            // The object name is frozen at the left so it stays visible while the other columns
            // scroll horizontally.
            allColumns[column.Name].Frozen = true;

            column = IsybauColumns.ZusInspAnlagentyp;
            // Combo box columns are built with a reference table instance that supplies their
            // choices, while text, calendar and check box columns need only the column
            // description.
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, U103.Instance));
            #endregion

            #region Insp->Opti

            column = IsybauColumns.InspizOptAuftragskennung;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.InspizOptInspektionsdatum;
            // Date and time columns use calendar columns with a date-only or a time-only format.
            allColumns.Add(column.Name, DGVColumnFactory.CreateCalendarColumn(column, DateTimeIsybauFormat.DateOnly));

            column = IsybauColumns.InspizOptInspektionsverfahren;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, U108.Instance));

            column = IsybauColumns.InspizOptNameUntersucher;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.InspizOptUhrzeit;
            allColumns.Add(column.Name, DGVColumnFactory.CreateCalendarColumn(column, DateTimeIsybauFormat.TimeOnly));

            column = IsybauColumns.InspizOptWetter;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, U106.Instance));

            column = IsybauColumns.InspizOptTemperatur;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.InspizOptReinigung;
            allColumns.Add(column.Name, DGVColumnFactory.CreateCheckBoxColumn(column));

            column = IsybauColumns.InspizOptWasserhaltung;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, U107.Instance));
                
            column = IsybauColumns.InspizOptVideospeichermedium;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, U110.Instance));

            column = IsybauColumns.InspizOptVideoablagereferenz;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.InspizOptBemerkung;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            #endregion

            #region Opti->Rohr

            column = IsybauColumns.OptiRohrRohrleitungstyp;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, U100.Instance));

            column = IsybauColumns.OptiRohrInspektionsrichtung;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, U104.Instance));

            column = IsybauColumns.OptiRohrBezugspunktLage;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, U105.Instance));

            column = IsybauColumns.OptiRohrInspektionsLaenge;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.OptiRohrInspektionsart;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, U109.Instance));

            column = IsybauColumns.OptiRohrArtVideoreferenz;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, U127.Instance));

            column = IsybauColumns.RohrRGrundKnotenZulauf;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.RohrRGrundKnotenZulaufTyp;
            // Inflow and outflow node types use the same reference table G300, just as the pipe
            // and shaft assessment procedures both use U112.
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, G300.Instance));

            column = IsybauColumns.RohrRGrundKnotenAblauf;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.RohrRGrundKnotenAblaufTyp;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, G300.Instance));

            column = IsybauColumns.RohrRGrundHerkunftProfilmasse;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, U124.Instance));

            column = IsybauColumns.RohrRGrundProfilhoehe;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.RohrRGrundProfilbreite;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.RohrRGrundProfilart;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, G205.Instance));

            column = IsybauColumns.RohrRGrundHerkunftMaterial;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, U125.Instance));

            column = IsybauColumns.RohrRGrundMaterial;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, G102.Instance));

            column = IsybauColumns.RohrRGrundInnenschutz;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, G103.Instance));

            column = IsybauColumns.RohrRGrundRegeleinzelrohrlaenge;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.RohrRGrundArtAuskleidung;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, U114.Instance));

            column = IsybauColumns.RohrRGrundKanalArt;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, G101.Instance));

            column = IsybauColumns.RohrBewBewertungsverfahren;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, U112.Instance));

            column = IsybauColumns.RohrBewBewertungsdatum;
            allColumns.Add(column.Name, DGVColumnFactory.CreateCalendarColumn(column, DateTimeIsybauFormat.DateOnly));

            column = IsybauColumns.RohrBewMassgebenderSchaden;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.RohrBewMassgebendeQuantifizierung;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.RohrBewZahlVorlaeufig;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.RohrBewZusatzpunkte;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.RohrBewZahlEndgueltig;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.RohrBewKlasseAutomatisch;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.RohrBewKlasseManuell;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));
            #endregion

            #region Opti->Knoten

            column = IsybauColumns.OptiKnotBezugspunktVertikal;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, U115.Instance));

            column = IsybauColumns.OptiKnotBezugspunktHorizontal;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, U116.Instance));
                
            column = IsybauColumns.OptiKnotArtVideoreferenz;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, U127.Instance));


            column = IsybauColumns.KnotGrundInnenschutz;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, G103.Instance));

            column = IsybauColumns.KnotGrundArtAuskleidung;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, U114.Instance));


            column = IsybauColumns.KnotBewBewertungsverfahren;
            allColumns.Add(column.Name, DGVColumnFactory.CreateComboBoxColumn(column, U112.Instance));

            column = IsybauColumns.KnotBewBewertungsdatum;
            allColumns.Add(column.Name, DGVColumnFactory.CreateCalendarColumn(column, DateTimeIsybauFormat.DateOnly));

            column = IsybauColumns.KnotBewMassgebenderSchaden;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.KnotBewMassgebendeQuantifizierung;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.KnotBewZahlVorlaeufig;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.KnotBewZusatzpunkte;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.KnotBewZahlEndgueltig;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.KnotBewKlasseAutomatisch;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            column = IsybauColumns.KnotBewKlasseManuell;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));
            #endregion

            #region Owners

            // 57 is the Index the owners column receives as the 58th entry of AllColumnNames.
            OwnerColumn = 57;
            column = IsybauColumns.Owners;
            allColumns.Add(column.Name, DGVColumnFactory.CreateTextBoxColumn(column));

            #endregion
            #endregion  Setup all columns 

            associate = new IsybauObjectAssociator();

            #region Fill the "cellvaluepushed" action code list

            // Only text box columns become read-only, and the two manual class columns are exempt.
            // Combo, calendar and check box columns are not made read-only here, but
            // Dgv_CellValuePushed ignores every column except 42 and 56, so their edits do not
            // reach the model.
            foreach (var col in allColumns)
            {
                if (col.Value is DataGridViewTextBoxColumn)
                {
                    // Disable editing everywhere except penalty text box
                    if (col.Value.Name != IsybauColumns.RohrBewKlasseManuell.Name
                        && col.Value.Name != IsybauColumns.KnotBewKlasseManuell.Name)
                        col.Value.ReadOnly = true;
                }

                // Sort mode is set again when each column is added to the grid below.
                col.Value.SortMode = DataGridViewColumnSortMode.Automatic;
            }

            #endregion

            #region Add columns to the DGV

            foreach (var columnName in AllColumnNames)
            {
                // Adding in AllColumnNames order fixes each column's Index. A name without an
                // entry in allColumns would throw KeyNotFoundException here.
                var col = allColumns[columnName];
                col.MinimumWidth = 70;
                col.SortMode = DataGridViewColumnSortMode.Automatic;
                dataGridView.Columns.Add(col);
            }

            #endregion

            #region Configure tooltips

            dataGridView.ShowCellToolTips = true;
            dataGridView.CellToolTipTextNeeded += (_, e) =>
            {
                // The header row has index -1 and never gets a tooltip.
                if (e.RowIndex == -1)
                    return;

                // The video column is looked up by name on every call, so the test still matches
                // after the user changes the display order.
                if (e.ColumnIndex == dataGridView.Columns[IsybauColumns.InspizOptVideoablagereferenz.Name].Index)
                {
                    // A null or non-string cell value is passed to the handler as an empty string.
                    string filmname = FilmNameNeeded?.Invoke(getValueForCell(e.RowIndex, e.ColumnIndex) as string ?? "") ?? "";
                    e.ToolTipText = string.IsNullOrEmpty(filmname) ? null : $"Film: \"{filmname}\" \nDouble click to start the film.";
                }
            };

            #endregion

            // The sort manager calls sortByColumns with the chosen column order when the user asks
            // for a sort.
            multiSortManager = new DGVMultiColumnSort(
                dataGridView,
                sortByColumns
            );

            toolTipDGV = new ToolTip { ShowAlways = false, InitialDelay = 0 };

            // Applies the saved column choice before any rows exist. The RepopulateDataRequest it
            // raises can only reach the default empty handler at this point, because no caller can
            // subscribe before the constructor returns.
            initializeColumns();
            
            // Current-cell changes go through OnSelectionChanged so they are muted while
            // isDataUpdating is set.
            dgv.CurrentCellChanged += (_, __) => OnSelectionChanged();
            // Cell values are read from displayedData on demand instead of being stored in the
            // grid, and committed edits arrive in Dgv_CellValuePushed.
            dgv.CellValueNeeded += Dgv_CellValueNeeded;
            dgv.CellValuePushed += Dgv_CellValuePushed;
            dataGridView.CellMouseEnter += (_, e) =>
            {
                // Shows the description of the hovered column in the main form's status text;
                // leaving the cell hides the message again.
                status.ShowIsybauColumnDescription(dataGridView, e.ColumnIndex);
            };

            dataGridView.CellMouseLeave += (_, __) =>
            {
                status.HideMessage();
            };


            #region Column visibility

            var pipeColumnNamesToShow = new string[]
            {
                // Opti->Rohr
                IsybauColumns.OptiRohrRohrleitungstyp.Name,
                IsybauColumns.OptiRohrInspektionsrichtung.Name,
                IsybauColumns.OptiRohrBezugspunktLage.Name,
                IsybauColumns.OptiRohrInspektionsLaenge.Name,
                IsybauColumns.OptiRohrInspektionsart.Name,
                IsybauColumns.OptiRohrArtVideoreferenz.Name,

                IsybauColumns.RohrRGrundKnotenZulauf.Name,
                IsybauColumns.RohrRGrundKnotenZulaufTyp.Name,
                IsybauColumns.RohrRGrundKnotenAblauf.Name,
                IsybauColumns.RohrRGrundKnotenAblaufTyp.Name,
                IsybauColumns.RohrRGrundHerkunftProfilmasse.Name,
                IsybauColumns.RohrRGrundProfilhoehe.Name,
                IsybauColumns.RohrRGrundProfilbreite.Name,
                IsybauColumns.RohrRGrundProfilart.Name,
                IsybauColumns.RohrRGrundHerkunftMaterial.Name,
                IsybauColumns.RohrRGrundMaterial.Name,
                IsybauColumns.RohrRGrundInnenschutz.Name,
                IsybauColumns.RohrRGrundRegeleinzelrohrlaenge.Name,
                IsybauColumns.RohrRGrundArtAuskleidung.Name,
                IsybauColumns.RohrRGrundKanalArt.Name,

                IsybauColumns.RohrBewBewertungsverfahren.Name,
                IsybauColumns.RohrBewBewertungsdatum.Name,
                IsybauColumns.RohrBewMassgebenderSchaden.Name,
                IsybauColumns.RohrBewMassgebendeQuantifizierung.Name,
                IsybauColumns.RohrBewZahlVorlaeufig.Name,
                IsybauColumns.RohrBewZusatzpunkte.Name,
                IsybauColumns.RohrBewZahlEndgueltig.Name,
                IsybauColumns.RohrBewKlasseAutomatisch.Name,
                IsybauColumns.RohrBewKlasseManuell.Name
            };

            pipeOnlyColumns.AddRange(pipeColumnNamesToShow);

            // Names are resolved to grid indexes only after the columns were added; by the
            // AllColumnNames order these are 14 to 42.
            ColumnVisibility.SetPipeColumns(pipeOnlyColumns.Select(x => dataGridView.Columns[x].Index).ToArray());

            var shaftColumnNamesToShow = new string[]
            {
                IsybauColumns.OptiKnotBezugspunktVertikal.Name,
                IsybauColumns.OptiKnotBezugspunktHorizontal.Name,
                IsybauColumns.OptiKnotArtVideoreferenz.Name,

                IsybauColumns.KnotGrundInnenschutz.Name,
                IsybauColumns.KnotGrundArtAuskleidung.Name,

                IsybauColumns.KnotBewBewertungsverfahren.Name,
                IsybauColumns.KnotBewBewertungsdatum.Name,
                IsybauColumns.KnotBewMassgebenderSchaden.Name,
                IsybauColumns.KnotBewMassgebendeQuantifizierung.Name,
                IsybauColumns.KnotBewZahlVorlaeufig.Name,
                IsybauColumns.KnotBewZusatzpunkte.Name,
                IsybauColumns.KnotBewZahlEndgueltig.Name,
                IsybauColumns.KnotBewKlasseAutomatisch.Name,
                IsybauColumns.KnotBewKlasseManuell.Name,
            };

            shaftOnlyColumns.AddRange(shaftColumnNamesToShow);

            // Shaft column names resolve to grid indexes 43 to 56.
            ColumnVisibility.SetShaftColumns(shaftOnlyColumns.Select(x => dataGridView.Columns[x].Index).ToArray());

            #endregion


            dataGridView.ColumnStateChanged += DataGridView_ColumnStateChanged;
        }

        private void DataGridView_ColumnStateChanged(object sender, DataGridViewColumnStateChangedEventArgs e)
        {
            if (e.Column.Name == "KnotGrundInnenschutz")
            {
                Console.WriteLine();
            }
        }

        /// <summary>
        /// Releases the sort manager and the tooltip created in the constructor.
        /// </summary>
        public void Dispose()
        {
            multiSortManager?.Dispose();
            toolTipDGV?.Dispose();
        }

        #endregion Constructor

        #region Sorting

        #region Sort data
        /// <summary>
        /// Only the first index in columns drives the toggle state. The comparer receives the full
        /// column list and reads values through getValueForCell, so rows are compared by the same
        /// values the grid shows. Example: choosing column 3 twice gives ascending then descending,
        /// and then choosing column 5 starts again with ascending.
        /// </summary>
        private void sortByColumns(ColumnsComparisonOrder columns)
        {
            // A pending edit is committed first, so the typed value is pushed to the model before
            // the rows move.
            if (dataGridView.IsCurrentCellInEditMode)
                dataGridView.EndEdit();

            int columnIndex = columns.Indexes.First();

            if (columnSortIndex == -1)
            {
                columnSortOrder = SortOrder.Ascending;
                columnSortIndex = columnIndex;
            }
            else
            {
                if (columnSortIndex == columnIndex)
                {
                    columnSortOrder = columnSortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
                }
                else
                {
                    columnSortIndex = columnIndex;
                    columnSortOrder = SortOrder.Ascending;
                }
            }

            // Sorting reorders displayedData in place, so row i afterwards shows a different
            // entity, and Invalidate makes the grid fetch its values again. Without data only the
            // sort state changes.
            if (displayedData != null)
                Array.Sort(displayedData, new ColumnsComparer<InspizierteAbwassertechnischeAnlagen>(columnSortOrder, getValueForCell, columns));

            dataGridView.Invalidate();
        }
        #endregion

        #endregion Sorting
        #region Virtual data

        /// <summary>
        /// Writes a manual class back to the model, only for pipe column 42 and shaft column 56.
        /// </summary>
        private void Dgv_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
                return;

            // 42 and 56 are the indexes of RohrBewKlasseManuell and KnotBewKlasseManuell in
            // AllColumnNames, the only text box columns left editable by the constructor.
            if (e.ColumnIndex != 42 && e.ColumnIndex != 56)
                return;
            
            var platform = displayedData[e.RowIndex];
            if (platform == null || platform.OptischeInspektion == null)
                return;

            // The selected element of the inspection is tried as a pipe and as a node, and
            // whichever cast succeeds decides the branch below.
            var pipe = platform.OptischeInspektion.Auswahlelement as Rohrleitung;
            var shaft = platform.OptischeInspektion.Auswahlelement as Knoten;

            // A null value becomes an empty string, which clears the manual class below.
            string value = e.Value != null ? e.Value.ToString() : "";

            if (pipe != null)
            {
                int vr = 0;
                // Text that is not an integer leaves vr at 0. For example, "3" stores class 3, ""
                // clears the class, and "x" stores class 0.
                int.TryParse(value, out vr);

                // A missing assessment is created on demand with the pipe passed in, so the first
                // manual entry for a pipe can be stored.
                if (pipe.Bewertung == null)
                    pipe.Bewertung = new Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Bewertung(pipe);

                if (value == "")
                    pipe.Bewertung.ClearKlasseManuell();
                else
                    pipe.Bewertung.KlasseManuell = vr;

            }

            if (shaft != null)
            {
                int vr = 0;
                int.TryParse(value, out vr);

                // Shafts follow the same rule: a missing assessment is created, an empty value
                // ends with the manual class cleared, and any other text ends with its parsed
                // number.
                if (shaft.Bewertung == null)
                    shaft.Bewertung = new Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Bewertung(shaft);

                shaft.Bewertung.KlasseManuell = vr;
                if (value == "")
                    shaft.Bewertung.ClearKlasseManuell();
                else
                    shaft.Bewertung.KlasseManuell = vr;
            }
        }

        private void Dgv_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // A null result leaves e.Value untouched.
            var val = getValueForCell(e.RowIndex, e.ColumnIndex);
            if (val != null)
                e.Value = val;
        }
        #endregion

        private void OnRepopulateDataRequest()
        {
            // The event starts with an empty handler, so raising it never meets a null delegate.
            RepopulateDataRequest();
        }

        #region Selection

        /// <summary>
        /// Name of the first, frozen column. It is used to find rows by object name and is passed
        /// to the column group manager as a separate column.
        /// </summary>
        public string ObjectNameColumn { get { return IsybauColumns.ZusInspObjektbezeichnung.Name; } }
        private void OnSelectionChanged()
        {
            // Selection events raised while PopulateData rebuilds the rows are swallowed;
            // PopulateData raises SelectionChanged once at its end instead.
            if (isDataUpdating)
                return;

            SelectionChanged();
        }

        public InspizierteAbwassertechnischeAnlagen SelectedObject
        {
            get
            {
                // Maps the current row straight to displayedData, since row i always shows
                // displayedData[i], also after sorting.
                if (dataGridView.CurrentRow != null && dataGridView.CurrentRow.Index > -1)
                    return displayedData[dataGridView.CurrentRow.Index];
                return null;
            }
        }

        public List<InspizierteAbwassertechnischeAnlagen> SelectedObjects
        {
            get
            {
                // Returns null, not an empty list, when nothing is selected. Selected cells are
                // read first and selected rows second, and each row is added once. Example: cells
                // selected in rows 2, 2 and 5 give two entities.
                List<InspizierteAbwassertechnischeAnlagen> list = null;

                if (dataGridView.SelectedRows.Count > 0 || dataGridView.SelectedCells.Count > 0)
                {
                    var set = new HashSet<int>();
                    list = new List<InspizierteAbwassertechnischeAnlagen>();

                    foreach (DataGridViewCell cell in dataGridView.SelectedCells)
                    {
                        if (set.Contains(cell.RowIndex))
                            continue;

                        set.Add(cell.RowIndex);
                        list.Add(displayedData[cell.RowIndex]);
                    }

                    foreach (DataGridViewRow row in dataGridView.SelectedRows)
                    {
                        if (set.Contains(row.Index))
                            continue;

                        set.Add(row.Index);
                        list.Add(displayedData[row.Index]);
                    }
                }

                return list;
            }
        }

        #endregion Selection


        #region DataGridView

        #region Column Visibility

        /// <summary>
        /// Both events start with an empty handler, so raising them needs no null check.
        /// </summary>
        public event Action RepopulateDataRequest = () => { };
        public event Action SelectionChanged = () => { };

        public bool IsVideoColumn(string name) { return name == IsybauColumns.InspizOptVideoablagereferenz.Name; }

        public void StartColumnReorderingForm()
        {
            // Opens the column chooser. Only OK saves the groups and re-applies visibility and
            // order; any other result leaves both unchanged.
            var form = new DataGridViewColumnReorderingController();

            /* Columns */
            if (form.OpenForm(columnsManager.ColumnGroups, "[Status] Columns for objects") == DialogResult.OK)
            {
                columnsManager.Save();
                initializeColumns();
            }
        }

        /// <summary>
        /// Changes columns visibility and display order. Does not refresh displayed data.
        /// </summary>
        private void initializeColumns()
        {
            // Visible names in the user's chosen order; each name's position becomes its column's
            // DisplayIndex.
            var columnNames = columnsManager.VisibleColumnNames().ToList();

            dataGridView.SuspendLayout();

            // Hidden columns are placed after the visible ones. Example: with 3 visible names
            // those get display indexes 0 to 2, and the hidden columns get 3, 4, 5 and so on, in
            // grid index order.
            int lastVisibleIndex = columnNames.Count;

            foreach (DataGridViewColumn col in dataGridView.Columns)
            {
                string columnName = col.Name;

                int newIndex = columnNames.IndexOf(columnName);
                if (newIndex > -1)
                {
                    ColumnVisibility.UserColumns[col.Index] = true;
                    col.Visible = true;
                    col.DisplayIndex = newIndex;
                }
                else
                {
                    ColumnVisibility.UserColumns[col.Index] = false;
                    col.Visible = false;
                    col.DisplayIndex = lastVisibleIndex++;
                }
            }

            // Passes the chosen columns to ColumnVisibility as grid indexes, in display order.
            ColumnVisibility.SetUserColumns(columnNames.Select(x => dataGridView.Columns[x].Index).ToArray());

            // ResumeLayout(false) skips an immediate layout pass; the Invalidate that follows
            // repaints the grid.
            dataGridView.ResumeLayout(false);

            dataGridView.Invalidate();
            // Asks listeners to reload the data, so the grid is filled again after a change of
            // columns.
            OnRepopulateDataRequest();
        }

        /// <summary>
        /// Toggles availability of columns (user columns)
        /// </summary>
        private void toggleColumns()
        {
            // Shows the columns the user chose for the current object type and hides the other
            // type's whole range. Columns in the current range that the user did not choose keep
            // whatever visibility they had.
            var columns = columnsManager.VisibleColumnNames().ToList();
            var set = new HashSet<string>(columns);

            // gets owners, runs separately because no type is assigned
            dataGridView.Columns[OwnerColumn].Visible = true;

            switch (DataFilter.Instance.CurrentMainObject)
            {
                case MainObjects.PIPE:
                    // 14 to 42 are the pipe columns and 43 to 56 the shaft columns, matching the
                    // AllColumnNames order.
                    for (int i = 14; i <= 42; i++)
                    {
                        var cc = dataGridView.Columns[i];
                        if (set.Contains(cc.Name))
                            cc.Visible = true;
                    }

                    for (int i = 43; i < 57; i++)
                        dataGridView.Columns[i].Visible = false;
                    break;

                case MainObjects.SHAFT:
                    for (int i = 43; i < 57; i++)
                    {
                        var cc = dataGridView.Columns[i];
                        if (set.Contains(cc.Name))
                            cc.Visible = true;
                    }

                    for (int i = 14; i <= 42; i++)
                        dataGridView.Columns[i].Visible = false;

                    break;
            }
        }

        /// <summary>
        /// Disables/enables columns, which are meant to be shown only if the type of the current object is appropriate
        /// </summary>
        private void HideCurrentObjectTypeColumns()
        {
            // The owner column is hidden first, and then ColumnVisibility applies the pipe or the
            // shaft set. For any other main object only the owner column changes.
            dataGridView.Columns[OwnerColumn].Visible = false;
            switch (DataFilter.Instance.CurrentMainObject)
            {
                case MainObjects.PIPE:
                    ColumnVisibility.SwitchToPipe(dataGridView.Columns);
                    break;

                case MainObjects.SHAFT:
                    ColumnVisibility.SwitchToShaft(dataGridView.Columns);
                    break;
            }
        }
        #endregion

        /// <summary>
        ///  Returns filtered iab based on the selected filters, which are set in filters model
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private InspizierteAbwassertechnischeAnlagen[] filterData(IEnumerable<InspizierteAbwassertechnischeAnlagen> data)
        {
            // An entry is kept only when type, subtype, town, street, inspection year and month
            // all pass the shared filters, and the first failing check ends the test. Input order
            // is kept.
            var output = new List<InspizierteAbwassertechnischeAnlagen>();

            foreach (var iab in data)
            {
                // for QKan and other types (3,4)
                int mainType = iab.Anlagentyp - 1; // because of receipt, which has no first item - i.e. pipe=1, shaft=2, pump station = 0
                // Examples: Anlagentyp 1 gives main 1 and sub 0; 2 gives main 1 and sub 1; 3 gives
                // main 2 and sub 0; 4 gives main 2 and sub 2; 5 keeps sub 5; 0 falls into the else
                // branch with main 2 and sub 0.
                int subType = 0; // because of receipt, which has no first item
                if (mainType == 0 || mainType == 1)  // QKan, pipe, shaft
                {
                    mainType = 1;
                    subType = iab.Anlagentyp - 1;
                }
                else
                {
                    mainType = 2; // other type
                    subType = iab.Anlagentyp;
                    if (subType == 3) // point structure
                        subType = 0;
                    else if (subType == 4) // treatment facility
                        subType = 2;
                }


                // A missing location gives null town and street names, which are passed to the
                // filters as they are.
                string townName = iab.Lage?.Ortsteilname;
                string streetName = iab.Lage?.Strassenname;

            
                // Year and month stay 0 when there is no optical inspection or its formatted date
                // is empty, so the status filter decides whether undated entries pass.
                int year = 0;
                int month = 0;
                if (iab.OptischeInspektion != null)
                    if (iab.OptischeInspektion.InspektionsdatumFormatted != String.Empty)
                    {
                        year = iab.OptischeInspektion.Inspektionsdatum.Year;
                        month = iab.OptischeInspektion.Inspektionsdatum.Month;
                    }

                if (DataFilter.Instance.IsTypeIncluded(mainType)
                    && DataFilter.Instance.IsSubtypeIncluded(subType)
                    && DataFilter.Instance.IsTownIncluded(townName)
                    && DataFilter.Instance.IsStreetIncluded(streetName)
                    && StatusFilter.Instance.IsYearIncluded(year)
                    && StatusFilter.Instance.IsMonthIncluded(month))
                    output.Add(iab);
            }

            return output.ToArray();
        }

        private InspizierteAbwassertechnischeAnlagen[] filterOwners(InspizierteAbwassertechnischeAnlagen[] source, StatusDataController.OwnerSelection owners)
        {
            // DisplayAll returns the same array. Otherwise an entry without an owner is kept only
            // if DisplayNoOwners is set, and an owned entry only if its owner name is in the
            // selection. A null filter list means no owner name matches.
            if (owners.DisplayAll)
                return source;

            var output = new List<InspizierteAbwassertechnischeAnlagen>();

            var selectedOwners = owners.filter == null
                ? new List<string>()
                : owners.filter.Select(x => x.Owner).ToList();

            var selectedSet = new HashSet<string>(selectedOwners);

            foreach (var iab in source)
            {
                // This relies on associate having been refreshed and identifikation set, which
                // PopulateData does before calling this method.
                var entity = associate.GetAbwasser(iab);
                var owner = identifikation.Owners.GetOwnership(entity);

                if (owner == null)
                {
                    if (owners.DisplayNoOwners)
                        output.Add(iab);
                }
                else
                {
                    if (selectedSet.Contains(owner.Value.Owner))
                    {
                        output.Add(iab);
                    }
                }
            }

            return output.ToArray();
        }

        public Dictionary<string, OwnershipType?> GetOwnersForCurrentSelection()
        {
            // Collects the distinct owners over every displayed row, not only the selected ones.
            // Entries without an owner share the key "" with a null value, and the first ownership
            // found for a name is the one kept. Before any successful PopulateData the result is
            // an empty dictionary.
            if (displayedData == null || identifikation == null)
                return new Dictionary<string, OwnershipType?>();


            var owners = new Dictionary<string, OwnershipType?>();

            foreach (var iab in displayedData)
            {
                var associated = associate.GetAbwasser(iab);
                var associatedOwner = identifikation.Owners.GetOwnership(associated);

                string key = associatedOwner?.Owner;

                if (key == null)
                    key = "";

                if (!owners.ContainsKey(key))
                    owners.Add(key, associatedOwner);
            }

            return owners;
        }

        #region Refresh and Populate

        /// <summary>
        /// Forces refresh of already displayed data.
        /// </summary>
        public void RefreshDisplayedData()
        {
            // The selection is read before invalidating, and each cell is selected again
            // afterwards; the values themselves are fetched anew when the grid repaints.
            var selectedCells = dataGridView.SelectedCells;
            dataGridView.Invalidate();
            foreach (DataGridViewCell cell in selectedCells)
                cell.Selected = true;
        }

        /// <summary>
        /// Imports data to LDGV
        /// </summary>
        /// <param name="id"></param>
        /// <param name="zusName"></param>
        /// <param name="owners"></param>
        public void PopulateData(Identifikation id, string zusName, StatusDataController.OwnerSelection owners)
        {
            // Rows and the current cell are cleared first, so a null document leaves an empty grid
            // and returns before any filter or flag changes.
            dataGridView.Rows.Clear();
            dataGridView.CurrentCell = null;

            if (id == null)
                return;
            
            // Applies pipe or shaft column visibility for the current main object before rows are
            // set.
            HideCurrentObjectTypeColumns();

            // The flag stays true until the rows and the first current cell are set, muting
            // selection events during the rebuild.
            isDataUpdating = true;

            // Old rows and owner data are dropped first, so a missing status collection leaves
            // nothing stale behind.
            displayedData = null;

            identifikation = null;

            dataGridView.RowCount = 0;

            try
            {
                // Finds the status collection by its Kennung. The first match wins, and -1 means
                // none, in which case the grid stays empty.
                int index = -1;
                for (int i = 0; i < id.Datenkollektive.Zustandsdatenkollektiv.Count; i++)
                    if (id.Datenkollektive.Zustandsdatenkollektiv[i].Kennung == zusName)
                    {
                        index = i;
                        break;
                    }

                if (index >= 0)
                {

                    var zus = id.Datenkollektive.Zustandsdatenkollektiv[index];
                    identifikation = id;

                    IEnumerable<AbwassertechnischeAnlagen> abw = null;
                    IEnumerable<InspizierteAbwassertechnischeAnlagen> insp = null;

                    // Master data is taken from the first master-data collection only; with none,
                    // abw stays null for Refresh.
                    if (id.Datenkollektive.Stammdatenkollektiv.Count > 0)
                        abw = id.Datenkollektive.Stammdatenkollektiv[0].AbwassertechnischeAnlagen;

                    if (zus != null)
                        insp = zus.InspizierteAbwassertechnischeAnlagens;
                    // The association must be rebuilt before filterOwners, which resolves each
                    // entry's master-data entity through it.
                    associate.Refresh(abw, insp);

                    #region Filter the data

                    // The shared type, place and date filters run first, and the owner selection
                    // is applied to their result.
                    displayedData = filterData(zus.InspizierteAbwassertechnischeAnlagens);
                    displayedData = filterOwners(displayedData, owners);

                    #endregion Filter the data

                    // Setting RowCount creates the rows, and their values come later through
                    // CellValueNeeded.
                    dataGridView.RowCount = displayedData.Length;

                    // Selects the first cell of a non-empty result; because isDataUpdating is
                    // still true, this does not raise SelectionChanged.
                    if (displayedData.Length != 0)
                        dataGridView.CurrentCell = dataGridView[0, 0];
                }
            }
            finally
            {

            }
            isDataUpdating = false;

            // Raised after the flag is cleared, so listeners see the new data, even when no rows
            // were found.
            OnSelectionChanged();
            // Enables the grid's first child control and forces an immediate repaint.
            dataGridView.Controls[0].Enabled = true;
            dataGridView.Refresh();
        }

        /// <summary>
        /// Selects all rows, which have names contained in names parameter
        /// </summary>
        /// <param name="names"></param>
        public void SelectObjects(IEnumerable<string> names)
        {
            // Selects the name cell of each row whose object name is in names and deselects the
            // name cell of other rows. Scanning stops once as many matches as names have been
            // counted, and rows after that keep their previous selection. Example: names A and B
            // found in rows 4 and 9 stop the scan at row 9 and scroll to row 4.
            var set = new HashSet<string>(names);
            // Duplicate names are counted too, so with a repeated name the early stop may never be
            // reached and every row is scanned.
            int count = names.Count();
            int added = 0;
            int firstIndex = -1;
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                var cell = row.Cells[ObjectNameColumn];
                string name = cell.Value as string;
                if (set.Contains(name))
                {
                    cell.Selected = true;
                    
                    if (firstIndex < 0)
                        firstIndex = row.Index;

                    added++;
                }
                else cell.Selected = false;
                if (added == count) // if all cells are selected - break
                {
                    break;
                }
            }

            if (firstIndex >= 0) // if selected any object - scroll to the first one
                dataGridView.FirstDisplayedScrollingRowIndex = firstIndex;
        }

        public void SelectObject(string name)
        {
            // The current cell is cleared first, so an empty name or no match leaves no current
            // cell; otherwise the first row with that name becomes current.
            dataGridView.CurrentCell = null;

            if (string.IsNullOrEmpty(name))
                return;

            foreach (DataGridViewRow row in dataGridView.Rows)
                if (row.Cells[ObjectNameColumn].Value as string == name)
                {
                    dataGridView.CurrentCell = dataGridView[ObjectNameColumn, row.Index];
                    break;
                }
        }
        #endregion

        #region Get Values

        public string GetSelectedObjectName()
        {
            // Returns "" when no row is current or when the name cell holds no string.
            if (dataGridView.CurrentRow == null)
                return "";

            return dataGridView.CurrentRow.Cells[ObjectNameColumn].Value as string ?? "";
        }

        private object getValueForCell(int column, InspizierteAbwassertechnischeAnlagen iab)
        {
            // Maps a grid column Index to a value of the entity. The owner column is handled
            // first, then columns 0 and 1 from the entry itself, 2 to 13 from the optical
            // inspection, and the rest from the pipe or the shaft. A column without data, such as
            // a shaft column on a pipe row, yields null.
            Debug.Assert(iab != null);

            if (column == OwnerColumn)
            {
                var entity = associate.GetAbwasser(iab);
                if (entity != null)
                {
                    // Ownership is read from the Owners of the object reached by three Parent
                    // steps from the master-data entity. An entry without an associated entity or
                    // without an owner gives null.
                    var owner = entity.Parent.Parent.Parent.Owners.GetOwnership(entity);
                    if (owner != null)
                    {
                        return owner.Value.Owner;
                    }
                }
                return null;
            }

            switch (column)
            {
                case 0: return iab.Objektbezeichnung;
                case 1: return iab.AnlagentypFormatted;
            }


            // Without an optical inspection only the object name, the type and the owner have
            // values.
            if (iab.OptischeInspektion == null)
                return null;

            var opt = iab.OptischeInspektion;
            switch (column)
            {
                case 2: return opt.AuftragskennungFormatted;
                // Date, time, temperature and cleaning are returned as raw values, while most
                // other columns use the Formatted strings.
                case 3: return opt.Inspektionsdatum; 
                case 4: return opt.InspektionsverfahrenFormatted;
                case 5: return opt.NameUntersucher;
                case 6: return opt.Uhrzeit; 
                case 7: return opt.WetterFormatted;
                case 8: return opt.Temperatur; 
                case 9: return opt.Reinigung;
                case 10: return opt.WasserhaltungFormatted;
                case 11: return opt.VideoSpeichermediumFormatted;
                case 12: return opt.Videoablagereferenz;
                case 13: return opt.Bemerkung;
            }

            var pipe = opt.Auswahlelement as Rohrleitung;
            var shaft = opt.Auswahlelement as Knoten;

            if (pipe != null)
                return getPipeCellValue(pipe, column);
            if (shaft != null)
                return getShaftCellValue(shaft, column);

            return null;
        }

        private string getPipeCellValue(Rohrleitung r, int columnIndex)
        {
            // Indexes 14 to 19 come from the pipe itself, 20 to 33 from its base data and 34 to 42
            // from its assessment. Any other index falls through to null, and so do the assessment
            // columns when no assessment exists.
            switch (columnIndex)
            {
                case 14: return r.RohrleitungstypFormatted;
                case 15: return r.Inspektionsrichtung;
                case 16: return r.BezugspunktLageFormatted;
                case 17: return r.InspektionslaengeFormatted;
                case 18: return r.InspektionsartFormatted;
                case 19: return r.ArtVideoreferenzFormatted;

                #region RGrunddaten
                default:

                    var rgd = r.RGrunddaten;

                    switch (columnIndex)
                    {
                        case 20: return rgd.KnotenZulauf;
                        case 21: return rgd.KnotenZulaufTypFormatted;
                        case 22: return rgd.KnotenAblauf;
                        case 23: return rgd.KnotenAblaufTypFormatted;
                        case 24: return rgd.HerkunftProfilmasseFormatted;
                        case 25: return rgd.ProfilhoeheFormatted;
                        case 26: return rgd.ProfilbreiteFormatted;
                        case 27: return rgd.ProfilartFormatted;
                        case 28: return rgd.HerkunftMaterialFormatted;
                        case 29: return rgd.Material;
                        case 30: return rgd.Innenschutz;
                        case 31: return rgd.RegeleinzelrohrlaengeFormatted;
                        case 32: return rgd.ArtAuskleidungFormatted;
                        case 33: return rgd.Kanalart;
                    }
                    #endregion

                    #region bewertung

                    var bw = r.Bewertung;
                    if (bw != null)
                        switch (columnIndex)
                        {
                            case 34: return bw.BewertungsverfahrenFormatted;
                            case 35: return bw.BewertungsdatumFormatted;
                            case 36: return bw.MassgebenderSchaden;
                            case 37: return bw.MassgebendeQuantifizierungFormatted;
                            case 38: return bw.ZahlVorlaeufigFormatted;
                            case 39: return bw.ZusatzpunkteFormatted;
                            case 40: return bw.ZahlEndgueltigFormatted;
                            case 41: return bw.KlasseAutomatischFormatted;
                            case 42: return bw.KlasseManuellFormatted;
                        }
                    #endregion

                    return null;
            }
        }

        private string getShaftCellValue(Knoten k, int columnIndex)
        {
            // Indexes 43 to 45 come from the node, 46 and 47 from its base data and 48 to 56 from
            // its assessment. Missing base data or a missing assessment, or any other index, gives
            // null.
            switch (columnIndex)
            {
                case 43: return k.BezugspunktVertikalFormatted;
                case 44: return k.BezugspunktHorizontalFormatted;
                case 45: return k.ArtVideoreferenzFormatted;

                #region KGrunddaten
                default:
                    var kgd = k.KGrunddaten;
                    if (kgd != null)
                        switch (columnIndex)
                        {
                            case 46: return kgd.Innenschutz;
                            case 47: return kgd.ArtAuskleidungFormatted;
                        }
                    #endregion

                    #region bewertung

                    var bw = k.Bewertung;
                    if (bw != null)
                        switch (columnIndex)
                        {
                            case 48: return bw.Bewertungsverfahren;
                            case 49: return bw.BewertungsdatumFormatted;
                            case 50: return bw.MassgebenderSchaden;
                            case 51: return bw.MassgebendeQuantifizierungFormatted;
                            case 52: return bw.ZahlVorlaeufigFormatted;
                            case 53: return bw.ZusatzpunkteFormatted;
                            case 54: return bw.ZahlEndgueltigFormatted;
                            case 55: return bw.KlasseAutomatischFormatted;
                            case 56: return bw.KlasseManuellFormatted;
                        }
                    #endregion
                    
                    return null;
            }
        }

        private object getValueForCell(int row, int column)
        {
            // Header cells use -1 for the row or the column and get null; otherwise the entity at
            // the row's position in displayedData is mapped by column.
            if (row == -1 || column == -1)
                return null;

            InspizierteAbwassertechnischeAnlagen iab = displayedData[row];
            if (iab == null)
                return null;

            return getValueForCell(column, iab);
        }
        #endregion
        #endregion
    }
}
