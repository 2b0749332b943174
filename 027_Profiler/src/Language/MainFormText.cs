/*
 * Holds the English captions of the main window as public static string fields. They are grouped
 * by region for the levelline and construction tabs, the menus, and the display-side and label
 * controls. Because they are static and not readonly, each caption can be read without an instance
 * and can be reassigned at run time, which changes it for every later reader. Three instance
 * properties at the end link an instance to its info messages, error messages and language.
 */
using System;
using Profiler.Language;

namespace Profiler.Language
{
    public class MainFormText
    {
        #region ETC
        /// <summary>
        /// Program name text; like every caption here, its initial value is plain English set in
        /// source.
        /// </summary>
        public static string ProgramName = "Profiler";
        #endregion

        #region Selections
        /// <summary>
        /// Selection control captions; RBSelectionStation has the same text as GBSelection further
        /// down, but they are separate fields, so changing one leaves the other as it is.
        /// </summary>
        public static string RBSelectionStation = "Selection";
        public static string RBSingleStation = "Single - Station";
        public static string RBMasterStation = "Master - Station";
        public static string LSelectionName = "Name";
        public static string BNewSelection = "New";
        public static string DGVFromStation = "From";
        public static string DGVToStation = "To";
        #endregion

        #region Levelline
        /// <summary>
        /// Levelline tab title; the captions in the regions nested under it belong to that tab.
        /// </summary>
        public static string TabLevellines = "Levellines";

        #region dgv
        /// <summary>
        /// Levelline grid headers; the four point headers are separate fields, one per column.
        /// </summary>
        public static string DGVLevellineName = "Name";
        public static string DGVLevellineLevel = "Level";
        public static string DGVLevellineNumber = "No";
        public static string DGVLevellinePoint1 = "Point 1";
        public static string DGVLevellinePoint2 = "Point 2";
        public static string DGVLevellinePoint3 = "Point 3";
        public static string DGVLevellinePoint4 = "Point 4";
        public static string GBGroundlevel = "Groundlevel";
        public static string GBCrownOfTheRoad = "Crown of the road";
        public static string GBHumusLine = "Humusline";
        public static string CBDraw = "Draw";
        #endregion

        #region buttons
        /// <summary>
        /// Import and export texts; BLoad66File shows "Import" and BExport66File shows "Export", so
        /// the captions differ from the field names.
        /// </summary>
        public static string BLoad66File = "Import";
        public static string BExport66File = "Export";
        public static string RBExportLevels66 = "By Levels";
        public static string RBExportStations66 = "By Stations";
        public static string GB66Export = "066";
        public static string LExport = "Export Levelline";
        public static string LDrawLevelline = "Draw Levelline";
        /// <summary>
        /// CBNothingSelected supplies the "None" entry text, and LOffset already includes its
        /// colon.
        /// </summary>
        public static string CBNothingSelected = "None";
        public static string LOffset = "Offset:";
        public static string BCreateHumus = "Humus";
        #endregion

        #endregion

        #region Construction tab

        /// <summary>
        /// Construction tab title; the regions up to the end of this block hold the captions for
        /// its sub-tabs, grids and buttons.
        /// </summary>
        public static string TabConstruction = "Construction";

        #region Tabs
        public static string TabPoints = "Points";
        #endregion

        #region dgvLabels
        /// <summary>
        /// Grid headers shared by construction objects; DGVNumber and DGVLevellineNumber both read
        /// "No" but are separate fields.
        /// </summary>
        public static string DGVNumber = "No";
        public static string DGVPrefix = "Prefix";
        public static string DGVName = "Name";
        public static string DGVAxisName = "Axis";
        public static string DGVFromPoint = "From";
        public static string DGVSide = "Side";
        public static string DGVLenghtTF = "Lenght F/T";
        public static string DGVParameter = "Parameter";
        public static string DGVValueTF = "Value F/T";
        public static string DGVParameterType = "Parameter type";
        public static string DGVCondition = "Condition";
        public static string DGVDraw = "Draw";
        public static string DGVLabel = "Label";
        #endregion

        #region buttons
        /// <summary>
        /// Add, edit and delete captions for the construction tab, including the center-point and
        /// delete-all variants.
        /// </summary>
        public static string BAdd = "Add";
        public static string BEdit = "Edit";
        public static string BDelete = "Delete";
        public static string BAddMiddlePoint = "Add center point";
        public static string BDeleteAll = "Delete all";
        #endregion

        #region tab lines
        public static string TabLines = "Lines";
        #endregion

        #region dgv lines
        /// <summary>
        /// Line grid headers; DGVToPoint reads "To" like DGVToStation, but they are separate
        /// fields.
        /// </summary>
        public static string DGVToPoint = "To";
        public static string DGVLenght = "Lenght";
        public static string DGVAngle = "Angle";
        #endregion

        #region tab arcs
        public static string TabArcs = "Arcs";
        #endregion

        #region dgv arcs
        /// <summary>
        /// Arc grid header for the number of points.
        /// </summary>
        public static string DGVNumberOfPoints = "Points Nr";
        #endregion

        #region btn arcs
        public static string BDuplicateArc = "Duplicate";
        #endregion

        #region tab polylines
        public static string TabPolylines = "Polylines";
        #endregion

        #region dgv polylines
        /// <summary>
        /// Polyline grid headers; DGVTerrainLevel reads "Level", as DGVLevellineLevel does.
        /// </summary>
        public static string DGVTerrainLevel = "Level";
        public static string DGVPolylineObjects = "Objects in polyline";
        #endregion

        #region btn polylines
        /// <summary>
        /// BApplyPolyline and BIntersectionPointApply share the text "Apply selected", and the two
        /// apply-all fields share "Apply all".
        /// </summary>
        public static string BApplyPolyline = "Apply selected";
        public static string BApplyAllPolylines = "Apply all";
        #endregion

        #region tab Conditions
        public static string TabConditions = "Conditions";
        #endregion

        #region dgv conditions
        public static string DGVOperation = "Operation";
        #endregion

        #region btn conditions
        /// <summary>
        /// Texts for buttons that pick stations by a condition, or by whether it is TRUE or FALSE.
        /// </summary>
        public static string BStationsWithCondition = "Select stations with condition";
        public static string BstationsConditionTrue = "Stations TRUE";
        public static string BStationsConditionFalse = "Stations FALSE";
        #endregion

        #region tab Intersection
        public static string TabIntersection = "Intersection";
        #endregion

        #region dgv intersection
        /// <summary>
        /// Intersection grid headers for the first and second line.
        /// </summary>
        public static string DGVFirstLine = "First line";
        public static string DGVSecondLine = "Second line";
        #endregion

        #region gb intersection
        public static string GBSelection = "Selection";
        #endregion

        #region btn intersection
        /// <summary>
        /// Intersection tab button texts, including those for stations with no intersection point
        /// and stations with an alternative point.
        /// </summary>
        public static string BStationsWithNoIntersectionPoint = "No Intersection Point";
        public static string BStationsWithAlternativePoint = "Alternative Point";
        public static string BIntersectionPointApply = "Apply selected";
        public static string BIntersectionPointsAllApply = "Apply all";
        #endregion

        #region btn Construction
        /// <summary>
        /// Texts for saving and loading construction data and for the loaded cns files.
        /// </summary>
        public static string BSaveConstruction = "Save construction";
        public static string BLoadConstruction = "Load construction";
        public static string BLoadedCnsFiles = "Loaded cns files";
        #endregion

        #region btn CutAndFill
        public static string BCutAndFill = "Cut and fill";
        #endregion

        #endregion

        #region MenuItems
        //ImeMenija
        public static string MenuItem0 = "File";
        /// <summary>
        /// The top-level menu names continue with Settings and Help after File.
        /// </summary>
        public static string MenuItem1 = "Settings";
        public static string MenuItem2 = "Help";

        //PodMeniji
        public static string MenuItem20 = "About";
        /// <summary>
        /// Contact follows About in the two-digit group.
        /// </summary>
        public static string MenuItem21 = "Contact";

        #endregion

        #region GBDisplaySides

        /// <summary>
        /// Captions for choosing whether both sides, the left side or the right side are shown.
        /// </summary>
        public static string LShow = "Show";
        public static string RBBothSide = "Both sides";
        public static string RBLeftSide = "Left side";
        public static string RBRightSide = "Right side";

        #endregion

        #region GBLabels

        /// <summary>
        /// Label toggles: CBAll, then one check box text for each object kind.
        /// </summary>
        public static string LLabels = "Labels";
        public static string CBAll = "All";
        public static string CBPoints = "Points";
        public static string CBLines = "Lines";
        public static string CBArcs = "Arcs";
        public static string CBPolylines = "Polylines";
        public static string LDraw = "Draw";


        #endregion

        #region Properties

        /// <summary>
        /// Unlike the static captions, these three properties belong to an instance and are null
        /// until assigned; they are virtual, so a subclass may override them.
        /// </summary>
        public virtual MainFormInfoMessages MainFormInfoMessages { get; set; }
        public virtual MainFormErrorMessages MainFormErrorMessages { get; set; }
        public virtual Language Language { get; set; }

        #endregion
    }
}
