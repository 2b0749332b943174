/*
 * Drives the main object grid. It builds one column per field of a wastewater object in a fixed
 * order, fills cells on demand from an array of filtered objects, and keeps selection, sorting and
 * column layout in step with that array. LoadData picks a Stammdatenkollektiv by its Kennung, runs
 * the type, subtype, town, street and owner filters, and sets the row count. The grid then asks
 * DataGridView_CellValueNeeded for each shown cell, and getValueForCell maps the column index to a
 * property. Sorting reorders the same array in place and only repaints, so row i always shows
 * displayedData[i]. Column visibility and order come from a saved ColumnGroupsManager profile, and
 * every layout change raises RepopulateDataRequest.
 */
using Inventory.Filters;
using Inventory.Model.ColumnsGroups;
using Inventory.View;
using Inventory.View.DataGridViewColumnReorderingControl;
using Inventory.View.DGVMultiColumnSorts;
using Inventory.View.StatusDataControl;
using Isybau2015;
using Isybau2015.Identifikations.Datenkollektives;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schachts;
using Isybau2015.Ownerships;
using Isybau2015.ReferenceTables.G;
using Isybau2015.ReferenceTables.V;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;

namespace Inventory.View.MainDataControl {
    /// <summary>
    /// This class controls the "Main" tab in the user interface, which displays on overview of all the elements in the SUW.
    /// </summary>
    public class MainTabDGVManager : IDisposable {
        #region Columns
        /// <summary>
        /// Position of the owner column in the grid's column collection. It is 84 because Owners is
        /// the last of the 85 names in AllColumnNames. getValueForCell checks it before its index
        /// switches, since owner data is not read from the object's own fields.
        /// </summary>
        private int ownerColumn;
        #endregion
        /// <summary>
        /// Indicates that the selected object was changed by the user.
        /// Objects that are not editable are also considered to be selected by this state.
        /// </summary>
        public event Action SelectedObjectChanged = delegate { };

        #region =================================What is showed in String bar=================================
        private MainFormStatusText statusText;
        #endregion

        #region ====================================Sorting====================================
        /// <summary>
        /// Holds the saved set and order of visible columns. initializeColumns reads it, and
        /// StartColumnReorderingForm edits and saves it.
        /// </summary>
        private ColumnGroupsManager columnsManager;
        /// <summary>
        /// Sort order and direction of the current selected column.
        /// </summary>
        private SortOrder columnSortOrder = SortOrder.None;
        /// <summary>
        /// Index of the current selected column.
        /// -1 means, that no order is applied and the data is displayed as it was pulled by default from the database
        /// </summary>
        private int columnSortIndex = -1;
        /// <summary>
        /// Manager of the multi column sort functionality.
        /// </summary>
        private readonly DGVMultiColumnSort multiSortManager;
        #endregion

        #region ====================================Internal values====================================
        /// <summary>
        /// Grid whose rows are drawn from displayedData. The manager adds all columns to it and
        /// subscribes to its value, mouse and selection events.
        /// </summary>
        private DataGridView dataGridView;
        /// <summary>
        /// Filtered objects behind the rows: row i shows displayedData[i]. It is null until
        /// LoadData finds the requested Stammdatenkollektiv. It is replaced on every load and
        /// reordered in place by sortByColumns.
        /// </summary>
        private AbwassertechnischeAnlagen[] displayedData = null;
        /// <summary>
        /// Set by LoadData only when the requested Stammdatenkollektiv exists. filterOwners and
        /// GetOwnersForCurrentSelection read ownership through it.
        /// </summary>
        private Isybau2015.Identifikation identifikation = null;
        /// <summary>
        /// Column objects keyed by column name. Every name in AllColumnNames needs an entry here,
        /// or the constructor's lookup throws when it adds the columns to the grid.
        /// </summary>
        private Dictionary<string, DataGridViewColumn> allColumns = new Dictionary<string, DataGridViewColumn>();

        /// <summary>
        /// Indicates that the user has requested a full data load from the datasource
        /// </summary>
        public event Action RepopulateDataRequest = delegate { };
        #endregion

        #region ====================================Public API====================================
        /// <summary>
        /// Column names in grid order. The position of a name in this list becomes its column
        /// Index, which is the number that getValueForCell and toggleColumns work with. Inserting
        /// or moving a name therefore shifts every later case number and range.
        /// </summary>
        public ICollection<string> AllColumnNames { get; private set; }
        #endregion
        /// <summary>
        /// Rebuilds the grid's columns from scratch, applies the saved layout and wires the grid
        /// events. The order of steps matters: columns must be in the grid before
        /// DGVMultiColumnSort and initializeColumns use them. The RepopulateDataRequest raised from
        /// initializeColumns here reaches only the default empty handler, because nobody can
        /// subscribe before the constructor returns.
        /// </summary>
        public MainTabDGVManager(DataGridView dgv, MainFormStatusText status) {
            dataGridView = dgv;
            statusText = status;

            // Any columns already on the grid are removed, so that the grid's column indexes match
            // the list below exactly.
            dgv.Columns.Clear();
            AllColumnNames = new List<string>() {
                IsybauColumns.StamAbwasserObjektbezeichnung.Name,
                IsybauColumns.StamAbwasserObjektart.Name,
                IsybauColumns.StamAbwasserAlteObjekt.Name,
                IsybauColumns.StamAbwasserLISA.Name,
                IsybauColumns.StamAbwasserReihen.Name,
                IsybauColumns.StamAbwasserStatus.Name,
                IsybauColumns.StamAbwasserBaujahr.Name,
                IsybauColumns.StamAbwasserEntwaesse.Name,
                IsybauColumns.StamAbwasserKommentar.Name,
                IsybauColumns.ObjektKanteTyp.Name,
                IsybauColumns.ObjektKanteKnotenZulauf.Name,
                IsybauColumns.ObjektKanteKnotenZulaufTyp.Name,
                IsybauColumns.ObjektKanteKnotenAblauf.Name,
                IsybauColumns.ObjektKanteKnotenAblaufTyp.Name,
                IsybauColumns.ObjektKanteSohlhoeheZulauf.Name,
                IsybauColumns.ObjektKanteSohlhoeheAblauf.Name,
                IsybauColumns.ObjektKanteStrang.Name,
                IsybauColumns.ObjektKanteLaenge.Name,
                IsybauColumns.ObjektKanteMaterial.Name,
                IsybauColumns.KanteProfilSonder.Name,
                IsybauColumns.KanteProfilArt.Name,
                IsybauColumns.KanteProfilID.Name,
                IsybauColumns.KanteProfilBreite.Name,
                IsybauColumns.KanteProfilHoehe.Name,
                IsybauColumns.ObjektKnotenTyp.Name,
                IsybauColumns.KnotenSchachtFunktion.Name,
                IsybauColumns.KnotenSchachtTiefe.Name,
                IsybauColumns.KnotenSchachtEinstieg.Name,
                IsybauColumns.KnotenSchachtArtEinstieghilfe.Name,
                IsybauColumns.KnotenSchachtMaterial.Name,
                IsybauColumns.KnotenSchachtInnenschutz.Name,
                IsybauColumns.KnotenSchachtAnzahlAnschluesse.Name,
                IsybauColumns.KnotenSchachtUebergabe.Name,
                IsybauColumns.KnotenSchachtAnzahlDeckel.Name,
                IsybauColumns.SchachtAbdeckungDeckelform.Name,
                IsybauColumns.SchachtAbdeckungDeckeltyp.Name,
                IsybauColumns.SchachtAbdeckungLaenge.Name,
                IsybauColumns.SchachtAbdeckungBreite.Name,
                IsybauColumns.SchachtAbdeckungKlasse.Name,
                IsybauColumns.SchachtAbdeckungMaterial.Name,
                IsybauColumns.SchachtAbdeckungAnzahl.Name,
                IsybauColumns.SchachtAbdeckungHoehe.Name,
                IsybauColumns.SchachtAbdeckungSchmutz.Name,
                IsybauColumns.SchachtAufbauForm.Name,
                IsybauColumns.SchachtAufbauAbdeck.Name,
                IsybauColumns.SchachtAufbauKonus.Name,
                IsybauColumns.SchachtAufbauLaenge.Name,
                IsybauColumns.SchachtAufbauBreite.Name,
                IsybauColumns.SchachtAufbauHoehe.Name,
                IsybauColumns.SchachtAufbauMaterial.Name,
                IsybauColumns.SchachtUntereSchachtzoneUntereSchachtzoneForm.Name,
                IsybauColumns.SchachtUntereSchachtzoneUebergangplatte.Name,
                IsybauColumns.SchachtUntereSchachtzoneKonus.Name,
                IsybauColumns.SchachtUntereSchachtzoneLaengeUnten.Name,
                IsybauColumns.SchachtUntereSchachtzoneBreiteUnten.Name,
                IsybauColumns.SchachtUntereSchachtzoneHoeheUnten.Name,
                IsybauColumns.SchachtUntereSchachtzoneMaterialUnten.Name,
                IsybauColumns.SchachtUntereSchachtzonePodest.Name,
                IsybauColumns.SchachtUnterteilUnterteilform.Name,
                IsybauColumns.SchachtUnterteilLaengeUnterteil.Name,
                IsybauColumns.SchachtUnterteilBreiteUnterteil.Name,
                IsybauColumns.SchachtUnterteilHoeheUnterteil.Name,
                IsybauColumns.SchachtUnterteilMaterialUnterteil.Name,
                IsybauColumns.SchachtUnterteilGerinneform.Name,
                IsybauColumns.SchachtUnterteilMaterialGerinne.Name,
                IsybauColumns.ObjektKnotenStrang.Name,
                IsybauColumns.AbwasserLageStrassenschluessel.Name,
                IsybauColumns.AbwasserLageStrassename.Name,
                IsybauColumns.AbwasserLageOrtsteilschluessel.Name,
                IsybauColumns.AbwasserLageOrtsteilname.Name,
                IsybauColumns.AbwasserLageOberflaeche.Name,
                IsybauColumns.AbwasserLageKommentar.Name,
                IsybauColumns.AbwasserLageUeber.Name,
                IsybauColumns.AbwaGeometrieVorlaeufigeBezeichnung.Name,
                IsybauColumns.AbwaGeometrieGeoObjektart.Name,
                IsybauColumns.AbwaGeometrieGeoObjekttyp.Name,
                IsybauColumns.AbwaGeometrieLagegenauigkeitsklasse.Name,
                IsybauColumns.AbwaGeometrieHoehengenauigkeitsklasse.Name,
                IsybauColumns.AbwaGeometrieDatenherkunft.Name,
                IsybauColumns.AbwaGeometrieKommentar.Name,
                IsybauColumns.AbwaGeometriePunkt.Name,
                IsybauColumns.AbwaGeometrieKante.Name,
                IsybauColumns.AbwaGeometriePolygon.Name,
                IsybauColumns.AbwaGeometrieCRSLage.Name,

                IsybauColumns.Owners.Name
            };

            // The layout profile has to exist before initializeColumns, which asks it for the
            // visible names in their order.
            columnsManager = new ColumnGroupsManager();
            columnsManager.Load(
                AllColumnNames,
                new List<string>() { ObjectNameColumn },
                "MainTab",
                null);

            // Each name gets a column built by DGVColumnFactory: text box, check box, calendar, or
            // combo box. A combo box takes its choices from a reference table, and one table can
            // serve several columns, for example G102 for six material columns and G300 for the
            // three node type columns. Dictionary.Add throws on a repeated name, so every column
            // name must be unique.
            allColumns.Add(IsybauColumns.StamAbwasserObjektbezeichnung.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.StamAbwasserObjektbezeichnung));
            // Frozen keeps the object name column in place when the user scrolls horizontally, so
            // each row's object stays identifiable.
            allColumns[IsybauColumns.StamAbwasserObjektbezeichnung.Name].Frozen = true;
            allColumns.Add(IsybauColumns.StamAbwasserObjektart.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.StamAbwasserObjektart, G100.Instance));
            allColumns.Add(IsybauColumns.StamAbwasserAlteObjekt.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.StamAbwasserAlteObjekt));
            allColumns.Add(IsybauColumns.StamAbwasserLISA.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.StamAbwasserLISA));
            allColumns.Add(IsybauColumns.StamAbwasserReihen.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.StamAbwasserReihen));
            allColumns.Add(IsybauColumns.StamAbwasserStatus.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.StamAbwasserStatus, G105.Instance));
            // The Baujahr column uses a calendar cell with month precision. getValueForCell still
            // supplies it the formatted text, or null when that text is empty.
            allColumns.Add(IsybauColumns.StamAbwasserBaujahr.Name, DGVColumnFactory.CreateCalendarColumn(IsybauColumns.StamAbwasserBaujahr, DateTimeIsybauFormat.Month));
            allColumns.Add(IsybauColumns.StamAbwasserEntwaesse.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.StamAbwasserEntwaesse, G101.Instance));
            allColumns.Add(IsybauColumns.StamAbwasserKommentar.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.StamAbwasserKommentar));
            allColumns.Add(IsybauColumns.ObjektKanteTyp.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.ObjektKanteTyp, G200.Instance));
            allColumns.Add(IsybauColumns.ObjektKanteKnotenZulauf.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.ObjektKanteKnotenZulauf));
            allColumns.Add(IsybauColumns.ObjektKanteKnotenZulaufTyp.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.ObjektKanteKnotenZulaufTyp, G300.Instance));
            allColumns.Add(IsybauColumns.ObjektKanteKnotenAblauf.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.ObjektKanteKnotenAblauf));
            allColumns.Add(IsybauColumns.ObjektKanteKnotenAblaufTyp.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.ObjektKanteKnotenAblaufTyp, G300.Instance));
            allColumns.Add(IsybauColumns.ObjektKanteSohlhoeheZulauf.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.ObjektKanteSohlhoeheZulauf));
            allColumns.Add(IsybauColumns.ObjektKanteSohlhoeheAblauf.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.ObjektKanteSohlhoeheAblauf));
            allColumns.Add(IsybauColumns.ObjektKanteStrang.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.ObjektKanteStrang));
            allColumns.Add(IsybauColumns.ObjektKanteLaenge.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.ObjektKanteLaenge));
            allColumns.Add(IsybauColumns.ObjektKanteMaterial.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.ObjektKanteMaterial, G102.Instance));
            allColumns.Add(IsybauColumns.KanteProfilSonder.Name, DGVColumnFactory.CreateCheckBoxColumn(IsybauColumns.KanteProfilSonder));
            allColumns.Add(IsybauColumns.KanteProfilArt.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.KanteProfilArt, G205.Instance));
            allColumns.Add(IsybauColumns.KanteProfilID.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.KanteProfilID));
            allColumns.Add(IsybauColumns.KanteProfilBreite.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.KanteProfilBreite));
            allColumns.Add(IsybauColumns.KanteProfilHoehe.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.KanteProfilHoehe));
            allColumns.Add(IsybauColumns.ObjektKnotenTyp.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.ObjektKnotenTyp, G300.Instance));
            allColumns.Add(IsybauColumns.KnotenSchachtFunktion.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.KnotenSchachtFunktion, G301.Instance));
            allColumns.Add(IsybauColumns.KnotenSchachtTiefe.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.KnotenSchachtTiefe));
            allColumns.Add(IsybauColumns.KnotenSchachtEinstieg.Name, DGVColumnFactory.CreateCheckBoxColumn(IsybauColumns.KnotenSchachtEinstieg));
            allColumns.Add(IsybauColumns.KnotenSchachtArtEinstieghilfe.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.KnotenSchachtArtEinstieghilfe, G306.Instance));
            allColumns.Add(IsybauColumns.KnotenSchachtMaterial.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.KnotenSchachtMaterial, G307.Instance));
            allColumns.Add(IsybauColumns.KnotenSchachtInnenschutz.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.KnotenSchachtInnenschutz, G103.Instance));
            allColumns.Add(IsybauColumns.KnotenSchachtAnzahlAnschluesse.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.KnotenSchachtAnzahlAnschluesse));
            allColumns.Add(IsybauColumns.KnotenSchachtUebergabe.Name, DGVColumnFactory.CreateCheckBoxColumn(IsybauColumns.KnotenSchachtUebergabe));
            allColumns.Add(IsybauColumns.KnotenSchachtAnzahlDeckel.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.KnotenSchachtAnzahlDeckel));
            allColumns.Add(IsybauColumns.SchachtAbdeckungDeckelform.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.SchachtAbdeckungDeckelform, G302.Instance));
            allColumns.Add(IsybauColumns.SchachtAbdeckungDeckeltyp.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.SchachtAbdeckungDeckeltyp, G303.Instance));
            allColumns.Add(IsybauColumns.SchachtAbdeckungLaenge.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.SchachtAbdeckungLaenge));
            allColumns.Add(IsybauColumns.SchachtAbdeckungBreite.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.SchachtAbdeckungBreite));
            allColumns.Add(IsybauColumns.SchachtAbdeckungKlasse.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.SchachtAbdeckungKlasse, G304.Instance));
            allColumns.Add(IsybauColumns.SchachtAbdeckungMaterial.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.SchachtAbdeckungMaterial, G102.Instance));
            allColumns.Add(IsybauColumns.SchachtAbdeckungAnzahl.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.SchachtAbdeckungAnzahl));
            allColumns.Add(IsybauColumns.SchachtAbdeckungHoehe.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.SchachtAbdeckungHoehe));
            allColumns.Add(IsybauColumns.SchachtAbdeckungSchmutz.Name, DGVColumnFactory.CreateCheckBoxColumn(IsybauColumns.SchachtAbdeckungSchmutz));
            allColumns.Add(IsybauColumns.SchachtAufbauForm.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.SchachtAufbauForm, G305.Instance));
            allColumns.Add(IsybauColumns.SchachtAufbauAbdeck.Name, DGVColumnFactory.CreateCheckBoxColumn(IsybauColumns.SchachtAufbauAbdeck));
            allColumns.Add(IsybauColumns.SchachtAufbauKonus.Name, DGVColumnFactory.CreateCheckBoxColumn(IsybauColumns.SchachtAufbauKonus));
            allColumns.Add(IsybauColumns.SchachtAufbauLaenge.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.SchachtAufbauLaenge));
            allColumns.Add(IsybauColumns.SchachtAufbauBreite.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.SchachtAufbauBreite));
            allColumns.Add(IsybauColumns.SchachtAufbauHoehe.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.SchachtAufbauHoehe));
            allColumns.Add(IsybauColumns.SchachtAufbauMaterial.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.SchachtAufbauMaterial, G102.Instance));
            allColumns.Add(IsybauColumns.SchachtUntereSchachtzoneUntereSchachtzoneForm.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.SchachtUntereSchachtzoneUntereSchachtzoneForm, G308.Instance));
            allColumns.Add(IsybauColumns.SchachtUntereSchachtzoneUebergangplatte.Name, DGVColumnFactory.CreateCheckBoxColumn(IsybauColumns.SchachtUntereSchachtzoneUebergangplatte));
            allColumns.Add(IsybauColumns.SchachtUntereSchachtzoneKonus.Name, DGVColumnFactory.CreateCheckBoxColumn(IsybauColumns.SchachtUntereSchachtzoneKonus));
            allColumns.Add(IsybauColumns.SchachtUntereSchachtzoneLaengeUnten.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.SchachtUntereSchachtzoneLaengeUnten));
            allColumns.Add(IsybauColumns.SchachtUntereSchachtzoneBreiteUnten.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.SchachtUntereSchachtzoneBreiteUnten));
            allColumns.Add(IsybauColumns.SchachtUntereSchachtzoneHoeheUnten.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.SchachtUntereSchachtzoneHoeheUnten));
            allColumns.Add(IsybauColumns.SchachtUntereSchachtzoneMaterialUnten.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.SchachtUntereSchachtzoneMaterialUnten, G102.Instance));
            allColumns.Add(IsybauColumns.SchachtUntereSchachtzonePodest.Name, DGVColumnFactory.CreateCheckBoxColumn(IsybauColumns.SchachtUntereSchachtzonePodest));
            allColumns.Add(IsybauColumns.SchachtUnterteilUnterteilform.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.SchachtUnterteilUnterteilform, G308.Instance));
            allColumns.Add(IsybauColumns.SchachtUnterteilLaengeUnterteil.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.SchachtUnterteilLaengeUnterteil));
            allColumns.Add(IsybauColumns.SchachtUnterteilBreiteUnterteil.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.SchachtUnterteilBreiteUnterteil));
            allColumns.Add(IsybauColumns.SchachtUnterteilHoeheUnterteil.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.SchachtUnterteilHoeheUnterteil));
            allColumns.Add(IsybauColumns.SchachtUnterteilMaterialUnterteil.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.SchachtUnterteilMaterialUnterteil, G102.Instance));
            allColumns.Add(IsybauColumns.SchachtUnterteilGerinneform.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.SchachtUnterteilGerinneform, G309.Instance));
            allColumns.Add(IsybauColumns.SchachtUnterteilMaterialGerinne.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.SchachtUnterteilMaterialGerinne, G102.Instance));
            allColumns.Add(IsybauColumns.ObjektKnotenStrang.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.ObjektKnotenStrang));
            allColumns.Add(IsybauColumns.AbwasserLageStrassenschluessel.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.AbwasserLageStrassenschluessel));
            allColumns.Add(IsybauColumns.AbwasserLageStrassename.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.AbwasserLageStrassename));
            allColumns.Add(IsybauColumns.AbwasserLageOrtsteilschluessel.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.AbwasserLageOrtsteilschluessel));
            allColumns.Add(IsybauColumns.AbwasserLageOrtsteilname.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.AbwasserLageOrtsteilname));
            allColumns.Add(IsybauColumns.AbwasserLageOberflaeche.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.AbwasserLageOberflaeche, G106.Instance));
            allColumns.Add(IsybauColumns.AbwasserLageKommentar.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.AbwasserLageKommentar));
            allColumns.Add(IsybauColumns.AbwasserLageUeber.Name, DGVColumnFactory.CreateCheckBoxColumn(IsybauColumns.AbwasserLageUeber));
            allColumns.Add(IsybauColumns.AbwaGeometrieVorlaeufigeBezeichnung.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.AbwaGeometrieVorlaeufigeBezeichnung));
            allColumns.Add(IsybauColumns.AbwaGeometrieGeoObjektart.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.AbwaGeometrieGeoObjektart, V101.Instance));
            allColumns.Add(IsybauColumns.AbwaGeometrieGeoObjekttyp.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.AbwaGeometrieGeoObjekttyp, V102.Instance));
            allColumns.Add(IsybauColumns.AbwaGeometrieLagegenauigkeitsklasse.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.AbwaGeometrieLagegenauigkeitsklasse, V103.Instance));
            allColumns.Add(IsybauColumns.AbwaGeometrieHoehengenauigkeitsklasse.Name, DGVColumnFactory.CreateComboBoxColumn(IsybauColumns.AbwaGeometrieHoehengenauigkeitsklasse, V104.Instance));
            allColumns.Add(IsybauColumns.AbwaGeometrieDatenherkunft.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.AbwaGeometrieDatenherkunft));
            allColumns.Add(IsybauColumns.AbwaGeometrieKommentar.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.AbwaGeometrieKommentar));
            allColumns.Add(IsybauColumns.AbwaGeometriePunkt.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.AbwaGeometriePunkt));
            allColumns.Add(IsybauColumns.AbwaGeometrieKante.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.AbwaGeometrieKante));
            allColumns.Add(IsybauColumns.AbwaGeometriePolygon.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.AbwaGeometriePolygon));
            allColumns.Add(IsybauColumns.AbwaGeometrieCRSLage.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.AbwaGeometrieCRSLage));
            // Set to the position of the Owners column, index 84 in AllColumnNames, just before
            // that column is added.
            ownerColumn = 84;
            allColumns.Add(IsybauColumns.Owners.Name, DGVColumnFactory.CreateTextBoxColumn(IsybauColumns.Owners));

            // Text box columns are made read only. Combo box, check box and calendar columns keep
            // whatever editability the factory gave them. All columns are set to sort
            // automatically.
            foreach (var column in allColumns) {
                if (column.Value is DataGridViewTextBoxColumn) column.Value.ReadOnly = true;
                column.Value.SortMode = DataGridViewColumnSortMode.Automatic;
            }


            // Columns enter the grid in AllColumnNames order, not dictionary order, and this fixes
            // each column's Index to its list position. A name missing from allColumns throws
            // KeyNotFoundException here. Every column is kept at least 70 pixels wide.
            foreach (var columnName in AllColumnNames) {
                DataGridViewColumn column = allColumns[columnName];
                column.MinimumWidth = 70;
                column.SortMode = DataGridViewColumnSortMode.Automatic;
                dataGridView.Columns.Add(column);
            }

            // Sort requests from the multi-column sorter arrive through sortByColumns. The sorter
            // is created only after all columns exist in the grid.
            multiSortManager = new DGVMultiColumnSort(dataGridView, sortByColumns);

            // Applies the saved visibility and display order to the columns just added.
            initializeColumns();

            // Cell values are fetched per cell on demand from displayedData through
            // getValueForCell, rather than stored in the rows.
            dataGridView.CellValueNeeded += DataGridView_CellValueNeeded;
            dataGridView.CellValuePushed += DataGridView_CellValuePushed;
            // Hovering a cell shows the description of its column in the status bar. The column
            // index is passed unchanged, including -1 for the row header, and
            // ShowIsybauColumnDescription handles it.
            dataGridView.CellMouseEnter += (_, e) => { status.ShowIsybauColumnDescription(dataGridView, e.ColumnIndex); };
            dataGridView.CellMouseLeave += (_, __) => { status.HideMessage(); };

            // Any change of the selected rows counts, including changes made in code. For example,
            // SelectObject sets CurrentCell, which selects its row. (The current cell changes
            // before a click selects its row, so that event would hand on the row before.)
            dataGridView.SelectionChanged += (_, __) => SelectedObjectChanged();
        }

        #region Sorting columns
        /// <summary>
        /// Only the multi-column sorter is released here.
        /// </summary>
        public void Dispose() {
            if (multiSortManager != null) multiSortManager.Dispose();
        }

        /// <summary>
        /// Called by DGVMultiColumnSort with the requested column order. The first index in
        /// columns.Indexes decides the tracked sort column and its direction. The whole array is
        /// then sorted by ColumnsComparer, which reads cell values through getValueForCell.
        /// </summary>
        private void sortByColumns(ColumnsComparisonOrder columns) {
            // An open editor is closed first, so that it does not stay over a row that shows a
            // different object once the array is reordered.
            if (dataGridView.IsCurrentCellInEditMode) dataGridView.EndEdit();

            int selectedColumnIndex = columns.Indexes.First();
            var selectedColumn = dataGridView.Columns[selectedColumnIndex];

            // Direction rule, traced: from the unsorted state (-1), a sort on column 5 is
            // ascending. Sorting on 5 again gives descending, and once more gives ascending.
            // Switching to column 7 starts ascending on 7.
            if (columnSortIndex == -1) {
                columnSortOrder = SortOrder.Ascending;
                columnSortIndex = selectedColumnIndex;
            } else {
                if (columnSortIndex == selectedColumnIndex) {
                    // Inverzní sortování
                    columnSortOrder = columnSortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
                } else {
                    // Výchozí sortování
                    columnSortIndex = selectedColumnIndex;
                    columnSortOrder = SortOrder.Ascending;
                }
            }

            int sortOrderSign = columnSortOrder == SortOrder.Ascending ? 1 : -1;
            // Without loaded data, only the tracked column and direction change. Otherwise the
            // array itself is reordered, so row indexes and GetSelectedObjects follow the new
            // order.
            if (displayedData != null)
                Array.Sort(displayedData, new ColumnsComparer<AbwassertechnischeAnlagen>(columnSortOrder, getValueForCell, columns));

            // No rows are rebuilt. Repainting makes the grid ask for every visible cell value
            // again, now from the reordered array.
            dataGridView.Invalidate();
        }
        #endregion

        #region DataGridView callback
        private void DataGridView_CellValuePushed(object sender, DataGridViewCellValueEventArgs e) {
        }

        /// <summary>
        /// A null value leaves e.Value unset, so the cell shows as empty. Check box columns get the
        /// check state itself; other values are shown as their ToString text. For example, a
        /// geometry point count of 3 is shown as "3".
        /// </summary>
        void DataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e) {
            // Row and column go to the row/column overload, which returns null for header
            // positions (-1).
            var value = getValueForCell(e.RowIndex, e.ColumnIndex);
            if (value == null) return;

            string text = value as string;
            if (text == null) text = value.ToString();

            e.Value = dataGridView.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn ? value : text;
        }

        /// <summary>
        /// Raises RepopulateDataRequest. The empty default delegate means the call works even with
        /// no subscribers.
        /// </summary>
        void OnRepopulateDataRequest() {
            RepopulateDataRequest();
        }

        #endregion

        #region Use of object name
        /// <summary>
        /// Name of the first, frozen column. SelectObject and SelectObjects match object names
        /// against the cells of this column.
        /// </summary>
        public string ObjectNameColumn { get { return IsybauColumns.StamAbwasserObjektbezeichnung.Name; } }

        /// <summary>
        /// The current cell is cleared first, so a null, empty or unknown name leaves no current
        /// cell after this call. Matching is exact and case-sensitive. If two rows carry the same
        /// name, the first row in grid order wins.
        /// </summary>
        public void SelectObject(string name) {
            dataGridView.CurrentCell = null;

            if (string.IsNullOrEmpty(name)) return;

            foreach (DataGridViewRow row in dataGridView.Rows)
                if (row.Cells[ObjectNameColumn].Value as string == name) {
                    // Setting CurrentCell also scrolls the grid so that the cell is visible.
                    dataGridView.CurrentCell = dataGridView[ObjectNameColumn, row.Index];
                    break;
                }
        }

        /// <summary>
        /// Selects the name cell of each row whose name is in names, deselects the name cells of
        /// the other rows it visits, and scrolls the first match to the top. names is enumerated
        /// twice, once for the set and once for Count, so it must yield the same items each time.
        /// </summary>
        public void SelectObjects(IEnumerable<string> names) {
            HashSet<string> set = new HashSet<string>(names);
            int total = names.Count();
            int cnt = 0;
            int firstIndex = -1;
            foreach (DataGridViewRow row in dataGridView.Rows) {
                var cell = row.Cells[ObjectNameColumn];
                var content = cell.Value as string;
                if (set.Contains(content)) {
                    cell.Selected = true;
                    if (firstIndex < 0) firstIndex = row.Index;
                    cnt++;
                }
                else cell.Selected = false;

                // Stops once as many matches are found as names were given. Example: names A and B
                // against rows X, A, B, Y: X is deselected, A and B are selected, and the loop
                // stops before Y. If a name is repeated in names while row names are unique, the
                // count is never reached and every row is visited. With no names, the loop stops
                // after the first row.
                if (cnt == total) {
                    break;
                }
            }

            // No match leaves the scroll position unchanged. Otherwise the first matching row
            // becomes the top visible row.
            if (firstIndex >= 0)
                dataGridView.FirstDisplayedScrollingRowIndex = firstIndex;
        }
        #endregion

        #region Column management
        /// <summary>
        /// Shows the columns named by the saved profile, in its order, and hides the rest behind
        /// them. Example: visible names Objektbezeichnung, Status and Owners get display positions
        /// 0, 1 and 2. Each hidden column then takes the next position from 3 upward, in grid Index
        /// order. It ends by asking for a full data reload.
        /// </summary>
        void initializeColumns() {
            List<string> currentOrder = columnsManager.VisibleColumnNames().ToList();
            HashSet<string> visibleColumns = new HashSet<string>(currentOrder);
            // Layout is suspended while visibility and display positions change one by one. It is
            // resumed without an immediate layout pass, and Invalidate then repaints once.
            dataGridView.SuspendLayout();

            int currentInvisibleColumnIndex = visibleColumns.Count;

            foreach (DataGridViewColumn column in dataGridView.Columns) {
                string key = column.Name;

                int order = currentOrder.IndexOf(key);
                if (order > -1) {
                    column.Visible = true;
                    column.DisplayIndex = order;
                }
                else {
                    column.Visible = false;
                    column.DisplayIndex = currentInvisibleColumnIndex++;
                }
            }
            dataGridView.ResumeLayout(false);
            dataGridView.Invalidate();

            // Asks the owner for a full reload after every layout change, including the one made
            // by the constructor.
            OnRepopulateDataRequest();
        }

        /// <summary>
        /// Opens the column chooser on the profile's groups. The profile is saved and reapplied
        /// only when the dialog returns OK; otherwise this method changes nothing on the grid.
        /// </summary>
        public void StartColumnReorderingForm() {
            DataGridViewColumnReorderingController controller = new DataGridViewColumnReorderingController();
            if (controller.OpenForm(columnsManager.ColumnGroups, "[Global] Columns for objects") == DialogResult.OK) {
                columnsManager.Save();
                initializeColumns();

                DataGridViewColumn started = dataGridView.Columns[0];
                DataGridViewColumn last = null;
                do {
                    if (last == null) last = started;
                    last = dataGridView.Columns.GetNextColumn(last, DataGridViewElementStates.Visible, DataGridViewElementStates.None);
                }
                while (last != null);
            }
        }

        /// <summary>
        /// Toggle non-relevant columns
        /// </summary>
        void toggleColumns() {
            // Visible names come from the saved profile, so a column the user hid stays hidden
            // even when it belongs to the current object kind.
            HashSet<string> visibleColumns = new HashSet<string>(columnsManager.VisibleColumnNames());

            // The index ranges follow AllColumnNames: 9 to 23 are the Kante and profile columns,
            // and 24 to 49 run from the Knoten type through the Aufbau columns. For pipes, the
            // first range is shown where the profile allows it and the second is hidden; for
            // shafts it is the other way round. Any other main object leaves visibility unchanged.
            // Because the ranges are fixed numbers, moving names in AllColumnNames changes which
            // columns these loops touch.
            switch (DataFilter.Instance.CurrentMainObject) {
                case MainObjects.PIPE:
                    for (int i = 9; i <= 23; i++) {
                        var column = dataGridView.Columns[i];
                        if (visibleColumns.Contains(column.Name)) column.Visible = true;
                    }
                    for (int i = 24; i <= 49; i++) dataGridView.Columns[i].Visible = false;
                    break;

                case MainObjects.SHAFT:
                    for (int i = 24; i <= 49; i++) {
                        var column = dataGridView.Columns[i];
                        if (visibleColumns.Contains(column.Name)) column.Visible = true;
                    }
                    for (int i = 9; i <= 23; i++) dataGridView.Columns[i].Visible = false;
                    break;
            }
        }
        #endregion

        #region Loading input data
        /// <summary>
        /// Filters the objects based on current filter settings
        /// </summary>
        AbwassertechnischeAnlagen[] filterData(IEnumerable<AbwassertechnischeAnlagen> data) {
            // Keeps the input order and returns a new array; the source collection is not changed.
            // An object is kept only if its type, subtype, town and street all pass the filter.
            var result = new List<AbwassertechnischeAnlagen>();

            foreach (var obj in data) {
                int type = obj.Objektart;
                // An object whose selected element is neither a Kante nor a Knoten gets
                // AllSubtypesIncluded as its subtype. Pipes use KantenTyp and nodes use KnotenTyp.
                int subtype = DataFilter.AllSubtypesIncluded;
                if (obj.Auswahlelement is Kante) subtype = ((Kante)obj.Auswahlelement).KantenTyp;
                else if (obj.Auswahlelement is Knoten) subtype = ((Knoten)obj.Auswahlelement).KnotenTyp;
                // Without a Lage, town and street are passed as null, and IsTownIncluded and
                // IsStreetIncluded decide how null is treated.
                string town = obj.Lage?.Ortsteilname;
                string street = obj.Lage?.Strassenname;

                if (DataFilter.Instance.IsTypeIncluded(type)
                    && DataFilter.Instance.IsSubtypeIncluded(subtype)
                    && DataFilter.Instance.IsTownIncluded(town)
                    && DataFilter.Instance.IsStreetIncluded(street))
                    result.Add(obj);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Filters the objects based on selected owners
        /// </summary>
        AbwassertechnischeAnlagen[] filterOwners(AbwassertechnischeAnlagen[] source, StatusDataController.OwnerSelection owners) {
            // With DisplayAll, the same array instance is returned, not a copy.
            if (owners.DisplayAll)
                return source;

            var result = new List<AbwassertechnischeAnlagen>();
            // A null filter list means no owner is selected. In that case only objects without
            // ownership can pass, and only when DisplayNoOwners is set.
            List<string> selectedOwners = owners.filter == null ? new List<string>() : owners.filter.Select(x => x.Owner).ToList();
            HashSet<string> filteredOwners = new HashSet<string>(selectedOwners);
            foreach (var obj in source) {
                // identifikation must already be set here; LoadData assigns it before calling this
                // method.
                OwnershipType? objOwner = identifikation.Owners.GetOwnership(obj);
                if (!objOwner.HasValue) {
                    if (owners.DisplayNoOwners) result.Add(obj);
                    continue;
                }

                // An owned object passes only when its owner string is among the selected owners.
                // DisplayNoOwners does not affect owned objects.
                if (filteredOwners.Contains(objOwner.Value.Owner)) {
                    result.Add(obj);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Gathers the owners of every displayed object, not only of the selected rows, keyed by
        /// owner string. Objects without ownership, or whose owner string is null, share the
        /// empty-string key. Each key keeps the ownership of the first object met. Example: objects
        /// owned by X, X and nobody give two entries, X and the empty string. Before a successful
        /// load, it returns an empty dictionary.
        /// </summary>
        public Dictionary<string, OwnershipType?> GetOwnersForCurrentSelection() {
            if (displayedData == null || identifikation == null) return new Dictionary<string, OwnershipType?>();

            var result = new Dictionary<string, OwnershipType?>();

            foreach (var obj in displayedData) {
                var owner = identifikation.Owners.GetOwnership(obj);
                string id = null;
                if (owner.HasValue) id = owner.Value.Owner;
                if (id == null) id = "";
                if (!result.ContainsKey(id))
                    result.Add(id, owner);
            }

            return result;
        }

        /// <summary>
        /// Loads the objects of one Stammdatenkollektiv into the grid. The grid is emptied and both
        /// fields are cleared first, so if stammName matches no Kennung the grid stays empty and
        /// identifikation stays null. The sort column and direction are not reset, so after a
        /// reload, sorting the previously sorted column again flips its direction.
        /// </summary>
        public void LoadData(Isybau2015.Identifikation id, string stammName, StatusDataController.OwnerSelection owners) {
            // Rows go to zero before displayedData is cleared, so no remaining row asks for a
            // value from the nulled array.
            dataGridView.RowCount = 0;
            displayedData = null;
            identifikation = null;

            // Column visibility for the current main object kind is set before any rows are
            // created.
            toggleColumns();
            try {
                int selectedStamm = -1;
                // The first Stammdatenkollektiv whose Kennung equals stammName exactly is used.
                for (int i = 0; i < id.Datenkollektive.Stammdatenkollektiv.Count; i++)
                    if (id.Datenkollektive.Stammdatenkollektiv[i].Kennung == stammName) {
                        selectedStamm = i;
                        break;
                    }
                if (selectedStamm >= 0) {
                    // identifikation is set before filterOwners runs, because that method reads
                    // ownership through it.
                    identifikation = id;
                    Stammdatenkollektiv stamm = id.Datenkollektive.Stammdatenkollektiv[selectedStamm];
                    displayedData = filterData(stamm.AbwassertechnischeAnlagen);
                    displayedData = filterOwners(displayedData, owners);
                    // RowCount is set last, once displayedData holds the final filtered array, so
                    // every new row index falls within it.
                    dataGridView.RowCount = displayedData.Length;
                }
            }
            finally {
                // Refresh runs even when filtering throws, so the emptied grid is repainted before
                // the exception leaves this method.
                dataGridView.Refresh();
            }
        }
        #endregion

        /// <summary>
        /// Gets the value for the specified object and column
        /// </summary>
        /// <param name="column">Index of column</param>
        /// <param name="ab">Object for which we retrieve the value</param>
        /// <returns>Value of a cell at given column and row</returns>
        object getValueForCell(int column, AbwassertechnischeAnlagen ab) {
            // Here column is the grid column Index (the position in AllColumnNames), not the
            // display position. Columns 0 to 8 apply to every object, and 9 to 23 only when the
            // selected element is a Kante. Columns 24 and 65 apply to any Knoten, and 25 to 64
            // only to a Knoten whose element is a Schacht. Columns 66 to 72 need a Lage and 73 to
            // 83 a Geometrie. Any column that does not apply to the object returns null, leaving
            // the cell empty.
            Debug.Assert(ab != null);

            //owner is not part of StammdatenkollektivSpecification
            if (column == ownerColumn) {
                if (ab != null) {
                    var owner = ab.Parent.Parent.Parent.Owners.GetOwnership(ab);
                    if (owner.HasValue) {
                        return owner.Value.Owner;
                    }
                }
                return null;
            }

            switch (column) {
                case 0:
                    return ab.Objektbezeichnung;
                case 1:
                    return ab.ObjektartComboBoxValue;
                case 2:
                    return ab.AlteObjektbezeichnung;

                case 3:
                    return ab.LISA_GUID;

                case 4:
                    return ab.ReihenfolgeIDFormatted;

                case 5:
                    return ab.StatusComboBoxValue;

                case 6:
                    // An empty construction year returns null, so CellValueNeeded leaves the cell
                    // value unset instead of setting an empty string.
                    if (string.IsNullOrEmpty(ab.BaujahrFormatted)) return null;
                    return ab.BaujahrFormatted;

                case 7:
                    return ab.Entwaesserungsart;

                case 8:
                    return ab.Kommentar;

            }

            // A Kante object asked for a column outside 9 to 23 falls through both switches to the
            // Lage and Geometrie blocks below.
            if (ab.Auswahlelement is Kante) {
                Kante kante = ((Kante)(ab.Auswahlelement));
                switch (column) {
                    case 9:
                        return kante.KantenTypComboBoxValue;
                    case 10:
                        return kante.KnotenZulauf;
                    case 11:
                        return kante.KnotenZulaufTypComboBoxValue;
                    case 12:
                        return kante.KnotenAblauf;
                    case 13:
                        return kante.KnotenAblaufTypComboBoxValue;
                    case 14:
                        return kante.SohlhoeheZulaufFormatted;
                    case 15:
                        return kante.SohlhoeheAblaufFormatted;
                    case 16:
                        return kante.Strang;
                    case 17:
                        return kante.LaengeFormatted;
                    case 18:
                        return kante.Material;
                }

                Profil profile = kante.Profil;
                switch (column) {
                    case 19:
                        // Check box columns get a three-state value: Indeterminate when the
                        // formatted text is empty, otherwise Checked or Unchecked according to the
                        // flag. Example: an empty SonderprofilVorhandenFormatted gives
                        // Indeterminate, while non-empty text with the flag false gives Unchecked.
                        // Every check box column below follows the same pattern.
                        CheckState profileCheck = CheckState.Indeterminate;
                        if (!string.IsNullOrEmpty(profile.SonderprofilVorhandenFormatted))
                            profileCheck = profile.SonderprofilVorhanden ? CheckState.Checked : CheckState.Unchecked;
                        return profileCheck;
                    case 20:
                        return profile.ProfilartComboBoxValue;
                    case 21:
                        return profile.ProfilIDFormatted;
                    case 22:
                        return profile.ProfilbreiteFormatted;
                    case 23:
                        return profile.ProfilhoeheFormatted;
                }
            }
            if (ab.Auswahlelement is Knoten) {
                Knoten knoten = (Knoten)(ab.Auswahlelement);
                switch (column) {
                    case 24:
                        return knoten.KnotenTypComboBoxValue;
                }

                // Shaft columns are reached only when the node's element is a Schacht. Any other
                // node fills only columns 24 and 65, plus the location and geometry columns.
                if (knoten.Auswahlelement is Schacht) {
                    Schacht shaft = (Schacht)(knoten.Auswahlelement);

                    switch (column) {
                        case 25:
                            return shaft.SchachtFunktionComboBoxValue;
                        case 26:
                            return shaft.SchachttiefeFormatted;
                        case 27:
                            CheckState stepCheck = CheckState.Indeterminate;
                            if (!string.IsNullOrEmpty(shaft.EinstieghilfeFormatted))
                                stepCheck = shaft.Einstieghilfe ? CheckState.Checked : CheckState.Unchecked;
                            return stepCheck;
                        case 28:
                            return shaft.ArtEinstieghilfeComboBoxValue;
                        case 29:
                            return shaft.MaterialSteighilfenComboBoxValue;
                        case 30:
                            return shaft.Innenschutz;
                        case 31:
                            return shaft.AnzahlAnschluesseFormatted;
                        case 32:
                            stepCheck = CheckState.Indeterminate;
                            if (!string.IsNullOrEmpty(shaft.UebergabeschachtFormatted))
                                stepCheck = shaft.Uebergabeschacht ? CheckState.Checked : CheckState.Unchecked;
                            return stepCheck;
                        case 33:
                            return shaft.AnzahlDeckelFormatted;
                    }

                    // Each shaft part is optional. A missing Abdeckung, Aufbau, UntereSchachtzone
                    // or Unterteil leaves its columns empty, and the lookup carries on to the
                    // later blocks.
                    if (shaft.Abdeckung != null) {
                        Abdeckung cover = shaft.Abdeckung;
                        switch (column) {
                            case 34:
                                return cover.Deckelform;
                            case 35:
                                return cover.DeckeltypComboBoxValue;
                            case 36:
                                return cover.LaengeDeckelFormatted;
                            case 37:
                                return cover.BreiteDeckelFormatted;
                            case 38:
                                return cover.Abdeckungsklasse;
                            case 39:
                                return cover.MaterialAbdeckung;
                            case 40:
                                return cover.AnzahlAuflageringeFormatted;
                            case 41:
                                return cover.HoeheAuflageringeFormatted;
                            case 42:
                                CheckState coverCheck = CheckState.Indeterminate;
                                if (!string.IsNullOrEmpty(cover.SchmutzfaengerFormatted))
                                    coverCheck = cover.Schmutzfaenger ? CheckState.Checked : CheckState.Unchecked;
                                return coverCheck;
                        }
                    }

                    if (shaft.Aufbau != null) {
                        Aufbau structure = shaft.Aufbau;
                        switch (column) {
                            case 43:
                                return structure.Aufbauform;
                            case 44:
                                CheckState structureCheck = CheckState.Indeterminate;
                                if (!string.IsNullOrEmpty(structure.AbdeckplatteFormatted))
                                    structureCheck = structure.Abdeckplatte ? CheckState.Checked : CheckState.Unchecked;
                                return structureCheck;

                            case 45:
                                structureCheck = CheckState.Indeterminate;
                                if (!string.IsNullOrEmpty(structure.KonusFormatted))
                                    structureCheck = structure.Konus ? CheckState.Checked : CheckState.Unchecked;
                                return structureCheck;

                            case 46:
                                return structure.LaengeAufbauFormatted;
                            case 47:
                                return structure.BreiteAufbauFormatted;
                            case 48:
                                return structure.HoeheAufbauFormatted;
                            case 49:
                                return structure.MaterialAufbau;
                        }
                    }

                    if (shaft.UntereSchachtzone != null) {
                        UntereSchachtzone base_ = shaft.UntereSchachtzone;
                        switch (column) {
                            case 50:
                                return base_.UntereSchachtzoneForm;
                            case 51:
                                CheckState baseCheck = CheckState.Indeterminate;
                                if (!string.IsNullOrEmpty(base_.UebergangsplatteFormatted))
                                    baseCheck = base_.Uebergangsplatte ? CheckState.Checked : CheckState.Unchecked;
                                return baseCheck;
                            case 52:
                                baseCheck = CheckState.Indeterminate;
                                if (!string.IsNullOrEmpty(base_.KonusFormatted))
                                    baseCheck = base_.Konus ? CheckState.Checked : CheckState.Unchecked;
                                return baseCheck;
                            case 53:
                                return base_.LaengeUntenFormatted;
                            case 54:
                                return base_.BreiteUntenFormatted;
                            case 55:
                                return base_.HoeheUntenFormatted;
                            case 56:
                                return base_.MaterialUnten;
                            case 57:
                                baseCheck = CheckState.Indeterminate;
                                if (!string.IsNullOrEmpty(base_.PodestFormatted))
                                    baseCheck = base_.Podest ? CheckState.Checked : CheckState.Unchecked;
                                return baseCheck;
                        }
                    }

                    if (shaft.Unterteil != null) {
                        Unterteil underpart = shaft.Unterteil;
                        switch (column) {
                            case 58:
                                return underpart.Unterteilform;
                            case 59:
                                return underpart.LaengeUnterteilFormatted;
                            case 60:
                                return underpart.BreiteUnterteilFormatted;
                            case 61:
                                return underpart.HoeheUnterteilFormatted;
                            case 62:
                                return underpart.MaterialUnterteil;
                            case 63:
                                return underpart.GerinneformFormatted;
                            case 64:
                                return underpart.MaterialGerinne;
                        }
                    }
                }

                // Column 65 is checked after the Schacht block, so it also applies to nodes that
                // are not shafts.
                switch (column) {
                    case 65:
                        return knoten.Strang;
                }
            }

            if (ab.Lage != null) {
                Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Lage location = ab.Lage;
                switch (column) {
                    case 66:
                        return location.StrassenschluesselFormatted;
                    case 67:
                        return location.Strassenname;
                    case 68:
                        return location.OrtsteilschluesselFormatted;
                    case 69:
                        return location.Ortsteilname;
                    case 70:
                        return location.LageOberflaecheComboBoxValue;
                    case 71:
                        return location.KommentarLage;
                    case 72:
                        CheckState locCheck = CheckState.Indeterminate;
                        if (!string.IsNullOrEmpty(location.UeberschwemmungsgebietFormatted))
                            locCheck = location.Ueberschwemmungsgebiet ? CheckState.Checked : CheckState.Unchecked;
                        return locCheck;
                }
            }

            if (ab.Geometrie != null) {
                Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometrie geom = ab.Geometrie;
                switch (column) {
                    case 73:
                        return geom.VorlaeufigeBezeichnung;
                    case 74:
                        string colName = dataGridView.Columns[column].Name;
                        string expected = IsybauColumns.AbwaGeometrieGeoObjektart.Name;
                        // This guard runs on column 74 only, and only for objects that have a
                        // Geometrie. If the grid column at index 74 is not the GeoObjektart
                        // column, AllColumnNames and these case numbers have drifted apart, and
                        // the lookup throws instead of showing the wrong field.
                        if (colName != expected)
                            throw new Exception("Column indexes in main data are not aligned!");
                        return geom.GeoObjektart;
                    case 75:
                        return geom.GeoObjekttyp;
                    case 76:
                        return geom.Lagegenauigkeitsklasse;
                    case 77:
                        return geom.Hoehengenauigkeitsklasse;
                    case 78:
                        return geom.Datenherkunft;
                    case 79:
                        return geom.Kommentar;
                    case 80:
                        // Columns 80 to 82 show the counts of points, edges and polygons. A count
                        // of zero returns null, so the cell stays empty; two points show as 2.
                        if (geom.GeometrieDaten.Punkts.Count > 0) return geom.GeometrieDaten.Punkts.Count;
                        return null;
                    case 81:
                        if (geom.GeometrieDaten.Kantes.Count > 0) return geom.GeometrieDaten.Kantes.Count;
                        return null;
                    case 82:
                        if (geom.GeometrieDaten.Polygone.Count > 0) return geom.GeometrieDaten.Polygone.Count;
                        return null;
                    case 83:
                        return geom.CRSLage;
                }
            }

            // Reached for columns that the object's kind or its missing parts do not cover.
            return null;
        }



        /// <summary>
        /// A -1 on either axis means a header position and gives null. Otherwise row must be a
        /// valid index into displayedData, which LoadData ensures by keeping RowCount equal to its
        /// length.
        /// </summary>
        object getValueForCell(int row, int column) {
            if (row == -1 || column == -1) return null;

            string colName = dataGridView.Columns[column].Name;
            int c = column;

            AbwassertechnischeAnlagen ab = displayedData[row];
            return getValueForCell(column, ab);
        }

        /// <summary>
        /// Gets the currently selected elements
        /// </summary>
        /// <returns></returns>
        public IEnumerable<AbwassertechnischeAnlagen> GetSelectedObjects() {
            // A row counts as selected when any of its cells is selected, and it is returned once
            // no matter how many of its cells are. Rows map to displayedData by index, so after a
            // sort the objects returned are the ones currently shown in those rows. No particular
            // row order is promised, because the indexes come from a HashSet.
            HashSet<int> indexes = new HashSet<int>();
            List<AbwassertechnischeAnlagen> result = null;

            foreach (DataGridViewCell selected in dataGridView.SelectedCells)
                if (!indexes.Contains(selected.RowIndex)) {
                    indexes.Add(selected.RowIndex);
                }

            result = indexes.Select(x => displayedData[x]).ToList();
            return result;
        }
    }
}
