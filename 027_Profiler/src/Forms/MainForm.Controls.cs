using System.Collections.Generic;
using System.Windows.Forms;
using MyControl;
using Profiler.Controllers;
using Profiler.Construction;
using Profiler.Settings;

namespace Profiler.Forms
{
    /// <summary>
    /// Order of the construction tabs (points, lines, arcs, polylines).
    /// </summary>
    public enum DataGridViewPLAP
    {
        /// <summary>
        /// Each value is the index of its tab in tabControConstruction. GetSelectedGridView relies
        /// on that, so tabs and members must keep the same order.
        /// </summary>
        POINTS,
        LINES,
        ARCS,
        POLYLINES
    }

    /// <summary>
    /// The main window: its controls, its start and the views the controllers work on.
    /// </summary>
    public partial class MainForm
    {
        /// <summary> The open main window. </summary>
        internal static MainForm Instance { get; private set; }

        /// <summary>
        /// Level lines chosen for the drawing when the window closed through the import button;
        /// null when it was closed otherwise.
        /// </summary>
        public static List<int> LevellinesForCADExport { get; set; }

        private ControllerMainForm controller;
        /// <summary>
        /// Set by StartUpdate and cleared by EndUpdate. Calls do not nest: one EndUpdate clears it
        /// however many StartUpdate calls came before.
        /// </summary>
        private bool updating;
        private TreeNode lastSelectedNode;
        private string None = "";
        private ListBox listBoxMessages;

        /// <summary>
        /// InitializeComponent must run first, because everything below reads or moves the
        /// designer's controls.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            // Set before the controller is built and the project is loaded, so MainForm.Instance
            // already refers to this window while they run.
            Instance = this;
            // Cleared for each new window so a choice made in an earlier window is not read as
            // this one's.
            LevellinesForCADExport = null;

            // The message history opens over the message bar and closes when it loses focus.
            listBoxMessages = new ListBox();
            listBoxMessages.Visible = false;
            // Starts 120 pixels above the bar and is 140 high, so it covers the bar's top 20
            // pixels. With the bar at Top 500 it spans 380 to 520.
            listBoxMessages.Bounds = new System.Drawing.Rectangle(textBoxMessageBar.Left, textBoxMessageBar.Top - 120, textBoxMessageBar.Width, 140);
            // Same anchor as the bar, so both move together when the window resizes.
            listBoxMessages.Anchor = textBoxMessageBar.Anchor;
            listBoxMessages.Leave += (s, e) => listBoxMessages.Visible = false;
            // Added to the bar's parent so its bounds use the same coordinates as the bar's.
            textBoxMessageBar.Parent.Controls.Add(listBoxMessages);

            // The transparent top and middle layers show what lies under them only through their
            // parent, so they are stacked into the bottom layer.
            pictureBoxMiddleLayer.Parent = pictureBoxBottomLayer;
            // Location is relative to the parent, so the designer position is shifted by the
            // bottom layer's. A middle layer at (300, 50) over a bottom layer at (280, 40) ends at
            // (20, 10).
            pictureBoxMiddleLayer.Location = new System.Drawing.Point(pictureBoxMiddleLayer.Left - pictureBoxBottomLayer.Left, pictureBoxMiddleLayer.Top - pictureBoxBottomLayer.Top);
            pictureBoxTopLayer.Parent = pictureBoxMiddleLayer;
            pictureBoxTopLayer.Location = new System.Drawing.Point(0, 0);
            // Sized here once, to the middle layer as it is at this point.
            pictureBoxTopLayer.Size = pictureBoxMiddleLayer.Size;
            // The wheel is wired on the top layer, the one lying over the other two.
            pictureBoxTopLayer.MouseWheel += pictureBoxTopLayer_MouseWheel;

            SetText();
            // The updating flag stays set while the controller is built and the default level
            // lines are tried. It is cleared before any project load.
            StartUpdate();
            controller = new ControllerMainForm(this);
            controller.TrySetDefaultLevellines();
            EndUpdate();

            // Axes and stations are filled from the replayed journal, so they come after the load
            // and only when a project was loaded.
            if (Program.LoadExistingProject)
            {
                // The journal of the earlier run was copied to ProjectName; it is replayed here.
                Project.Instance.LoadProject(Program.ProjectName);
                controller.PopulateAxes();
                controller.PopulateStations();
            }
            // Runs after any load, so the master station is chosen among the stations just filled.
            // The controller and the window each select it.
            controller.SelectMasterStation();
            SelectMasterStation();
        }

        internal void StartUpdate()
        {
            updating = true;
        }

        internal void EndUpdate()
        {
            updating = false;
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The controller closes down while Instance still refers to this window.
            controller.FormClosing();
            // Code reading Instance after the window closed gets null.
            Instance = null;
        }

        /// <summary> The grid of the construction tab that is shown. </summary>
        internal DataGridView GetSelectedGridView()
        {
            // Null when the shown tab has no index among DataGridViewPLAP, so callers must allow
            // for null.
            switch (tabControConstruction.SelectedIndex)
            {
                case (int)DataGridViewPLAP.POINTS:
                    return dataGridViewPoints;
                case (int)DataGridViewPLAP.LINES:
                    return dataGridViewLines;
                case (int)DataGridViewPLAP.ARCS:
                    return dataGridViewArcs;
                case (int)DataGridViewPLAP.POLYLINES:
                    return dataGridViewPolylines;
                default:
                    return null;
            }
        }

        /// <summary>
        /// These are the views handed to the controllers. Several names differ from the fields they
        /// return: DataGridViewRanges returns dataGridViewStationRanges, CheckedListBoxLevellines
        /// returns checkedListBoxCurrentLevels, and SplitContainerMain returns splitContainer1.
        /// </summary>
        internal DataGridView DataGridViewPoints { get { return dataGridViewPoints; } }
        internal DataGridView DataGridViewLines { get { return dataGridViewLines; } }
        internal DataGridView DataGridViewArcs { get { return dataGridViewArcs; } }
        internal DataGridView DataGridViewPolylines { get { return dataGridViewPolylines; } }
        internal DataGridView DataGridViewConditions { get { return dataGridViewConditions; } }
        internal DataGridView DataGridViewIntersection { get { return dataGridViewIntersectionPoints; } }
        internal DataGridView DataGridViewLevellines { get { return dataGridViewLevellines; } }
        internal DataGridView DataGridViewRanges { get { return dataGridViewStationRanges; } }
        internal PictureBox PictureBoxTopLayer { get { return pictureBoxTopLayer; } }
        internal PictureBox PictureBoxMiddleLayer { get { return pictureBoxMiddleLayer; } }
        internal PictureBox PictureBoxBottomLayer { get { return pictureBoxBottomLayer; } }
        internal PictureBox PictureBoxZoom { get { return pictureBoxZoom; } }
        /// <summary>
        /// These three accessors and the three check boxes below keep their short names as they
        /// stand. Search by field name when renaming.
        /// </summary>
        internal ComboBox ComboBoxCOTR { get { return comboBoxCrownOfTheRoadSelect; } }
        internal ComboBox ComboBoxGL { get { return comboBoxGroundlevelSelect; } }
        internal ComboBox ComboBoxHL { get { return comboBoxHumusLineSelect; } }
        internal CheckBox CheckBoxDrawCOTR { get { return checkBoxDrawCrownOfTheRoad; } }
        internal CheckBox CheckBoxDrawGL { get { return checkBoxDrawGroundLevel; } }
        internal CheckBox CheckBoxDrawHL { get { return checkBoxDrawHumusLine; } }
        internal CheckedListBox CheckedListBoxAxes { get { return checkedListBoxAxes; } }
        internal CheckedListBox CheckedListBoxLevellines { get { return checkedListBoxCurrentLevels; } }
        internal CheckedListBox CheckedListBoxLevellinesExport { get { return checkedListBoxLevellinesExport; } }
        internal TreeView TreeViewStations { get { return treeViewStations; } }
        internal TreeViewMultiselect TreeViewStationsMultiselect { get { return treeViewStationsMultiselect; } }
        internal SplitContainer SplitContainerMain { get { return splitContainer1; } }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column6;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column7;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column8;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column9;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnConsArcDraw;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnConsArcLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsArcLenght;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsArcName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsArcNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsArcNumberOfPoints;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsArcParameter;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsArcParameterType;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsArcPrefix;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsArcSide;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsArcStartPoint;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsConditionsName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsConditionsNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsConditionsOperation;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsConditionsParameter;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsConditionsPoint1;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsConditionsPoint2;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsConditionsSide;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsIntersectionFirstLine;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsIntersectionNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsIntersectionPointName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsIntersectionSecondLine;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsIntersectionSide;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsLineAngle;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnConsLineDraw;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsLineFrom;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnConsLineLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsLineLenght;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsLineName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsLineNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsLineSide;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsLineTo;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsPointCondition;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnConsPointDraw;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsPointFromPoint;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnConsPointLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsPointLenght;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsPointName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsPointNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsPointParameter;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsPointPrefix;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsPointSide;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsPointValue;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnConsPolylineDraw;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnConsPolylineLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsPolylineName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsPolylineNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsPolylineObjects;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnConsPolylineTerrainLevel;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnLevellineLevel;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnLevellineName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnLevellineNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnLevellinePoint1;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnLevellinePoint2;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnLevellinePoint3;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnLevellinePoint4;
        private System.Windows.Forms.DataGridViewTextBoxColumn To;
        private System.Windows.Forms.Button buttonAddArc;
        private System.Windows.Forms.Button buttonAddCondition;
        private System.Windows.Forms.Button buttonAddIntersectionPoint;
        private System.Windows.Forms.Button buttonAddLine;
        private System.Windows.Forms.Button buttonAddMiddlePoint;
        private System.Windows.Forms.Button buttonAddPoint;
        private System.Windows.Forms.Button buttonAddPolyline;
        private System.Windows.Forms.Button buttonApplyAllIntersectionPoint;
        private System.Windows.Forms.Button buttonApplyAllPolylines;
        private System.Windows.Forms.Button buttonApplyIntersectionPointCurrent;
        private System.Windows.Forms.Button buttonApplyPolyline;
        private System.Windows.Forms.Button buttonClearConditions;
        private System.Windows.Forms.Button buttonClearIntersection;
        private System.Windows.Forms.Button buttonCreateHumus;
        private System.Windows.Forms.Button buttonCutAndFill1;
        private System.Windows.Forms.Button buttonDeleteAllArcs;
        private System.Windows.Forms.Button buttonDeleteAllLines;
        private System.Windows.Forms.Button buttonDeleteAllPoints;
        private System.Windows.Forms.Button buttonDeleteAllPolylines;
        private System.Windows.Forms.Button buttonDeleteArc;
        private System.Windows.Forms.Button buttonDeleteCondition;
        private System.Windows.Forms.Button buttonDeleteIntersectionPoint;
        private System.Windows.Forms.Button buttonDeleteLine;
        private System.Windows.Forms.Button buttonDeletePoint;
        private System.Windows.Forms.Button buttonDeletePolyline;
        private System.Windows.Forms.Button buttonDeleteSelectedConstruction;
        private System.Windows.Forms.Button buttonDuplicateArc;
        private System.Windows.Forms.Button buttonDuplicateCondition;
        private System.Windows.Forms.Button buttonDuplicateIntersection;
        private System.Windows.Forms.Button buttonDuplicateLine;
        private System.Windows.Forms.Button buttonDuplicatePoint;
        private System.Windows.Forms.Button buttonEditArc;
        private System.Windows.Forms.Button buttonEditCondition;
        private System.Windows.Forms.Button buttonEditIntersectionPoint;
        private System.Windows.Forms.Button buttonEditPoint;
        private System.Windows.Forms.Button buttonEditPolyline;
        private System.Windows.Forms.Button buttonExport066File;
        private System.Windows.Forms.Button buttonImportBCad;
        private System.Windows.Forms.Button buttonImportToAcad;
        private System.Windows.Forms.Button buttonLoad66File;
        private System.Windows.Forms.Button buttonLoadConstruction;
        private System.Windows.Forms.Button buttonLoadProjectTest;
        private System.Windows.Forms.Button buttonLoadedCnsFiles;
        private System.Windows.Forms.Button buttonNewSelection;
        private System.Windows.Forms.Button buttonPDFExport;
        private System.Windows.Forms.Button buttonSaveConstruction;
        private System.Windows.Forms.Button buttonSelectAlternativeIntersectionPointStations;
        private System.Windows.Forms.Button buttonSelectIntersectionPointNoStations;
        private System.Windows.Forms.Button buttonSelectStationsF;
        private System.Windows.Forms.Button buttonSelectStationsT;
        private System.Windows.Forms.Button buttonSelectStationsWithConditions;
        private System.Windows.Forms.CheckBox checkBoxDrawAllLabels;
        private System.Windows.Forms.CheckBox checkBoxDrawArcLabels;
        private System.Windows.Forms.CheckBox checkBoxDrawArcs;
        private System.Windows.Forms.CheckBox checkBoxDrawCrownOfTheRoad;
        private System.Windows.Forms.CheckBox checkBoxDrawGroundLevel;
        private System.Windows.Forms.CheckBox checkBoxDrawHumusLine;
        private System.Windows.Forms.CheckBox checkBoxDrawLineLabels;
        private System.Windows.Forms.CheckBox checkBoxDrawLines;
        private System.Windows.Forms.CheckBox checkBoxDrawPointLabels;
        private System.Windows.Forms.CheckBox checkBoxDrawPoints;
        private System.Windows.Forms.CheckBox checkBoxDrawPolylineLabels;
        private System.Windows.Forms.CheckBox checkBoxDrawPolylines;
        private System.Windows.Forms.CheckedListBox checkedListBoxAxes;
        private System.Windows.Forms.CheckedListBox checkedListBoxCurrentLevels;
        private System.Windows.Forms.CheckedListBox checkedListBoxLevellinesExport;
        private System.Windows.Forms.ComboBox comboBoxCrownOfTheRoadSelect;
        private System.Windows.Forms.ComboBox comboBoxGroundlevelSelect;
        private System.Windows.Forms.ComboBox comboBoxHumusLineSelect;
        private System.Windows.Forms.ToolStripMenuItem contactToolStripMenuItem;
        private System.Windows.Forms.DataGridView dataGridViewArcs;
        private System.Windows.Forms.DataGridView dataGridViewConditions;
        private System.Windows.Forms.DataGridView dataGridViewIntersectionPoints;
        private System.Windows.Forms.DataGridView dataGridViewLevellines;
        private System.Windows.Forms.DataGridView dataGridViewLines;
        private System.Windows.Forms.DataGridView dataGridViewPoints;
        private System.Windows.Forms.DataGridView dataGridViewPolylines;
        private System.Windows.Forms.DataGridView dataGridViewStationRanges;
        private System.Windows.Forms.ToolStripMenuItem firstToolStripMenuItem;
        private System.Windows.Forms.GroupBox groupBoxExport066File;
        private System.Windows.Forms.GroupBox groupBoxGroundLevel;
        private System.Windows.Forms.GroupBox groupBoxHumusLine;
        private System.Windows.Forms.GroupBox groupBoxIntersectionPointSelection;
        private System.Windows.Forms.GroupBox groupBoxSelection;
        private System.Windows.Forms.GroupBox groupBoxcrownOfTheRoad;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label labelDrawLabels;
        private System.Windows.Forms.Label labelDrawLevelline;
        private System.Windows.Forms.Label labelDrawObjects;
        private System.Windows.Forms.Label labelExport;
        private System.Windows.Forms.Label labelHumusOffset;
        private System.Windows.Forms.Label labelPCResources;
        private System.Windows.Forms.Label labelSelectionName;
        private System.Windows.Forms.Label labelShowSide;
        private System.Windows.Forms.Label labelZoom;
        private System.Windows.Forms.Label labelZoomMinus;
        private System.Windows.Forms.Label labelZoomPlus;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.PictureBox pictureBoxBottomLayer;
        private System.Windows.Forms.PictureBox pictureBoxMiddleLayer;
        private System.Windows.Forms.PictureBox pictureBoxTopLayer;
        private System.Windows.Forms.PictureBox pictureBoxZoom;
        private System.Windows.Forms.ToolStripMenuItem programInfoToolStripMenuItem;
        private System.Windows.Forms.RadioButton radioButtonDisplayBothSides;
        private System.Windows.Forms.RadioButton radioButtonDisplayLeftSide;
        private System.Windows.Forms.RadioButton radioButtonDisplayRightSide;
        private System.Windows.Forms.RadioButton radioButtonExport66ByLevels;
        private System.Windows.Forms.RadioButton radioButtonExport66ByStations;
        private System.Windows.Forms.RadioButton radioButtonMasterSelection;
        private System.Windows.Forms.RadioButton radioButtonRanges;
        private System.Windows.Forms.RadioButton radioButtonSingleSelection;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.SplitContainer splitContainer1;
        /// <summary>
        /// Two fields differ by one letter. tabControConstruction is the one GetSelectedGridView
        /// reads, and tabControlConstruction is a separate tab control.
        /// </summary>
        private System.Windows.Forms.TabControl tabControConstruction;
        private System.Windows.Forms.TabControl tabControlConstruction;
        private System.Windows.Forms.TabPage tabPageArcs;
        private System.Windows.Forms.TabPage tabPageConditions;
        private System.Windows.Forms.TabPage tabPageConstruction;
        private System.Windows.Forms.TabPage tabPageIntersection;
        private System.Windows.Forms.TabPage tabPageLevellines;
        private System.Windows.Forms.TabPage tabPageLines;
        private System.Windows.Forms.TabPage tabPagePoints;
        private System.Windows.Forms.TabPage tabPagePolylines;
        private System.Windows.Forms.TextBox textBoxMessageBar;
        private System.Windows.Forms.TextBox textBoxOffset;
        private System.Windows.Forms.TextBox textBoxSelectionName;
        private System.Windows.Forms.TrackBar trackBarZoom;
        private System.Windows.Forms.TreeView treeViewStations;
        /// <summary>
        /// The multiselect station tree is a separate control from treeViewStations, and each has
        /// its own accessor.
        /// </summary>
        private TreeViewMultiselect treeViewStationsMultiselect;
        private System.Windows.Forms.ToolStripMenuItem versionToolStripMenuItem;
    }
}
