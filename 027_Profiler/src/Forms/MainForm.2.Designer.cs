using System.Windows.Forms;
using MyControl;

namespace Profiler.Forms
{
    partial class MainForm
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle18 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle20 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle21 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle23 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle24 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle26 = new System.Windows.Forms.DataGridViewCellStyle();
            menuStrip1 = new System.Windows.Forms.MenuStrip();
            firstToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            programInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            contactToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            versionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            treeViewStationsMultiselect = new TreeViewMultiselect();
            buttonLoadProjectTest = new System.Windows.Forms.Button();
            labelPCResources = new System.Windows.Forms.Label();
            radioButtonMasterSelection = new System.Windows.Forms.RadioButton();
            textBoxMessageBar = new System.Windows.Forms.TextBox();
            radioButtonSingleSelection = new System.Windows.Forms.RadioButton();
            radioButtonRanges = new System.Windows.Forms.RadioButton();
            groupBoxSelection = new System.Windows.Forms.GroupBox();
            buttonNewSelection = new System.Windows.Forms.Button();
            textBoxSelectionName = new System.Windows.Forms.TextBox();
            labelSelectionName = new System.Windows.Forms.Label();
            treeViewStations = new System.Windows.Forms.TreeView();
            dataGridViewStationRanges = new System.Windows.Forms.DataGridView();
            Column9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            To = new System.Windows.Forms.DataGridViewTextBoxColumn();
            checkedListBoxAxes = new System.Windows.Forms.CheckedListBox();
            tabControlConstruction = new System.Windows.Forms.TabControl();
            tabPageLevellines = new System.Windows.Forms.TabPage();
            buttonPDFExport = new System.Windows.Forms.Button();
            buttonImportBCad = new System.Windows.Forms.Button();
            buttonImportToAcad = new System.Windows.Forms.Button();
            labelExport = new System.Windows.Forms.Label();
            labelDrawLevelline = new System.Windows.Forms.Label();
            checkedListBoxLevellinesExport = new System.Windows.Forms.CheckedListBox();
            groupBoxExport066File = new System.Windows.Forms.GroupBox();
            buttonExport066File = new System.Windows.Forms.Button();
            radioButtonExport66ByStations = new System.Windows.Forms.RadioButton();
            radioButtonExport66ByLevels = new System.Windows.Forms.RadioButton();
            buttonLoad66File = new System.Windows.Forms.Button();
            groupBoxGroundLevel = new System.Windows.Forms.GroupBox();
            comboBoxGroundlevelSelect = new System.Windows.Forms.ComboBox();
            groupBoxcrownOfTheRoad = new System.Windows.Forms.GroupBox();
            comboBoxCrownOfTheRoadSelect = new System.Windows.Forms.ComboBox();
            checkBoxDrawCrownOfTheRoad = new System.Windows.Forms.CheckBox();
            groupBoxHumusLine = new System.Windows.Forms.GroupBox();
            labelHumusOffset = new System.Windows.Forms.Label();
            comboBoxHumusLineSelect = new System.Windows.Forms.ComboBox();
            buttonCreateHumus = new System.Windows.Forms.Button();
            textBoxOffset = new System.Windows.Forms.TextBox();
            dataGridViewLevellines = new System.Windows.Forms.DataGridView();
            ColumnLevellineName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnLevellineLevel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnLevellineNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnLevellinePoint1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnLevellinePoint2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnLevellinePoint3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnLevellinePoint4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            checkedListBoxCurrentLevels = new System.Windows.Forms.CheckedListBox();
            tabPageConstruction = new System.Windows.Forms.TabPage();
            checkBoxDrawHumusLine = new System.Windows.Forms.CheckBox();
            checkBoxDrawGroundLevel = new System.Windows.Forms.CheckBox();
            buttonLoadedCnsFiles = new System.Windows.Forms.Button();
            buttonCutAndFill1 = new System.Windows.Forms.Button();
            buttonDeleteSelectedConstruction = new System.Windows.Forms.Button();
            labelDrawLabels = new System.Windows.Forms.Label();
            checkBoxDrawLineLabels = new System.Windows.Forms.CheckBox();
            checkBoxDrawPolylineLabels = new System.Windows.Forms.CheckBox();
            checkBoxDrawArcLabels = new System.Windows.Forms.CheckBox();
            checkBoxDrawPointLabels = new System.Windows.Forms.CheckBox();
            labelDrawObjects = new System.Windows.Forms.Label();
            checkBoxDrawPolylines = new System.Windows.Forms.CheckBox();
            checkBoxDrawArcs = new System.Windows.Forms.CheckBox();
            checkBoxDrawLines = new System.Windows.Forms.CheckBox();
            checkBoxDrawPoints = new System.Windows.Forms.CheckBox();
            checkBoxDrawAllLabels = new System.Windows.Forms.CheckBox();
            labelShowSide = new System.Windows.Forms.Label();
            radioButtonDisplayRightSide = new System.Windows.Forms.RadioButton();
            radioButtonDisplayLeftSide = new System.Windows.Forms.RadioButton();
            radioButtonDisplayBothSides = new System.Windows.Forms.RadioButton();
            buttonSaveConstruction = new System.Windows.Forms.Button();
            buttonLoadConstruction = new System.Windows.Forms.Button();
            tabControConstruction = new System.Windows.Forms.TabControl();
            tabPagePoints = new System.Windows.Forms.TabPage();
            buttonDuplicatePoint = new System.Windows.Forms.Button();
            buttonAddMiddlePoint = new System.Windows.Forms.Button();
            buttonDeleteAllPoints = new System.Windows.Forms.Button();
            buttonEditPoint = new System.Windows.Forms.Button();
            buttonDeletePoint = new System.Windows.Forms.Button();
            buttonAddPoint = new System.Windows.Forms.Button();
            dataGridViewPoints = new System.Windows.Forms.DataGridView();
            ColumnConsPointNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsPointPrefix = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsPointName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsPointFromPoint = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsPointSide = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsPointLenght = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsPointParameter = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsPointValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsPointCondition = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsPointDraw = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            ColumnConsPointLabel = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            tabPageLines = new System.Windows.Forms.TabPage();
            buttonDuplicateLine = new System.Windows.Forms.Button();
            buttonDeleteAllLines = new System.Windows.Forms.Button();
            buttonDeleteLine = new System.Windows.Forms.Button();
            buttonAddLine = new System.Windows.Forms.Button();
            dataGridViewLines = new System.Windows.Forms.DataGridView();
            ColumnConsLineNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsLineName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsLineFrom = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsLineSide = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsLineTo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsLineLenght = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsLineAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsLineDraw = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            ColumnConsLineLabel = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            tabPageArcs = new System.Windows.Forms.TabPage();
            buttonDeleteAllArcs = new System.Windows.Forms.Button();
            buttonDuplicateArc = new System.Windows.Forms.Button();
            buttonEditArc = new System.Windows.Forms.Button();
            buttonDeleteArc = new System.Windows.Forms.Button();
            buttonAddArc = new System.Windows.Forms.Button();
            dataGridViewArcs = new System.Windows.Forms.DataGridView();
            ColumnConsArcNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsArcPrefix = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsArcName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsArcNumberOfPoints = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsArcSide = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsArcStartPoint = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsArcLenght = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsArcParameterType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsArcParameter = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsArcDraw = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            ColumnConsArcLabel = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            tabPagePolylines = new System.Windows.Forms.TabPage();
            buttonApplyAllPolylines = new System.Windows.Forms.Button();
            buttonEditPolyline = new System.Windows.Forms.Button();
            buttonApplyPolyline = new System.Windows.Forms.Button();
            buttonDeleteAllPolylines = new System.Windows.Forms.Button();
            buttonDeletePolyline = new System.Windows.Forms.Button();
            buttonAddPolyline = new System.Windows.Forms.Button();
            dataGridViewPolylines = new System.Windows.Forms.DataGridView();
            ColumnConsPolylineNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsPolylineTerrainLevel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsPolylineName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsPolylineObjects = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsPolylineDraw = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            ColumnConsPolylineLabel = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            tabPageConditions = new System.Windows.Forms.TabPage();
            buttonDuplicateCondition = new System.Windows.Forms.Button();
            buttonClearConditions = new System.Windows.Forms.Button();
            buttonSelectStationsWithConditions = new System.Windows.Forms.Button();
            buttonSelectStationsT = new System.Windows.Forms.Button();
            buttonSelectStationsF = new System.Windows.Forms.Button();
            buttonDeleteCondition = new System.Windows.Forms.Button();
            buttonEditCondition = new System.Windows.Forms.Button();
            buttonAddCondition = new System.Windows.Forms.Button();
            dataGridViewConditions = new System.Windows.Forms.DataGridView();
            ColumnConsConditionsNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsConditionsName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsConditionsParameter = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsConditionsPoint1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsConditionsOperation = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsConditionsPoint2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsConditionsSide = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            tabPageIntersection = new System.Windows.Forms.TabPage();
            groupBoxIntersectionPointSelection = new System.Windows.Forms.GroupBox();
            buttonSelectIntersectionPointNoStations = new System.Windows.Forms.Button();
            buttonSelectAlternativeIntersectionPointStations = new System.Windows.Forms.Button();
            buttonDuplicateIntersection = new System.Windows.Forms.Button();
            buttonApplyAllIntersectionPoint = new System.Windows.Forms.Button();
            buttonClearIntersection = new System.Windows.Forms.Button();
            buttonApplyIntersectionPointCurrent = new System.Windows.Forms.Button();
            buttonDeleteIntersectionPoint = new System.Windows.Forms.Button();
            buttonEditIntersectionPoint = new System.Windows.Forms.Button();
            buttonAddIntersectionPoint = new System.Windows.Forms.Button();
            dataGridViewIntersectionPoints = new System.Windows.Forms.DataGridView();
            ColumnConsIntersectionNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsIntersectionPointName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsIntersectionFirstLine = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsIntersectionSecondLine = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnConsIntersectionSide = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            imageList1 = new System.Windows.Forms.ImageList(components);
            labelZoomMinus = new System.Windows.Forms.Label();
            labelZoomPlus = new System.Windows.Forms.Label();
            labelZoom = new System.Windows.Forms.Label();
            trackBarZoom = new System.Windows.Forms.TrackBar();
            pictureBoxTopLayer = new System.Windows.Forms.PictureBox();
            pictureBoxMiddleLayer = new System.Windows.Forms.PictureBox();
            pictureBoxZoom = new System.Windows.Forms.PictureBox();
            pictureBoxBottomLayer = new System.Windows.Forms.PictureBox();
            menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            groupBoxSelection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridViewStationRanges).BeginInit();
            tabControlConstruction.SuspendLayout();
            tabPageLevellines.SuspendLayout();
            groupBoxExport066File.SuspendLayout();
            groupBoxGroundLevel.SuspendLayout();
            groupBoxcrownOfTheRoad.SuspendLayout();
            groupBoxHumusLine.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridViewLevellines).BeginInit();
            tabPageConstruction.SuspendLayout();
            tabControConstruction.SuspendLayout();
            tabPagePoints.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridViewPoints).BeginInit();
            tabPageLines.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridViewLines).BeginInit();
            tabPageArcs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridViewArcs).BeginInit();
            tabPagePolylines.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridViewPolylines).BeginInit();
            tabPageConditions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridViewConditions).BeginInit();
            tabPageIntersection.SuspendLayout();
            groupBoxIntersectionPointSelection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridViewIntersectionPoints).BeginInit();
            ((System.ComponentModel.ISupportInitialize)trackBarZoom).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxTopLayer).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxMiddleLayer).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxZoom).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxBottomLayer).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            firstToolStripMenuItem,
            settingsToolStripMenuItem,
            helpToolStripMenuItem,
            versionToolStripMenuItem});
            menuStrip1.Location = new System.Drawing.Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new System.Drawing.Size(1284, 24);
            menuStrip1.TabIndex = 1;
            menuStrip1.Text = "menuStrip1";
            // 
            // firstToolStripMenuItem
            // 
            firstToolStripMenuItem.Name = "firstToolStripMenuItem";
            firstToolStripMenuItem.Size = new System.Drawing.Size(41, 20);
            firstToolStripMenuItem.Text = "First";
            // 
            // settingsToolStripMenuItem
            // 
            settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            settingsToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
            settingsToolStripMenuItem.Text = "Settings";
            // 
            // helpToolStripMenuItem
            // 
            helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            programInfoToolStripMenuItem,
            contactToolStripMenuItem});
            helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            helpToolStripMenuItem.Text = "Help";
            // 
            // programInfoToolStripMenuItem
            // 
            programInfoToolStripMenuItem.Name = "programInfoToolStripMenuItem";
            programInfoToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            programInfoToolStripMenuItem.Text = "About profiler";
            // 
            // contactToolStripMenuItem
            // 
            contactToolStripMenuItem.Name = "contactToolStripMenuItem";
            contactToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            contactToolStripMenuItem.Text = "Contact";
            // 
            // versionToolStripMenuItem
            // 
            versionToolStripMenuItem.Name = "versionToolStripMenuItem";
            versionToolStripMenuItem.Size = new System.Drawing.Size(57, 20);
            versionToolStripMenuItem.Text = "version";
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.Color.LightGray;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 24);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.splitContainer1.Panel1.Controls.Add(this.treeViewStationsMultiselect);
            this.splitContainer1.Panel1.Controls.Add(this.buttonLoadProjectTest);
            this.splitContainer1.Panel1.Controls.Add(this.labelPCResources);
            this.splitContainer1.Panel1.Controls.Add(this.radioButtonMasterSelection);
            this.splitContainer1.Panel1.Controls.Add(this.textBoxMessageBar);
            this.splitContainer1.Panel1.Controls.Add(this.radioButtonSingleSelection);
            this.splitContainer1.Panel1.Controls.Add(this.radioButtonRanges);
            this.splitContainer1.Panel1.Controls.Add(this.groupBoxSelection);
            this.splitContainer1.Panel1.Controls.Add(this.treeViewStations);
            this.splitContainer1.Panel1.Controls.Add(this.dataGridViewStationRanges);
            this.splitContainer1.Panel1.Controls.Add(this.checkedListBoxAxes);
            this.splitContainer1.Panel1.Controls.Add(this.tabControlConstruction);
            this.splitContainer1.Panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.splitContainer1_Panel1_Paint);
            this.splitContainer1.Panel1.MouseEnter += new System.EventHandler(this.controlViewMouseEnter_MouseEnter);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.splitContainer1.Panel2.Controls.Add(this.labelZoomMinus);
            this.splitContainer1.Panel2.Controls.Add(this.labelZoomPlus);
            this.splitContainer1.Panel2.Controls.Add(this.labelZoom);
            this.splitContainer1.Panel2.Controls.Add(this.trackBarZoom);
            this.splitContainer1.Panel2.Controls.Add(this.pictureBoxTopLayer);
            this.splitContainer1.Panel2.Controls.Add(this.pictureBoxMiddleLayer);
            this.splitContainer1.Panel2.Controls.Add(this.pictureBoxZoom);
            this.splitContainer1.Panel2.Controls.Add(this.pictureBoxBottomLayer);
            this.splitContainer1.Panel2.MouseEnter += new System.EventHandler(this.controlViewMouseEnter_MouseEnter);
            this.splitContainer1.Panel1MinSize = 370;
            this.splitContainer1.Panel2MinSize = 150;
            this.splitContainer1.Size = new System.Drawing.Size(1284, 645);
            this.splitContainer1.SplitterDistance = 468;
            this.splitContainer1.SplitterWidth = 10;
            this.splitContainer1.TabIndex = 13;
            this.splitContainer1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer1_SplitterMoved);
            // 
            // treeViewStationsMultiselect
            // 
            treeViewStationsMultiselect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left));
            treeViewStationsMultiselect.BackColor = System.Drawing.Color.WhiteSmoke;
            treeViewStationsMultiselect.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            treeViewStationsMultiselect.FixedSelection = false;
            treeViewStationsMultiselect.Location = new System.Drawing.Point(210, 49);
            treeViewStationsMultiselect.Name = "treeViewStationsMultiselect";
            treeViewStationsMultiselect.Size = new System.Drawing.Size(203, 383);
            treeViewStationsMultiselect.TabIndex = 25;
            treeViewStationsMultiselect.Visible = false;
            treeViewStationsMultiselect.MouseEnter += new System.EventHandler(this.controlViewMouseEnter_MouseEnter);
            // 
            // buttonLoadProjectTest
            // 
            this.buttonLoadProjectTest.Location = new System.Drawing.Point(614, 18);
            this.buttonLoadProjectTest.Name = "buttonLoadProjectTest";
            this.buttonLoadProjectTest.Size = new System.Drawing.Size(75, 23);
            this.buttonLoadProjectTest.TabIndex = 24;
            this.buttonLoadProjectTest.Text = "Load project test";
            this.buttonLoadProjectTest.UseVisualStyleBackColor = true;
            this.buttonLoadProjectTest.Visible = false;
            this.buttonLoadProjectTest.Click += new System.EventHandler(this.buttonLoadProjectTest_Click);
            // 
            // labelPCResources
            // 
            this.labelPCResources.Location = new System.Drawing.Point(799, 3);
            this.labelPCResources.Name = "labelPCResources";
            this.labelPCResources.Size = new System.Drawing.Size(273, 23);
            this.labelPCResources.TabIndex = 23;
            // 
            // radioButtonMasterSelection
            // 
            this.radioButtonMasterSelection.AutoSize = true;
            this.radioButtonMasterSelection.Checked = true;
            this.radioButtonMasterSelection.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonMasterSelection.Location = new System.Drawing.Point(232, 24);
            this.radioButtonMasterSelection.Name = "radioButtonMasterSelection";
            this.radioButtonMasterSelection.Size = new System.Drawing.Size(111, 19);
            this.radioButtonMasterSelection.TabIndex = 16;
            this.radioButtonMasterSelection.TabStop = true;
            this.radioButtonMasterSelection.Text = "Master - Station";
            this.radioButtonMasterSelection.UseVisualStyleBackColor = true;
            this.radioButtonMasterSelection.CheckedChanged += new System.EventHandler(this.radioButtonStationSelect_CheckedChanged);
            // 
            // textBoxMessageBar
            // 
            this.textBoxMessageBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxMessageBar.Location = new System.Drawing.Point(12, 441);
            this.textBoxMessageBar.Name = "textBoxMessageBar";
            this.textBoxMessageBar.ReadOnly = true;
            this.textBoxMessageBar.Size = new System.Drawing.Size(1256, 20);
            this.textBoxMessageBar.TabIndex = 1;
            this.textBoxMessageBar.Text = "MESSAGE added point P1";
            this.textBoxMessageBar.Visible = false;
            this.textBoxMessageBar.DoubleClick += new System.EventHandler(this.textBoxMessageBar_DoubleClick);
            // 
            // radioButtonSingleSelection
            // 
            this.radioButtonSingleSelection.AutoSize = true;
            this.radioButtonSingleSelection.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonSingleSelection.Location = new System.Drawing.Point(108, 24);
            this.radioButtonSingleSelection.Name = "radioButtonSingleSelection";
            this.radioButtonSingleSelection.Size = new System.Drawing.Size(108, 19);
            this.radioButtonSingleSelection.TabIndex = 15;
            this.radioButtonSingleSelection.TabStop = true;
            this.radioButtonSingleSelection.Text = "Single - Station";
            this.radioButtonSingleSelection.UseVisualStyleBackColor = true;
            this.radioButtonSingleSelection.CheckedChanged += new System.EventHandler(this.radioButtonStationSelect_CheckedChanged);
            // 
            // radioButtonRanges
            // 
            this.radioButtonRanges.AutoSize = true;
            this.radioButtonRanges.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonRanges.Location = new System.Drawing.Point(26, 24);
            this.radioButtonRanges.Name = "radioButtonRanges";
            this.radioButtonRanges.Size = new System.Drawing.Size(76, 19);
            this.radioButtonRanges.TabIndex = 14;
            this.radioButtonRanges.TabStop = true;
            this.radioButtonRanges.Text = "Selection";
            this.radioButtonRanges.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonRanges.UseVisualStyleBackColor = true;
            this.radioButtonRanges.CheckedChanged += new System.EventHandler(this.radioButtonStationSelect_CheckedChanged);
            // 
            // groupBoxSelection
            // 
            this.groupBoxSelection.Controls.Add(this.buttonNewSelection);
            this.groupBoxSelection.Controls.Add(this.textBoxSelectionName);
            this.groupBoxSelection.Controls.Add(this.labelSelectionName);
            this.groupBoxSelection.ForeColor = System.Drawing.Color.Black;
            this.groupBoxSelection.Location = new System.Drawing.Point(12, 49);
            this.groupBoxSelection.Name = "groupBoxSelection";
            this.groupBoxSelection.Size = new System.Drawing.Size(145, 74);
            this.groupBoxSelection.TabIndex = 1;
            this.groupBoxSelection.TabStop = false;
            this.groupBoxSelection.Text = "Selection";
            // 
            // buttonNewSelection
            // 
            this.buttonNewSelection.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.buttonNewSelection.Location = new System.Drawing.Point(96, 14);
            this.buttonNewSelection.Name = "buttonNewSelection";
            this.buttonNewSelection.Size = new System.Drawing.Size(38, 23);
            this.buttonNewSelection.TabIndex = 17;
            this.buttonNewSelection.Text = "New ";
            this.buttonNewSelection.UseVisualStyleBackColor = true;
            this.buttonNewSelection.Click += new System.EventHandler(this.buttonNewSelection_Click);
            // 
            // textBoxSelectionName
            // 
            this.textBoxSelectionName.BackColor = System.Drawing.Color.White;
            this.textBoxSelectionName.Location = new System.Drawing.Point(6, 43);
            this.textBoxSelectionName.Name = "textBoxSelectionName";
            this.textBoxSelectionName.ReadOnly = true;
            this.textBoxSelectionName.Size = new System.Drawing.Size(128, 20);
            this.textBoxSelectionName.TabIndex = 16;
            this.textBoxSelectionName.TabStop = false;
            this.textBoxSelectionName.Text = "FILL - FILL";
            // 
            // labelSelectionName
            // 
            this.labelSelectionName.AutoSize = true;
            this.labelSelectionName.Location = new System.Drawing.Point(7, 19);
            this.labelSelectionName.Name = "labelSelectionName";
            this.labelSelectionName.Size = new System.Drawing.Size(41, 13);
            this.labelSelectionName.TabIndex = 15;
            this.labelSelectionName.Text = "Name: ";
            // 
            // treeViewStations
            // 
            this.treeViewStations.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.treeViewStations.HideSelection = false;
            this.treeViewStations.Location = new System.Drawing.Point(210, 49);
            this.treeViewStations.Name = "treeViewStations";
            this.treeViewStations.Size = new System.Drawing.Size(203, 379);
            this.treeViewStations.TabIndex = 12;
            this.treeViewStations.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewStations_BeforeCollapse);
            this.treeViewStations.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeViewStations_AfterExpand);
            this.treeViewStations.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewStations_AfterSelect);
            this.treeViewStations.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.treeViewStations_KeyPress);
            this.treeViewStations.MouseEnter += new System.EventHandler(this.controlViewMouseEnter_MouseEnter);
            // 
            // dataGridViewStationRanges
            // 
            this.dataGridViewStationRanges.AllowUserToAddRows = false;
            this.dataGridViewStationRanges.AllowUserToDeleteRows = false;
            this.dataGridViewStationRanges.AllowUserToResizeRows = false;
            this.dataGridViewStationRanges.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.dataGridViewStationRanges.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            this.dataGridViewStationRanges.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewStationRanges.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column9,
            this.Column1,
            this.To});
            this.dataGridViewStationRanges.Location = new System.Drawing.Point(12, 129);
            this.dataGridViewStationRanges.MultiSelect = false;
            this.dataGridViewStationRanges.Name = "dataGridViewStationRanges";
            this.dataGridViewStationRanges.ReadOnly = true;
            this.dataGridViewStationRanges.RowHeadersVisible = false;
            this.dataGridViewStationRanges.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewStationRanges.Size = new System.Drawing.Size(175, 303);
            this.dataGridViewStationRanges.TabIndex = 13;
            this.dataGridViewStationRanges.MouseEnter += new System.EventHandler(this.controlViewMouseEnter_MouseEnter);
            // 
            // Column9
            // 
            this.Column9.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column9.HeaderText = "Axis";
            this.Column9.Name = "Column9";
            this.Column9.ReadOnly = true;
            this.Column9.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Column1
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.Column1.DefaultCellStyle = dataGridViewCellStyle1;
            this.Column1.FillWeight = 63.50365F;
            this.Column1.HeaderText = "From";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column1.Width = 60;
            // 
            // To
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.To.DefaultCellStyle = dataGridViewCellStyle2;
            this.To.FillWeight = 36.49635F;
            this.To.HeaderText = "To";
            this.To.Name = "To";
            this.To.ReadOnly = true;
            this.To.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.To.Width = 60;
            // 
            // checkedListBoxAxes
            // 
            this.checkedListBoxAxes.CheckOnClick = true;
            this.checkedListBoxAxes.FormattingEnabled = true;
            this.checkedListBoxAxes.Items.AddRange(new object[] {
            "Toggle all",
            "Example Street",
            "Axis 2",
            "Axis 3"});
            this.checkedListBoxAxes.Location = new System.Drawing.Point(12, 129);
            this.checkedListBoxAxes.Name = "checkedListBoxAxes";
            this.checkedListBoxAxes.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.checkedListBoxAxes.ScrollAlwaysVisible = true;
            this.checkedListBoxAxes.Size = new System.Drawing.Size(175, 79);
            this.checkedListBoxAxes.TabIndex = 12;
            this.checkedListBoxAxes.Visible = false;
            this.checkedListBoxAxes.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxAxes_ItemCheck);
            this.checkedListBoxAxes.MouseEnter += new System.EventHandler(this.controlViewMouseEnter_MouseEnter);
            // 
            // tabControlConstruction
            // 
            this.tabControlConstruction.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlConstruction.Controls.Add(this.tabPageLevellines);
            this.tabControlConstruction.Controls.Add(this.tabPageConstruction);
            this.tabControlConstruction.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabControlConstruction.ImageList = this.imageList1;
            this.tabControlConstruction.Location = new System.Drawing.Point(419, 22);
            this.tabControlConstruction.MinimumSize = new System.Drawing.Size(100, 100);
            this.tabControlConstruction.Name = "tabControlConstruction";
            this.tabControlConstruction.SelectedIndex = 0;
            this.tabControlConstruction.Size = new System.Drawing.Size(849, 411);
            this.tabControlConstruction.TabIndex = 8;
            this.tabControlConstruction.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControlConstruction_Selected);
            // 
            // tabPageLevellines
            // 
            this.tabPageLevellines.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.tabPageLevellines.Controls.Add(this.buttonPDFExport);
            this.tabPageLevellines.Controls.Add(this.buttonImportBCad);
            this.tabPageLevellines.Controls.Add(this.buttonImportToAcad);
            this.tabPageLevellines.Controls.Add(this.labelExport);
            this.tabPageLevellines.Controls.Add(this.labelDrawLevelline);
            this.tabPageLevellines.Controls.Add(this.checkedListBoxLevellinesExport);
            this.tabPageLevellines.Controls.Add(this.groupBoxExport066File);
            this.tabPageLevellines.Controls.Add(this.groupBoxGroundLevel);
            this.tabPageLevellines.Controls.Add(this.groupBoxcrownOfTheRoad);
            this.tabPageLevellines.Controls.Add(this.groupBoxHumusLine);
            this.tabPageLevellines.Controls.Add(this.dataGridViewLevellines);
            this.tabPageLevellines.Controls.Add(this.checkedListBoxCurrentLevels);
            this.tabPageLevellines.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabPageLevellines.Location = new System.Drawing.Point(4, 32);
            this.tabPageLevellines.Name = "tabPageLevellines";
            this.tabPageLevellines.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageLevellines.Size = new System.Drawing.Size(841, 375);
            this.tabPageLevellines.TabIndex = 0;
            this.tabPageLevellines.Text = "Levellines";
            // 
            // buttonPDFExport
            // 
            this.buttonPDFExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonPDFExport.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonPDFExport.BackgroundImage")));
            this.buttonPDFExport.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonPDFExport.Location = new System.Drawing.Point(533, 330);
            this.buttonPDFExport.Name = "buttonPDFExport";
            this.buttonPDFExport.Size = new System.Drawing.Size(33, 30);
            this.buttonPDFExport.TabIndex = 45;
            this.buttonPDFExport.UseVisualStyleBackColor = true;
            this.buttonPDFExport.Click += new System.EventHandler(this.buttonPDFExport_Click);
            // 
            // buttonImportBCad
            // 
            this.buttonImportBCad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonImportBCad.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonImportBCad.BackgroundImage")));
            this.buttonImportBCad.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonImportBCad.Location = new System.Drawing.Point(584, 330);
            this.buttonImportBCad.Name = "buttonImportBCad";
            this.buttonImportBCad.Size = new System.Drawing.Size(33, 30);
            this.buttonImportBCad.TabIndex = 14;
            this.buttonImportBCad.UseVisualStyleBackColor = true;
            this.buttonImportBCad.Click += new System.EventHandler(this.buttonImportToDrawing_Click);
            // 
            // buttonImportToAcad
            // 
            this.buttonImportToAcad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonImportToAcad.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonImportToAcad.BackgroundImage")));
            this.buttonImportToAcad.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonImportToAcad.Location = new System.Drawing.Point(584, 331);
            this.buttonImportToAcad.Name = "buttonImportToAcad";
            this.buttonImportToAcad.Size = new System.Drawing.Size(33, 30);
            this.buttonImportToAcad.TabIndex = 26;
            this.buttonImportToAcad.UseVisualStyleBackColor = true;
            this.buttonImportToAcad.Click += new System.EventHandler(this.buttonImportToDrawing_Click);
            // 
            // labelExport
            // 
            this.labelExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelExport.AutoSize = true;
            this.labelExport.ForeColor = System.Drawing.Color.White;
            this.labelExport.Location = new System.Drawing.Point(649, 131);
            this.labelExport.Name = "labelExport";
            this.labelExport.Size = new System.Drawing.Size(82, 13);
            this.labelExport.TabIndex = 44;
            this.labelExport.Text = "Export Levelline";
            // 
            // labelDrawLevelline
            // 
            this.labelDrawLevelline.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDrawLevelline.AutoSize = true;
            this.labelDrawLevelline.BackColor = System.Drawing.Color.Transparent;
            this.labelDrawLevelline.ForeColor = System.Drawing.Color.Transparent;
            this.labelDrawLevelline.Location = new System.Drawing.Point(649, 6);
            this.labelDrawLevelline.Name = "labelDrawLevelline";
            this.labelDrawLevelline.Size = new System.Drawing.Size(77, 13);
            this.labelDrawLevelline.TabIndex = 43;
            this.labelDrawLevelline.Text = "Draw Levelline";
            // 
            // checkedListBoxLevellinesExport
            // 
            this.checkedListBoxLevellinesExport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkedListBoxLevellinesExport.BackColor = System.Drawing.Color.WhiteSmoke;
            this.checkedListBoxLevellinesExport.CheckOnClick = true;
            this.checkedListBoxLevellinesExport.FormattingEnabled = true;
            this.checkedListBoxLevellinesExport.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9"});
            this.checkedListBoxLevellinesExport.Location = new System.Drawing.Point(652, 157);
            this.checkedListBoxLevellinesExport.Name = "checkedListBoxLevellinesExport";
            this.checkedListBoxLevellinesExport.Size = new System.Drawing.Size(155, 94);
            this.checkedListBoxLevellinesExport.TabIndex = 35;
            this.checkedListBoxLevellinesExport.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxLevellinesExport_ItemCheck);
            // 
            // groupBoxExport066File
            // 
            this.groupBoxExport066File.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxExport066File.BackColor = System.Drawing.Color.Transparent;
            this.groupBoxExport066File.Controls.Add(this.buttonExport066File);
            this.groupBoxExport066File.Controls.Add(this.radioButtonExport66ByStations);
            this.groupBoxExport066File.Controls.Add(this.radioButtonExport66ByLevels);
            this.groupBoxExport066File.Controls.Add(this.buttonLoad66File);
            this.groupBoxExport066File.ForeColor = System.Drawing.Color.Black;
            this.groupBoxExport066File.Location = new System.Drawing.Point(652, 274);
            this.groupBoxExport066File.Name = "groupBoxExport066File";
            this.groupBoxExport066File.Size = new System.Drawing.Size(164, 93);
            this.groupBoxExport066File.TabIndex = 42;
            this.groupBoxExport066File.TabStop = false;
            this.groupBoxExport066File.Text = "066 ";
            // 
            // buttonExport066File
            // 
            this.buttonExport066File.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonExport066File.ForeColor = System.Drawing.Color.Black;
            this.buttonExport066File.Location = new System.Drawing.Point(99, 63);
            this.buttonExport066File.Margin = new System.Windows.Forms.Padding(0);
            this.buttonExport066File.Name = "buttonExport066File";
            this.buttonExport066File.Size = new System.Drawing.Size(56, 23);
            this.buttonExport066File.TabIndex = 41;
            this.buttonExport066File.Text = "Export ";
            this.buttonExport066File.UseVisualStyleBackColor = true;
            this.buttonExport066File.Click += new System.EventHandler(this.buttonExport066File_Click);
            // 
            // radioButtonExport66ByStations
            // 
            this.radioButtonExport66ByStations.AutoSize = true;
            this.radioButtonExport66ByStations.Checked = true;
            this.radioButtonExport66ByStations.ForeColor = System.Drawing.Color.Black;
            this.radioButtonExport66ByStations.Location = new System.Drawing.Point(11, 14);
            this.radioButtonExport66ByStations.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonExport66ByStations.Name = "radioButtonExport66ByStations";
            this.radioButtonExport66ByStations.Size = new System.Drawing.Size(78, 17);
            this.radioButtonExport66ByStations.TabIndex = 36;
            this.radioButtonExport66ByStations.TabStop = true;
            this.radioButtonExport66ByStations.Text = "By Stations";
            this.radioButtonExport66ByStations.UseVisualStyleBackColor = true;
            // 
            // radioButtonExport66ByLevels
            // 
            this.radioButtonExport66ByLevels.AutoSize = true;
            this.radioButtonExport66ByLevels.ForeColor = System.Drawing.Color.Black;
            this.radioButtonExport66ByLevels.Location = new System.Drawing.Point(11, 34);
            this.radioButtonExport66ByLevels.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonExport66ByLevels.Name = "radioButtonExport66ByLevels";
            this.radioButtonExport66ByLevels.Size = new System.Drawing.Size(71, 17);
            this.radioButtonExport66ByLevels.TabIndex = 37;
            this.radioButtonExport66ByLevels.Text = "By Levels";
            this.radioButtonExport66ByLevels.UseVisualStyleBackColor = true;
            // 
            // buttonLoad66File
            // 
            this.buttonLoad66File.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonLoad66File.ForeColor = System.Drawing.Color.Black;
            this.buttonLoad66File.Location = new System.Drawing.Point(11, 63);
            this.buttonLoad66File.Margin = new System.Windows.Forms.Padding(0);
            this.buttonLoad66File.Name = "buttonLoad66File";
            this.buttonLoad66File.Size = new System.Drawing.Size(50, 23);
            this.buttonLoad66File.TabIndex = 26;
            this.buttonLoad66File.Text = "Import";
            this.buttonLoad66File.UseVisualStyleBackColor = true;
            this.buttonLoad66File.Click += new System.EventHandler(this.buttonLoad66File_Click);
            // 
            // groupBoxGroundLevel
            // 
            this.groupBoxGroundLevel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBoxGroundLevel.Controls.Add(this.comboBoxGroundlevelSelect);
            this.groupBoxGroundLevel.ForeColor = System.Drawing.Color.Black;
            this.groupBoxGroundLevel.Location = new System.Drawing.Point(125, 318);
            this.groupBoxGroundLevel.Name = "groupBoxGroundLevel";
            this.groupBoxGroundLevel.Size = new System.Drawing.Size(115, 51);
            this.groupBoxGroundLevel.TabIndex = 32;
            this.groupBoxGroundLevel.TabStop = false;
            this.groupBoxGroundLevel.Text = "Groundlevel";
            // 
            // comboBoxGroundlevelSelect
            // 
            this.comboBoxGroundlevelSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxGroundlevelSelect.FormattingEnabled = true;
            this.comboBoxGroundlevelSelect.Location = new System.Drawing.Point(6, 19);
            this.comboBoxGroundlevelSelect.Name = "comboBoxGroundlevelSelect";
            this.comboBoxGroundlevelSelect.Size = new System.Drawing.Size(88, 21);
            this.comboBoxGroundlevelSelect.TabIndex = 28;
            this.comboBoxGroundlevelSelect.DropDown += new System.EventHandler(this.comboBoxGroundlevelSelect_DropDown);
            this.comboBoxGroundlevelSelect.SelectedIndexChanged += new System.EventHandler(this.comboBoxGroundlevelSelect_SelectedIndexChanged);
            // 
            // groupBoxcrownOfTheRoad
            // 
            this.groupBoxcrownOfTheRoad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBoxcrownOfTheRoad.Controls.Add(this.comboBoxCrownOfTheRoadSelect);
            this.groupBoxcrownOfTheRoad.Controls.Add(this.checkBoxDrawCrownOfTheRoad);
            this.groupBoxcrownOfTheRoad.ForeColor = System.Drawing.Color.Black;
            this.groupBoxcrownOfTheRoad.Location = new System.Drawing.Point(6, 318);
            this.groupBoxcrownOfTheRoad.Name = "groupBoxcrownOfTheRoad";
            this.groupBoxcrownOfTheRoad.Size = new System.Drawing.Size(113, 51);
            this.groupBoxcrownOfTheRoad.TabIndex = 32;
            this.groupBoxcrownOfTheRoad.TabStop = false;
            this.groupBoxcrownOfTheRoad.Text = "Crown of the road";
            // 
            // comboBoxCrownOfTheRoadSelect
            // 
            this.comboBoxCrownOfTheRoadSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCrownOfTheRoadSelect.FormattingEnabled = true;
            this.comboBoxCrownOfTheRoadSelect.Location = new System.Drawing.Point(6, 19);
            this.comboBoxCrownOfTheRoadSelect.Name = "comboBoxCrownOfTheRoadSelect";
            this.comboBoxCrownOfTheRoadSelect.Size = new System.Drawing.Size(88, 21);
            this.comboBoxCrownOfTheRoadSelect.TabIndex = 28;
            this.comboBoxCrownOfTheRoadSelect.DropDown += new System.EventHandler(this.comboBoxCrownOfTheRoadSelect_DropDown);
            this.comboBoxCrownOfTheRoadSelect.SelectedIndexChanged += new System.EventHandler(this.comboBoxCrownOfTheRoadSelect_SelectedIndexChanged);
            // 
            // checkBoxDrawCrownOfTheRoad
            // 
            this.checkBoxDrawCrownOfTheRoad.AutoSize = true;
            this.checkBoxDrawCrownOfTheRoad.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(202)))), ((int)(((byte)(226)))));
            this.checkBoxDrawCrownOfTheRoad.Enabled = false;
            this.checkBoxDrawCrownOfTheRoad.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBoxDrawCrownOfTheRoad.Location = new System.Drawing.Point(100, 32);
            this.checkBoxDrawCrownOfTheRoad.Name = "checkBoxDrawCrownOfTheRoad";
            this.checkBoxDrawCrownOfTheRoad.Size = new System.Drawing.Size(54, 17);
            this.checkBoxDrawCrownOfTheRoad.TabIndex = 30;
            this.checkBoxDrawCrownOfTheRoad.Text = "Draw ";
            this.checkBoxDrawCrownOfTheRoad.UseVisualStyleBackColor = false;
            this.checkBoxDrawCrownOfTheRoad.Visible = false;
            this.checkBoxDrawCrownOfTheRoad.CheckedChanged += new System.EventHandler(this.checkBoxDrawMainLines_CheckedChanged);
            // 
            // groupBoxHumusLine
            // 
            this.groupBoxHumusLine.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBoxHumusLine.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupBoxHumusLine.Controls.Add(this.labelHumusOffset);
            this.groupBoxHumusLine.Controls.Add(this.comboBoxHumusLineSelect);
            this.groupBoxHumusLine.Controls.Add(this.buttonCreateHumus);
            this.groupBoxHumusLine.Controls.Add(this.textBoxOffset);
            this.groupBoxHumusLine.ForeColor = System.Drawing.Color.Black;
            this.groupBoxHumusLine.Location = new System.Drawing.Point(246, 318);
            this.groupBoxHumusLine.Name = "groupBoxHumusLine";
            this.groupBoxHumusLine.Size = new System.Drawing.Size(252, 51);
            this.groupBoxHumusLine.TabIndex = 31;
            this.groupBoxHumusLine.TabStop = false;
            this.groupBoxHumusLine.Text = "Humus line";
            // 
            // labelHumusOffset
            // 
            this.labelHumusOffset.AutoSize = true;
            this.labelHumusOffset.ForeColor = System.Drawing.Color.White;
            this.labelHumusOffset.Location = new System.Drawing.Point(98, -8);
            this.labelHumusOffset.Name = "labelHumusOffset";
            this.labelHumusOffset.Size = new System.Drawing.Size(38, 13);
            this.labelHumusOffset.TabIndex = 45;
            this.labelHumusOffset.Text = "Offset:";
            this.labelHumusOffset.Visible = false;
            // 
            // comboBoxHumusLineSelect
            // 
            this.comboBoxHumusLineSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxHumusLineSelect.Enabled = false;
            this.comboBoxHumusLineSelect.FormattingEnabled = true;
            this.comboBoxHumusLineSelect.Location = new System.Drawing.Point(6, 19);
            this.comboBoxHumusLineSelect.Name = "comboBoxHumusLineSelect";
            this.comboBoxHumusLineSelect.Size = new System.Drawing.Size(88, 21);
            this.comboBoxHumusLineSelect.TabIndex = 28;
            this.comboBoxHumusLineSelect.DropDown += new System.EventHandler(this.comboBoxHumusLineSelect_DropDown);
            this.comboBoxHumusLineSelect.SelectedIndexChanged += new System.EventHandler(this.comboBoxHumusLineSelect_SelectedIndexChanged);
            // 
            // buttonCreateHumus
            // 
            this.buttonCreateHumus.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonCreateHumus.AutoSize = true;
            this.buttonCreateHumus.ForeColor = System.Drawing.Color.Black;
            this.buttonCreateHumus.Location = new System.Drawing.Point(188, 22);
            this.buttonCreateHumus.Name = "buttonCreateHumus";
            this.buttonCreateHumus.Size = new System.Drawing.Size(53, 23);
            this.buttonCreateHumus.TabIndex = 33;
            this.buttonCreateHumus.Text = "Humus";
            this.buttonCreateHumus.UseVisualStyleBackColor = true;
            this.buttonCreateHumus.Click += new System.EventHandler(this.buttonCreateHumus_Click);
            // 
            // textBoxOffset
            // 
            this.textBoxOffset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textBoxOffset.Location = new System.Drawing.Point(151, 22);
            this.textBoxOffset.Name = "textBoxOffset";
            this.textBoxOffset.Size = new System.Drawing.Size(34, 20);
            this.textBoxOffset.TabIndex = 34;
            this.textBoxOffset.Text = "0.3";
            this.textBoxOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // dataGridViewLevellines
            // 
            this.dataGridViewLevellines.AllowUserToAddRows = false;
            this.dataGridViewLevellines.AllowUserToDeleteRows = false;
            this.dataGridViewLevellines.AllowUserToOrderColumns = true;
            this.dataGridViewLevellines.AllowUserToResizeColumns = false;
            this.dataGridViewLevellines.AllowUserToResizeRows = false;
            this.dataGridViewLevellines.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewLevellines.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.dataGridViewLevellines.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            this.dataGridViewLevellines.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(162)))), ((int)(((byte)(203)))));
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewLevellines.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewLevellines.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewLevellines.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnLevellineName,
            this.ColumnLevellineLevel,
            this.ColumnLevellineNo,
            this.ColumnLevellinePoint1,
            this.ColumnLevellinePoint2,
            this.ColumnLevellinePoint3,
            this.ColumnLevellinePoint4,
            this.Column8});
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(202)))), ((int)(((byte)(224)))));
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewLevellines.DefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridViewLevellines.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridViewLevellines.Location = new System.Drawing.Point(6, 6);
            this.dataGridViewLevellines.MultiSelect = false;
            this.dataGridViewLevellines.Name = "dataGridViewLevellines";
            this.dataGridViewLevellines.ReadOnly = true;
            this.dataGridViewLevellines.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dataGridViewLevellines.RowHeadersVisible = false;
            this.dataGridViewLevellines.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridViewLevellines.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridViewLevellines.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewLevellines.Size = new System.Drawing.Size(610, 300);
            this.dataGridViewLevellines.TabIndex = 1;
            this.dataGridViewLevellines.SelectionChanged += new System.EventHandler(this.dataGridViewSelectedObject_SelectionChanged);
            this.dataGridViewLevellines.MouseEnter += new System.EventHandler(this.controlViewMouseEnter_MouseEnter);
            // 
            // ColumnLevellineName
            // 
            this.ColumnLevellineName.HeaderText = "Name";
            this.ColumnLevellineName.Name = "ColumnLevellineName";
            this.ColumnLevellineName.ReadOnly = true;
            this.ColumnLevellineName.Width = 60;
            // 
            // ColumnLevellineLevel
            // 
            this.ColumnLevellineLevel.HeaderText = "Level";
            this.ColumnLevellineLevel.Name = "ColumnLevellineLevel";
            this.ColumnLevellineLevel.ReadOnly = true;
            this.ColumnLevellineLevel.Width = 58;
            // 
            // ColumnLevellineNo
            // 
            this.ColumnLevellineNo.HeaderText = "No";
            this.ColumnLevellineNo.Name = "ColumnLevellineNo";
            this.ColumnLevellineNo.ReadOnly = true;
            this.ColumnLevellineNo.Width = 46;
            // 
            // ColumnLevellinePoint1
            // 
            this.ColumnLevellinePoint1.HeaderText = "Point 1";
            this.ColumnLevellinePoint1.Name = "ColumnLevellinePoint1";
            this.ColumnLevellinePoint1.ReadOnly = true;
            this.ColumnLevellinePoint1.Width = 65;
            // 
            // ColumnLevellinePoint2
            // 
            this.ColumnLevellinePoint2.HeaderText = "Point 2";
            this.ColumnLevellinePoint2.Name = "ColumnLevellinePoint2";
            this.ColumnLevellinePoint2.ReadOnly = true;
            this.ColumnLevellinePoint2.Width = 65;
            // 
            // ColumnLevellinePoint3
            // 
            this.ColumnLevellinePoint3.HeaderText = "Point 3";
            this.ColumnLevellinePoint3.Name = "ColumnLevellinePoint3";
            this.ColumnLevellinePoint3.ReadOnly = true;
            this.ColumnLevellinePoint3.Width = 65;
            // 
            // ColumnLevellinePoint4
            // 
            this.ColumnLevellinePoint4.HeaderText = "Point 4";
            this.ColumnLevellinePoint4.Name = "ColumnLevellinePoint4";
            this.ColumnLevellinePoint4.ReadOnly = true;
            this.ColumnLevellinePoint4.Width = 65;
            // 
            // Column8
            // 
            this.Column8.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column8.HeaderText = "";
            this.Column8.Name = "Column8";
            this.Column8.ReadOnly = true;
            // 
            // checkedListBoxCurrentLevels
            // 
            this.checkedListBoxCurrentLevels.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkedListBoxCurrentLevels.BackColor = System.Drawing.Color.WhiteSmoke;
            this.checkedListBoxCurrentLevels.CheckOnClick = true;
            this.checkedListBoxCurrentLevels.FormattingEnabled = true;
            this.checkedListBoxCurrentLevels.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9"});
            this.checkedListBoxCurrentLevels.Location = new System.Drawing.Point(652, 25);
            this.checkedListBoxCurrentLevels.Name = "checkedListBoxCurrentLevels";
            this.checkedListBoxCurrentLevels.Size = new System.Drawing.Size(155, 94);
            this.checkedListBoxCurrentLevels.TabIndex = 8;
            this.checkedListBoxCurrentLevels.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxCurrentLevels_ItemCheck);
            // 
            // tabPageConstruction
            // 
            this.tabPageConstruction.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPageConstruction.Controls.Add(this.checkBoxDrawHumusLine);
            this.tabPageConstruction.Controls.Add(this.checkBoxDrawGroundLevel);
            this.tabPageConstruction.Controls.Add(this.buttonLoadedCnsFiles);
            this.tabPageConstruction.Controls.Add(this.buttonCutAndFill1);
            this.tabPageConstruction.Controls.Add(this.buttonDeleteSelectedConstruction);
            this.tabPageConstruction.Controls.Add(this.labelDrawLabels);
            this.tabPageConstruction.Controls.Add(this.checkBoxDrawLineLabels);
            this.tabPageConstruction.Controls.Add(this.checkBoxDrawPolylineLabels);
            this.tabPageConstruction.Controls.Add(this.checkBoxDrawArcLabels);
            this.tabPageConstruction.Controls.Add(this.checkBoxDrawPointLabels);
            this.tabPageConstruction.Controls.Add(this.labelDrawObjects);
            this.tabPageConstruction.Controls.Add(this.checkBoxDrawPolylines);
            this.tabPageConstruction.Controls.Add(this.checkBoxDrawArcs);
            this.tabPageConstruction.Controls.Add(this.checkBoxDrawLines);
            this.tabPageConstruction.Controls.Add(this.checkBoxDrawPoints);
            this.tabPageConstruction.Controls.Add(this.checkBoxDrawAllLabels);
            this.tabPageConstruction.Controls.Add(this.labelShowSide);
            this.tabPageConstruction.Controls.Add(this.radioButtonDisplayRightSide);
            this.tabPageConstruction.Controls.Add(this.radioButtonDisplayLeftSide);
            this.tabPageConstruction.Controls.Add(this.radioButtonDisplayBothSides);
            this.tabPageConstruction.Controls.Add(this.buttonSaveConstruction);
            this.tabPageConstruction.Controls.Add(this.buttonLoadConstruction);
            this.tabPageConstruction.Controls.Add(this.tabControConstruction);
            this.tabPageConstruction.Location = new System.Drawing.Point(4, 32);
            this.tabPageConstruction.Name = "tabPageConstruction";
            this.tabPageConstruction.Size = new System.Drawing.Size(841, 375);
            this.tabPageConstruction.TabIndex = 2;
            this.tabPageConstruction.Text = "Construction";
            // 
            // checkBoxDrawHumusLine
            // 
            this.checkBoxDrawHumusLine.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxDrawHumusLine.AutoSize = true;
            this.checkBoxDrawHumusLine.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxDrawHumusLine.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBoxDrawHumusLine.Location = new System.Drawing.Point(608, 351);
            this.checkBoxDrawHumusLine.Name = "checkBoxDrawHumusLine";
            this.checkBoxDrawHumusLine.Size = new System.Drawing.Size(65, 17);
            this.checkBoxDrawHumusLine.TabIndex = 32;
            this.checkBoxDrawHumusLine.Text = "Draw  hl";
            this.checkBoxDrawHumusLine.UseVisualStyleBackColor = false;
            this.checkBoxDrawHumusLine.CheckedChanged += new System.EventHandler(this.checkBoxDrawMainLines_CheckedChanged);
            // 
            // checkBoxDrawGroundLevel
            // 
            this.checkBoxDrawGroundLevel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxDrawGroundLevel.AutoSize = true;
            this.checkBoxDrawGroundLevel.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxDrawGroundLevel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBoxDrawGroundLevel.Location = new System.Drawing.Point(608, 333);
            this.checkBoxDrawGroundLevel.Name = "checkBoxDrawGroundLevel";
            this.checkBoxDrawGroundLevel.Size = new System.Drawing.Size(65, 17);
            this.checkBoxDrawGroundLevel.TabIndex = 31;
            this.checkBoxDrawGroundLevel.Text = "Draw  gl";
            this.checkBoxDrawGroundLevel.UseVisualStyleBackColor = false;
            this.checkBoxDrawGroundLevel.CheckedChanged += new System.EventHandler(this.checkBoxDrawMainLines_CheckedChanged);
            // 
            // buttonLoadedCnsFiles
            // 
            this.buttonLoadedCnsFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonLoadedCnsFiles.Location = new System.Drawing.Point(757, 132);
            this.buttonLoadedCnsFiles.Name = "buttonLoadedCnsFiles";
            this.buttonLoadedCnsFiles.Size = new System.Drawing.Size(75, 64);
            this.buttonLoadedCnsFiles.TabIndex = 23;
            this.buttonLoadedCnsFiles.Text = "Loaded cns files";
            this.buttonLoadedCnsFiles.UseVisualStyleBackColor = true;
            this.buttonLoadedCnsFiles.Click += new System.EventHandler(this.buttonLoadedCnsFiles_Click);
            // 
            // buttonCutAndFill1
            // 
            this.buttonCutAndFill1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCutAndFill1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonCutAndFill1.Location = new System.Drawing.Point(757, 310);
            this.buttonCutAndFill1.Name = "buttonCutAndFill1";
            this.buttonCutAndFill1.Size = new System.Drawing.Size(75, 60);
            this.buttonCutAndFill1.TabIndex = 22;
            this.buttonCutAndFill1.Text = "Cut and Fill";
            this.buttonCutAndFill1.UseVisualStyleBackColor = true;
            this.buttonCutAndFill1.Click += new System.EventHandler(this.buttonCutAndFill1_Click);
            // 
            // buttonDeleteSelectedConstruction
            // 
            this.buttonDeleteSelectedConstruction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDeleteSelectedConstruction.BackColor = System.Drawing.Color.Silver;
            this.buttonDeleteSelectedConstruction.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.buttonDeleteSelectedConstruction.Location = new System.Drawing.Point(687, 320);
            this.buttonDeleteSelectedConstruction.Name = "buttonDeleteSelectedConstruction";
            this.buttonDeleteSelectedConstruction.Size = new System.Drawing.Size(54, 10);
            this.buttonDeleteSelectedConstruction.TabIndex = 4;
            this.buttonDeleteSelectedConstruction.Text = "Delete selected stations";
            this.buttonDeleteSelectedConstruction.UseVisualStyleBackColor = false;
            this.buttonDeleteSelectedConstruction.Visible = false;
            this.buttonDeleteSelectedConstruction.Click += new System.EventHandler(this.buttonDeleteSelectedConstruction_Click);
            // 
            // labelDrawLabels
            // 
            this.labelDrawLabels.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelDrawLabels.AutoSize = true;
            this.labelDrawLabels.Location = new System.Drawing.Point(185, 313);
            this.labelDrawLabels.Name = "labelDrawLabels";
            this.labelDrawLabels.Size = new System.Drawing.Size(41, 13);
            this.labelDrawLabels.TabIndex = 21;
            this.labelDrawLabels.Text = "Labels:";
            // 
            // checkBoxDrawLineLabels
            // 
            this.checkBoxDrawLineLabels.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxDrawLineLabels.AutoSize = true;
            this.checkBoxDrawLineLabels.Checked = true;
            this.checkBoxDrawLineLabels.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDrawLineLabels.Location = new System.Drawing.Point(232, 355);
            this.checkBoxDrawLineLabels.Name = "checkBoxDrawLineLabels";
            this.checkBoxDrawLineLabels.Size = new System.Drawing.Size(51, 17);
            this.checkBoxDrawLineLabels.TabIndex = 20;
            this.checkBoxDrawLineLabels.Text = "Lines";
            this.checkBoxDrawLineLabels.UseVisualStyleBackColor = true;
            this.checkBoxDrawLineLabels.CheckedChanged += new System.EventHandler(this.checkBoxDrawLabelsChanged_CheckedChanged);
            // 
            // checkBoxDrawPolylineLabels
            // 
            this.checkBoxDrawPolylineLabels.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxDrawPolylineLabels.AutoSize = true;
            this.checkBoxDrawPolylineLabels.Checked = true;
            this.checkBoxDrawPolylineLabels.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDrawPolylineLabels.Location = new System.Drawing.Point(293, 354);
            this.checkBoxDrawPolylineLabels.Name = "checkBoxDrawPolylineLabels";
            this.checkBoxDrawPolylineLabels.Size = new System.Drawing.Size(67, 17);
            this.checkBoxDrawPolylineLabels.TabIndex = 19;
            this.checkBoxDrawPolylineLabels.Text = "Polylines";
            this.checkBoxDrawPolylineLabels.UseVisualStyleBackColor = true;
            this.checkBoxDrawPolylineLabels.Visible = false;
            this.checkBoxDrawPolylineLabels.CheckedChanged += new System.EventHandler(this.checkBoxDrawLabelsChanged_CheckedChanged);
            // 
            // checkBoxDrawArcLabels
            // 
            this.checkBoxDrawArcLabels.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxDrawArcLabels.AutoSize = true;
            this.checkBoxDrawArcLabels.Checked = true;
            this.checkBoxDrawArcLabels.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDrawArcLabels.Location = new System.Drawing.Point(293, 336);
            this.checkBoxDrawArcLabels.Name = "checkBoxDrawArcLabels";
            this.checkBoxDrawArcLabels.Size = new System.Drawing.Size(47, 17);
            this.checkBoxDrawArcLabels.TabIndex = 18;
            this.checkBoxDrawArcLabels.Text = "Arcs";
            this.checkBoxDrawArcLabels.UseVisualStyleBackColor = true;
            this.checkBoxDrawArcLabels.CheckedChanged += new System.EventHandler(this.checkBoxDrawLabelsChanged_CheckedChanged);
            // 
            // checkBoxDrawPointLabels
            // 
            this.checkBoxDrawPointLabels.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxDrawPointLabels.AutoSize = true;
            this.checkBoxDrawPointLabels.Checked = true;
            this.checkBoxDrawPointLabels.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDrawPointLabels.Location = new System.Drawing.Point(232, 336);
            this.checkBoxDrawPointLabels.Name = "checkBoxDrawPointLabels";
            this.checkBoxDrawPointLabels.Size = new System.Drawing.Size(55, 17);
            this.checkBoxDrawPointLabels.TabIndex = 17;
            this.checkBoxDrawPointLabels.Text = "Points";
            this.checkBoxDrawPointLabels.UseVisualStyleBackColor = true;
            this.checkBoxDrawPointLabels.CheckedChanged += new System.EventHandler(this.checkBoxDrawLabelsChanged_CheckedChanged);
            // 
            // labelDrawObjects
            // 
            this.labelDrawObjects.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelDrawObjects.AutoSize = true;
            this.labelDrawObjects.Location = new System.Drawing.Point(423, 313);
            this.labelDrawObjects.Name = "labelDrawObjects";
            this.labelDrawObjects.Size = new System.Drawing.Size(35, 13);
            this.labelDrawObjects.TabIndex = 16;
            this.labelDrawObjects.Text = "Draw:";
            // 
            // checkBoxDrawPolylines
            // 
            this.checkBoxDrawPolylines.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxDrawPolylines.AutoSize = true;
            this.checkBoxDrawPolylines.Checked = true;
            this.checkBoxDrawPolylines.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDrawPolylines.Location = new System.Drawing.Point(496, 355);
            this.checkBoxDrawPolylines.Name = "checkBoxDrawPolylines";
            this.checkBoxDrawPolylines.Size = new System.Drawing.Size(67, 17);
            this.checkBoxDrawPolylines.TabIndex = 14;
            this.checkBoxDrawPolylines.Text = "Polylines";
            this.checkBoxDrawPolylines.UseVisualStyleBackColor = true;
            this.checkBoxDrawPolylines.CheckedChanged += new System.EventHandler(this.checkBoxDrawObjectsChanged_CheckedChanged);
            // 
            // checkBoxDrawArcs
            // 
            this.checkBoxDrawArcs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxDrawArcs.AutoSize = true;
            this.checkBoxDrawArcs.Checked = true;
            this.checkBoxDrawArcs.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDrawArcs.Location = new System.Drawing.Point(496, 336);
            this.checkBoxDrawArcs.Name = "checkBoxDrawArcs";
            this.checkBoxDrawArcs.Size = new System.Drawing.Size(47, 17);
            this.checkBoxDrawArcs.TabIndex = 13;
            this.checkBoxDrawArcs.Text = "Arcs";
            this.checkBoxDrawArcs.UseVisualStyleBackColor = true;
            this.checkBoxDrawArcs.CheckedChanged += new System.EventHandler(this.checkBoxDrawObjectsChanged_CheckedChanged);
            // 
            // checkBoxDrawLines
            // 
            this.checkBoxDrawLines.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxDrawLines.AutoSize = true;
            this.checkBoxDrawLines.Checked = true;
            this.checkBoxDrawLines.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDrawLines.Location = new System.Drawing.Point(427, 355);
            this.checkBoxDrawLines.Name = "checkBoxDrawLines";
            this.checkBoxDrawLines.Size = new System.Drawing.Size(51, 17);
            this.checkBoxDrawLines.TabIndex = 12;
            this.checkBoxDrawLines.Text = "Lines";
            this.checkBoxDrawLines.UseVisualStyleBackColor = true;
            this.checkBoxDrawLines.CheckedChanged += new System.EventHandler(this.checkBoxDrawObjectsChanged_CheckedChanged);
            // 
            // checkBoxDrawPoints
            // 
            this.checkBoxDrawPoints.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxDrawPoints.AutoSize = true;
            this.checkBoxDrawPoints.Checked = true;
            this.checkBoxDrawPoints.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDrawPoints.Location = new System.Drawing.Point(426, 335);
            this.checkBoxDrawPoints.Name = "checkBoxDrawPoints";
            this.checkBoxDrawPoints.Size = new System.Drawing.Size(55, 17);
            this.checkBoxDrawPoints.TabIndex = 11;
            this.checkBoxDrawPoints.Text = "Points";
            this.checkBoxDrawPoints.UseVisualStyleBackColor = true;
            this.checkBoxDrawPoints.CheckedChanged += new System.EventHandler(this.checkBoxDrawObjectsChanged_CheckedChanged);
            // 
            // checkBoxDrawAllLabels
            // 
            this.checkBoxDrawAllLabels.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxDrawAllLabels.AutoSize = true;
            this.checkBoxDrawAllLabels.Location = new System.Drawing.Point(188, 336);
            this.checkBoxDrawAllLabels.Name = "checkBoxDrawAllLabels";
            this.checkBoxDrawAllLabels.Size = new System.Drawing.Size(37, 17);
            this.checkBoxDrawAllLabels.TabIndex = 10;
            this.checkBoxDrawAllLabels.Text = "All";
            this.checkBoxDrawAllLabels.UseVisualStyleBackColor = true;
            this.checkBoxDrawAllLabels.CheckedChanged += new System.EventHandler(this.checkBoxDrawLabelsChanged_CheckedChanged);
            // 
            // labelShowSide
            // 
            this.labelShowSide.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelShowSide.AutoSize = true;
            this.labelShowSide.Location = new System.Drawing.Point(16, 316);
            this.labelShowSide.Name = "labelShowSide";
            this.labelShowSide.Size = new System.Drawing.Size(37, 13);
            this.labelShowSide.TabIndex = 8;
            this.labelShowSide.Text = "Show:";
            // 
            // radioButtonDisplayRightSide
            // 
            this.radioButtonDisplayRightSide.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.radioButtonDisplayRightSide.AutoSize = true;
            this.radioButtonDisplayRightSide.Location = new System.Drawing.Point(68, 354);
            this.radioButtonDisplayRightSide.Name = "radioButtonDisplayRightSide";
            this.radioButtonDisplayRightSide.Size = new System.Drawing.Size(72, 17);
            this.radioButtonDisplayRightSide.TabIndex = 7;
            this.radioButtonDisplayRightSide.Text = "Right only";
            this.radioButtonDisplayRightSide.UseVisualStyleBackColor = true;
            this.radioButtonDisplayRightSide.CheckedChanged += new System.EventHandler(this.radioButtonDisplaySideChanged_CheckedChanged);
            // 
            // radioButtonDisplayLeftSide
            // 
            this.radioButtonDisplayLeftSide.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.radioButtonDisplayLeftSide.AutoSize = true;
            this.radioButtonDisplayLeftSide.Location = new System.Drawing.Point(68, 334);
            this.radioButtonDisplayLeftSide.Name = "radioButtonDisplayLeftSide";
            this.radioButtonDisplayLeftSide.Size = new System.Drawing.Size(65, 17);
            this.radioButtonDisplayLeftSide.TabIndex = 6;
            this.radioButtonDisplayLeftSide.Text = "Left only";
            this.radioButtonDisplayLeftSide.UseVisualStyleBackColor = true;
            this.radioButtonDisplayLeftSide.CheckedChanged += new System.EventHandler(this.radioButtonDisplaySideChanged_CheckedChanged);
            // 
            // radioButtonDisplayBothSides
            // 
            this.radioButtonDisplayBothSides.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.radioButtonDisplayBothSides.AutoSize = true;
            this.radioButtonDisplayBothSides.Checked = true;
            this.radioButtonDisplayBothSides.Location = new System.Drawing.Point(68, 315);
            this.radioButtonDisplayBothSides.Name = "radioButtonDisplayBothSides";
            this.radioButtonDisplayBothSides.Size = new System.Drawing.Size(74, 17);
            this.radioButtonDisplayBothSides.TabIndex = 5;
            this.radioButtonDisplayBothSides.TabStop = true;
            this.radioButtonDisplayBothSides.Text = "Both sides";
            this.radioButtonDisplayBothSides.UseVisualStyleBackColor = true;
            this.radioButtonDisplayBothSides.CheckedChanged += new System.EventHandler(this.radioButtonDisplaySideChanged_CheckedChanged);
            // 
            // buttonSaveConstruction
            // 
            this.buttonSaveConstruction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSaveConstruction.Location = new System.Drawing.Point(757, 71);
            this.buttonSaveConstruction.Name = "buttonSaveConstruction";
            this.buttonSaveConstruction.Size = new System.Drawing.Size(75, 55);
            this.buttonSaveConstruction.TabIndex = 2;
            this.buttonSaveConstruction.Text = "Save Construction";
            this.buttonSaveConstruction.UseVisualStyleBackColor = true;
            this.buttonSaveConstruction.Click += new System.EventHandler(this.buttonSaveConstruction_Click);
            // 
            // buttonLoadConstruction
            // 
            this.buttonLoadConstruction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonLoadConstruction.Location = new System.Drawing.Point(757, 9);
            this.buttonLoadConstruction.Name = "buttonLoadConstruction";
            this.buttonLoadConstruction.Size = new System.Drawing.Size(75, 56);
            this.buttonLoadConstruction.TabIndex = 3;
            this.buttonLoadConstruction.Text = "Load Construction";
            this.buttonLoadConstruction.UseVisualStyleBackColor = true;
            this.buttonLoadConstruction.Click += new System.EventHandler(this.buttonLoadConstruction_Click);
            // 
            // tabControConstruction
            // 
            this.tabControConstruction.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControConstruction.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabControConstruction.Controls.Add(this.tabPagePoints);
            this.tabControConstruction.Controls.Add(this.tabPageLines);
            this.tabControConstruction.Controls.Add(this.tabPageArcs);
            this.tabControConstruction.Controls.Add(this.tabPagePolylines);
            this.tabControConstruction.Controls.Add(this.tabPageConditions);
            this.tabControConstruction.Controls.Add(this.tabPageIntersection);
            this.tabControConstruction.HotTrack = true;
            this.tabControConstruction.Location = new System.Drawing.Point(3, 9);
            this.tabControConstruction.Multiline = true;
            this.tabControConstruction.Name = "tabControConstruction";
            this.tabControConstruction.SelectedIndex = 0;
            this.tabControConstruction.Size = new System.Drawing.Size(738, 301);
            this.tabControConstruction.TabIndex = 0;
            this.tabControConstruction.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControlPLAPChange_Selected);
            // 
            // tabPagePoints
            // 
            this.tabPagePoints.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.tabPagePoints.Controls.Add(this.buttonDuplicatePoint);
            this.tabPagePoints.Controls.Add(this.buttonAddMiddlePoint);
            this.tabPagePoints.Controls.Add(this.buttonDeleteAllPoints);
            this.tabPagePoints.Controls.Add(this.buttonEditPoint);
            this.tabPagePoints.Controls.Add(this.buttonDeletePoint);
            this.tabPagePoints.Controls.Add(this.buttonAddPoint);
            this.tabPagePoints.Controls.Add(this.dataGridViewPoints);
            this.tabPagePoints.Location = new System.Drawing.Point(4, 25);
            this.tabPagePoints.Name = "tabPagePoints";
            this.tabPagePoints.Size = new System.Drawing.Size(730, 272);
            this.tabPagePoints.TabIndex = 6;
            this.tabPagePoints.Text = "Points";
            // 
            // buttonDuplicatePoint
            // 
            this.buttonDuplicatePoint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonDuplicatePoint.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDuplicatePoint.BackgroundImage")));
            this.buttonDuplicatePoint.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonDuplicatePoint.Location = new System.Drawing.Point(61, 239);
            this.buttonDuplicatePoint.Name = "buttonDuplicatePoint";
            this.buttonDuplicatePoint.Size = new System.Drawing.Size(29, 27);
            this.buttonDuplicatePoint.TabIndex = 7;
            this.buttonDuplicatePoint.UseVisualStyleBackColor = true;
            this.buttonDuplicatePoint.Click += new System.EventHandler(this.buttonDuplicatePoint_Click);
            // 
            // buttonAddMiddlePoint
            // 
            this.buttonAddMiddlePoint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAddMiddlePoint.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAddMiddlePoint.BackgroundImage")));
            this.buttonAddMiddlePoint.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonAddMiddlePoint.Location = new System.Drawing.Point(104, 239);
            this.buttonAddMiddlePoint.Name = "buttonAddMiddlePoint";
            this.buttonAddMiddlePoint.Size = new System.Drawing.Size(29, 27);
            this.buttonAddMiddlePoint.TabIndex = 6;
            this.buttonAddMiddlePoint.UseVisualStyleBackColor = true;
            this.buttonAddMiddlePoint.Click += new System.EventHandler(this.buttonAddMiddlePoint_Click);
            // 
            // buttonDeleteAllPoints
            // 
            this.buttonDeleteAllPoints.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDeleteAllPoints.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDeleteAllPoints.BackgroundImage")));
            this.buttonDeleteAllPoints.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonDeleteAllPoints.Location = new System.Drawing.Point(687, 239);
            this.buttonDeleteAllPoints.Name = "buttonDeleteAllPoints";
            this.buttonDeleteAllPoints.Size = new System.Drawing.Size(29, 27);
            this.buttonDeleteAllPoints.TabIndex = 5;
            this.buttonDeleteAllPoints.UseVisualStyleBackColor = true;
            this.buttonDeleteAllPoints.Click += new System.EventHandler(this.buttonDeleteAllPoints_Click);
            // 
            // buttonEditPoint
            // 
            this.buttonEditPoint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonEditPoint.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonEditPoint.BackgroundImage")));
            this.buttonEditPoint.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonEditPoint.Location = new System.Drawing.Point(181, 239);
            this.buttonEditPoint.Name = "buttonEditPoint";
            this.buttonEditPoint.Size = new System.Drawing.Size(29, 27);
            this.buttonEditPoint.TabIndex = 4;
            this.buttonEditPoint.UseVisualStyleBackColor = true;
            this.buttonEditPoint.Click += new System.EventHandler(this.buttonEditPoint_Click);
            // 
            // buttonDeletePoint
            // 
            this.buttonDeletePoint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonDeletePoint.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDeletePoint.BackgroundImage")));
            this.buttonDeletePoint.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonDeletePoint.Location = new System.Drawing.Point(226, 239);
            this.buttonDeletePoint.Name = "buttonDeletePoint";
            this.buttonDeletePoint.Size = new System.Drawing.Size(29, 27);
            this.buttonDeletePoint.TabIndex = 3;
            this.buttonDeletePoint.UseVisualStyleBackColor = true;
            this.buttonDeletePoint.Click += new System.EventHandler(this.buttonDeletePoint_Click);
            // 
            // buttonAddPoint
            // 
            this.buttonAddPoint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAddPoint.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAddPoint.BackgroundImage")));
            this.buttonAddPoint.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonAddPoint.Location = new System.Drawing.Point(17, 239);
            this.buttonAddPoint.Name = "buttonAddPoint";
            this.buttonAddPoint.Size = new System.Drawing.Size(29, 27);
            this.buttonAddPoint.TabIndex = 1;
            this.buttonAddPoint.UseVisualStyleBackColor = true;
            this.buttonAddPoint.Click += new System.EventHandler(this.buttonAddPoint_Click);
            // 
            // dataGridViewPoints
            // 
            this.dataGridViewPoints.AllowUserToAddRows = false;
            this.dataGridViewPoints.AllowUserToDeleteRows = false;
            this.dataGridViewPoints.AllowUserToResizeRows = false;
            this.dataGridViewPoints.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewPoints.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.dataGridViewPoints.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewPoints.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle6;
            this.dataGridViewPoints.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewPoints.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnConsPointNumber,
            this.ColumnConsPointPrefix,
            this.ColumnConsPointName,
            this.ColumnConsPointFromPoint,
            this.ColumnConsPointSide,
            this.ColumnConsPointLenght,
            this.ColumnConsPointParameter,
            this.ColumnConsPointValue,
            this.ColumnConsPointCondition,
            this.ColumnConsPointDraw,
            this.ColumnConsPointLabel,
            this.Column2});
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(162)))), ((int)(((byte)(203)))));
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewPoints.DefaultCellStyle = dataGridViewCellStyle8;
            this.dataGridViewPoints.Location = new System.Drawing.Point(3, 3);
            this.dataGridViewPoints.MultiSelect = false;
            this.dataGridViewPoints.Name = "dataGridViewPoints";
            this.dataGridViewPoints.RowHeadersVisible = false;
            this.dataGridViewPoints.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridViewPoints.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewPoints.Size = new System.Drawing.Size(713, 225);
            this.dataGridViewPoints.TabIndex = 0;
            this.dataGridViewPoints.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewPoints_CellDoubleClick);
            this.dataGridViewPoints.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewPoints_ColumnHeaderMouseClick);
            this.dataGridViewPoints.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewPoints_CurrentCellDirtyStateChanged);
            this.dataGridViewPoints.SelectionChanged += new System.EventHandler(this.dataGridViewSelectedObject_SelectionChanged);
            this.dataGridViewPoints.MouseEnter += new System.EventHandler(this.controlViewMouseEnter_MouseEnter);
            // 
            // ColumnConsPointNumber
            // 
            this.ColumnConsPointNumber.HeaderText = "Nr";
            this.ColumnConsPointNumber.MinimumWidth = 20;
            this.ColumnConsPointNumber.Name = "ColumnConsPointNumber";
            this.ColumnConsPointNumber.ReadOnly = true;
            this.ColumnConsPointNumber.Width = 43;
            // 
            // ColumnConsPointPrefix
            // 
            this.ColumnConsPointPrefix.FillWeight = 20F;
            this.ColumnConsPointPrefix.HeaderText = "Prefix";
            this.ColumnConsPointPrefix.MinimumWidth = 32;
            this.ColumnConsPointPrefix.Name = "ColumnConsPointPrefix";
            this.ColumnConsPointPrefix.ReadOnly = true;
            this.ColumnConsPointPrefix.Width = 58;
            // 
            // ColumnConsPointName
            // 
            this.ColumnConsPointName.FillWeight = 30F;
            this.ColumnConsPointName.HeaderText = "Name";
            this.ColumnConsPointName.Name = "ColumnConsPointName";
            this.ColumnConsPointName.ReadOnly = true;
            this.ColumnConsPointName.Width = 60;
            // 
            // ColumnConsPointFromPoint
            // 
            this.ColumnConsPointFromPoint.FillWeight = 30F;
            this.ColumnConsPointFromPoint.HeaderText = "From point";
            this.ColumnConsPointFromPoint.Name = "ColumnConsPointFromPoint";
            this.ColumnConsPointFromPoint.ReadOnly = true;
            this.ColumnConsPointFromPoint.Width = 81;
            // 
            // ColumnConsPointSide
            // 
            this.ColumnConsPointSide.HeaderText = "+/- side";
            this.ColumnConsPointSide.Name = "ColumnConsPointSide";
            this.ColumnConsPointSide.ReadOnly = true;
            this.ColumnConsPointSide.Width = 68;
            // 
            // ColumnConsPointLenght
            // 
            this.ColumnConsPointLenght.HeaderText = "Lenght T/F";
            this.ColumnConsPointLenght.Name = "ColumnConsPointLenght";
            this.ColumnConsPointLenght.ReadOnly = true;
            this.ColumnConsPointLenght.Width = 86;
            // 
            // ColumnConsPointParameter
            // 
            this.ColumnConsPointParameter.HeaderText = "Parameters";
            this.ColumnConsPointParameter.Name = "ColumnConsPointParameter";
            this.ColumnConsPointParameter.ReadOnly = true;
            this.ColumnConsPointParameter.Width = 85;
            // 
            // ColumnConsPointValue
            // 
            this.ColumnConsPointValue.HeaderText = "Value T/F";
            this.ColumnConsPointValue.Name = "ColumnConsPointValue";
            this.ColumnConsPointValue.ReadOnly = true;
            this.ColumnConsPointValue.Width = 80;
            // 
            // ColumnConsPointCondition
            // 
            this.ColumnConsPointCondition.FillWeight = 30F;
            this.ColumnConsPointCondition.HeaderText = "Condition";
            this.ColumnConsPointCondition.Name = "ColumnConsPointCondition";
            this.ColumnConsPointCondition.ReadOnly = true;
            this.ColumnConsPointCondition.Width = 76;
            // 
            // ColumnConsPointDraw
            // 
            this.ColumnConsPointDraw.HeaderText = "Draw";
            this.ColumnConsPointDraw.Name = "ColumnConsPointDraw";
            this.ColumnConsPointDraw.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnConsPointDraw.Width = 38;
            // 
            // ColumnConsPointLabel
            // 
            this.ColumnConsPointLabel.HeaderText = "Label";
            this.ColumnConsPointLabel.Name = "ColumnConsPointLabel";
            this.ColumnConsPointLabel.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnConsPointLabel.Width = 39;
            // 
            // Column2
            // 
            this.Column2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column2.HeaderText = "";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // tabPageLines
            // 
            this.tabPageLines.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.tabPageLines.Controls.Add(this.buttonDuplicateLine);
            this.tabPageLines.Controls.Add(this.buttonDeleteAllLines);
            this.tabPageLines.Controls.Add(this.buttonDeleteLine);
            this.tabPageLines.Controls.Add(this.buttonAddLine);
            this.tabPageLines.Controls.Add(this.dataGridViewLines);
            this.tabPageLines.Location = new System.Drawing.Point(4, 25);
            this.tabPageLines.Name = "tabPageLines";
            this.tabPageLines.Size = new System.Drawing.Size(730, 272);
            this.tabPageLines.TabIndex = 5;
            this.tabPageLines.Text = "Lines";
            // 
            // buttonDuplicateLine
            // 
            this.buttonDuplicateLine.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonDuplicateLine.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDuplicateLine.BackgroundImage")));
            this.buttonDuplicateLine.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonDuplicateLine.Location = new System.Drawing.Point(61, 239);
            this.buttonDuplicateLine.Name = "buttonDuplicateLine";
            this.buttonDuplicateLine.Size = new System.Drawing.Size(29, 27);
            this.buttonDuplicateLine.TabIndex = 8;
            this.buttonDuplicateLine.UseVisualStyleBackColor = true;
            this.buttonDuplicateLine.Click += new System.EventHandler(this.buttonDuplicateLine_Click);
            // 
            // buttonDeleteAllLines
            // 
            this.buttonDeleteAllLines.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDeleteAllLines.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDeleteAllLines.BackgroundImage")));
            this.buttonDeleteAllLines.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonDeleteAllLines.Location = new System.Drawing.Point(687, 239);
            this.buttonDeleteAllLines.Name = "buttonDeleteAllLines";
            this.buttonDeleteAllLines.Size = new System.Drawing.Size(29, 27);
            this.buttonDeleteAllLines.TabIndex = 6;
            this.buttonDeleteAllLines.UseVisualStyleBackColor = true;
            this.buttonDeleteAllLines.Click += new System.EventHandler(this.buttonDeleteAllLines_Click);
            // 
            // buttonDeleteLine
            // 
            this.buttonDeleteLine.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonDeleteLine.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDeleteLine.BackgroundImage")));
            this.buttonDeleteLine.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonDeleteLine.Location = new System.Drawing.Point(226, 239);
            this.buttonDeleteLine.Name = "buttonDeleteLine";
            this.buttonDeleteLine.Size = new System.Drawing.Size(29, 27);
            this.buttonDeleteLine.TabIndex = 2;
            this.buttonDeleteLine.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonDeleteLine.UseVisualStyleBackColor = true;
            this.buttonDeleteLine.Click += new System.EventHandler(this.buttonDeleteLine_Click);
            // 
            // buttonAddLine
            // 
            this.buttonAddLine.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAddLine.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAddLine.BackgroundImage")));
            this.buttonAddLine.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonAddLine.Location = new System.Drawing.Point(17, 239);
            this.buttonAddLine.Name = "buttonAddLine";
            this.buttonAddLine.Size = new System.Drawing.Size(29, 27);
            this.buttonAddLine.TabIndex = 1;
            this.buttonAddLine.UseVisualStyleBackColor = true;
            this.buttonAddLine.Click += new System.EventHandler(this.buttonAddLine_Click);
            // 
            // dataGridViewLines
            // 
            this.dataGridViewLines.AllowUserToAddRows = false;
            this.dataGridViewLines.AllowUserToDeleteRows = false;
            this.dataGridViewLines.AllowUserToResizeRows = false;
            this.dataGridViewLines.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewLines.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.dataGridViewLines.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle10.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle10.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle10.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle10.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle10.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewLines.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle10;
            this.dataGridViewLines.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewLines.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnConsLineNumber,
            this.ColumnConsLineName,
            this.ColumnConsLineFrom,
            this.ColumnConsLineSide,
            this.ColumnConsLineTo,
            this.ColumnConsLineLenght,
            this.ColumnConsLineAngle,
            this.ColumnConsLineDraw,
            this.ColumnConsLineLabel,
            this.Column3});
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle11.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle11.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle11.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(162)))), ((int)(((byte)(203)))));
            dataGridViewCellStyle11.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle11.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewLines.DefaultCellStyle = dataGridViewCellStyle11;
            this.dataGridViewLines.Location = new System.Drawing.Point(3, 3);
            this.dataGridViewLines.MultiSelect = false;
            this.dataGridViewLines.Name = "dataGridViewLines";
            this.dataGridViewLines.RowHeadersVisible = false;
            this.dataGridViewLines.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridViewLines.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewLines.Size = new System.Drawing.Size(529, 225);
            this.dataGridViewLines.TabIndex = 0;
            this.dataGridViewLines.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewLines_CellDoubleClick);
            this.dataGridViewLines.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewLines_ColumnHeaderMouseClick);
            this.dataGridViewLines.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewLines_CurrentCellDirtyStateChanged);
            this.dataGridViewLines.SelectionChanged += new System.EventHandler(this.dataGridViewSelectedObject_SelectionChanged);
            this.dataGridViewLines.MouseEnter += new System.EventHandler(this.controlViewMouseEnter_MouseEnter);
            // 
            // ColumnConsLineNumber
            // 
            this.ColumnConsLineNumber.HeaderText = "Nr";
            this.ColumnConsLineNumber.Name = "ColumnConsLineNumber";
            this.ColumnConsLineNumber.ReadOnly = true;
            this.ColumnConsLineNumber.Width = 43;
            // 
            // ColumnConsLineName
            // 
            this.ColumnConsLineName.HeaderText = "Name";
            this.ColumnConsLineName.Name = "ColumnConsLineName";
            this.ColumnConsLineName.ReadOnly = true;
            this.ColumnConsLineName.Width = 60;
            // 
            // ColumnConsLineFrom
            // 
            this.ColumnConsLineFrom.HeaderText = "From";
            this.ColumnConsLineFrom.Name = "ColumnConsLineFrom";
            this.ColumnConsLineFrom.ReadOnly = true;
            this.ColumnConsLineFrom.Width = 55;
            // 
            // ColumnConsLineSide
            // 
            this.ColumnConsLineSide.HeaderText = "+/- side";
            this.ColumnConsLineSide.Name = "ColumnConsLineSide";
            this.ColumnConsLineSide.ReadOnly = true;
            this.ColumnConsLineSide.Width = 68;
            // 
            // ColumnConsLineTo
            // 
            this.ColumnConsLineTo.HeaderText = "To";
            this.ColumnConsLineTo.Name = "ColumnConsLineTo";
            this.ColumnConsLineTo.ReadOnly = true;
            this.ColumnConsLineTo.Width = 45;
            // 
            // ColumnConsLineLenght
            // 
            this.ColumnConsLineLenght.HeaderText = "Lenght";
            this.ColumnConsLineLenght.Name = "ColumnConsLineLenght";
            this.ColumnConsLineLenght.ReadOnly = true;
            this.ColumnConsLineLenght.Width = 65;
            // 
            // ColumnConsLineAngle
            // 
            this.ColumnConsLineAngle.HeaderText = "Angle";
            this.ColumnConsLineAngle.Name = "ColumnConsLineAngle";
            this.ColumnConsLineAngle.ReadOnly = true;
            this.ColumnConsLineAngle.Width = 59;
            // 
            // ColumnConsLineDraw
            // 
            this.ColumnConsLineDraw.HeaderText = "Draw";
            this.ColumnConsLineDraw.Name = "ColumnConsLineDraw";
            this.ColumnConsLineDraw.Width = 38;
            // 
            // ColumnConsLineLabel
            // 
            this.ColumnConsLineLabel.HeaderText = "Label";
            this.ColumnConsLineLabel.Name = "ColumnConsLineLabel";
            this.ColumnConsLineLabel.Width = 39;
            // 
            // Column3
            // 
            this.Column3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column3.HeaderText = "";
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            // 
            // tabPageArcs
            // 
            this.tabPageArcs.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.tabPageArcs.Controls.Add(this.buttonDeleteAllArcs);
            this.tabPageArcs.Controls.Add(this.buttonDuplicateArc);
            this.tabPageArcs.Controls.Add(this.buttonEditArc);
            this.tabPageArcs.Controls.Add(this.buttonDeleteArc);
            this.tabPageArcs.Controls.Add(this.buttonAddArc);
            this.tabPageArcs.Controls.Add(this.dataGridViewArcs);
            this.tabPageArcs.Location = new System.Drawing.Point(4, 25);
            this.tabPageArcs.Name = "tabPageArcs";
            this.tabPageArcs.Size = new System.Drawing.Size(730, 272);
            this.tabPageArcs.TabIndex = 2;
            this.tabPageArcs.Text = "Arcs";
            // 
            // buttonDeleteAllArcs
            // 
            this.buttonDeleteAllArcs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDeleteAllArcs.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDeleteAllArcs.BackgroundImage")));
            this.buttonDeleteAllArcs.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonDeleteAllArcs.Location = new System.Drawing.Point(687, 239);
            this.buttonDeleteAllArcs.Name = "buttonDeleteAllArcs";
            this.buttonDeleteAllArcs.Size = new System.Drawing.Size(29, 27);
            this.buttonDeleteAllArcs.TabIndex = 6;
            this.buttonDeleteAllArcs.UseVisualStyleBackColor = true;
            this.buttonDeleteAllArcs.Click += new System.EventHandler(this.buttonDeleteAllArcs_Click);
            // 
            // buttonDuplicateArc
            // 
            this.buttonDuplicateArc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonDuplicateArc.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDuplicateArc.BackgroundImage")));
            this.buttonDuplicateArc.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonDuplicateArc.Location = new System.Drawing.Point(61, 239);
            this.buttonDuplicateArc.Name = "buttonDuplicateArc";
            this.buttonDuplicateArc.Size = new System.Drawing.Size(29, 27);
            this.buttonDuplicateArc.TabIndex = 5;
            this.buttonDuplicateArc.UseVisualStyleBackColor = true;
            this.buttonDuplicateArc.Click += new System.EventHandler(this.buttonDuplicateArc_Click);
            // 
            // buttonEditArc
            // 
            this.buttonEditArc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonEditArc.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonEditArc.BackgroundImage")));
            this.buttonEditArc.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonEditArc.Location = new System.Drawing.Point(181, 239);
            this.buttonEditArc.Name = "buttonEditArc";
            this.buttonEditArc.Size = new System.Drawing.Size(29, 27);
            this.buttonEditArc.TabIndex = 4;
            this.buttonEditArc.UseVisualStyleBackColor = true;
            this.buttonEditArc.Click += new System.EventHandler(this.buttonEditArc_Click);
            // 
            // buttonDeleteArc
            // 
            this.buttonDeleteArc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonDeleteArc.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDeleteArc.BackgroundImage")));
            this.buttonDeleteArc.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonDeleteArc.Location = new System.Drawing.Point(226, 239);
            this.buttonDeleteArc.Name = "buttonDeleteArc";
            this.buttonDeleteArc.Size = new System.Drawing.Size(29, 27);
            this.buttonDeleteArc.TabIndex = 2;
            this.buttonDeleteArc.UseVisualStyleBackColor = true;
            this.buttonDeleteArc.Click += new System.EventHandler(this.buttonDeleteArc_Click);
            // 
            // buttonAddArc
            // 
            this.buttonAddArc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAddArc.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAddArc.BackgroundImage")));
            this.buttonAddArc.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonAddArc.Location = new System.Drawing.Point(17, 239);
            this.buttonAddArc.Name = "buttonAddArc";
            this.buttonAddArc.Size = new System.Drawing.Size(29, 27);
            this.buttonAddArc.TabIndex = 1;
            this.buttonAddArc.UseVisualStyleBackColor = true;
            this.buttonAddArc.Click += new System.EventHandler(this.buttonAddArc_Click);
            // 
            // dataGridViewArcs
            // 
            this.dataGridViewArcs.AllowUserToAddRows = false;
            this.dataGridViewArcs.AllowUserToDeleteRows = false;
            this.dataGridViewArcs.AllowUserToResizeColumns = false;
            this.dataGridViewArcs.AllowUserToResizeRows = false;
            this.dataGridViewArcs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewArcs.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridViewArcs.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle13.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle13.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle13.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle13.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle13.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewArcs.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle13;
            this.dataGridViewArcs.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewArcs.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnConsArcNumber,
            this.ColumnConsArcPrefix,
            this.ColumnConsArcName,
            this.ColumnConsArcNumberOfPoints,
            this.ColumnConsArcSide,
            this.ColumnConsArcStartPoint,
            this.ColumnConsArcLenght,
            this.ColumnConsArcParameterType,
            this.ColumnConsArcParameter,
            this.ColumnConsArcDraw,
            this.ColumnConsArcLabel,
            this.Column4});
            dataGridViewCellStyle15.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle15.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle15.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle15.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle15.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(162)))), ((int)(((byte)(203)))));
            dataGridViewCellStyle15.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle15.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewArcs.DefaultCellStyle = dataGridViewCellStyle15;
            this.dataGridViewArcs.Location = new System.Drawing.Point(3, 3);
            this.dataGridViewArcs.MultiSelect = false;
            this.dataGridViewArcs.Name = "dataGridViewArcs";
            this.dataGridViewArcs.RowHeadersVisible = false;
            this.dataGridViewArcs.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridViewArcs.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewArcs.Size = new System.Drawing.Size(655, 225);
            this.dataGridViewArcs.TabIndex = 0;
            this.dataGridViewArcs.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewArcs_CellDoubleClick);
            this.dataGridViewArcs.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewArcs_ColumnHeaderMouseClick);
            this.dataGridViewArcs.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewArcs_CurrentCellDirtyStateChanged);
            this.dataGridViewArcs.SelectionChanged += new System.EventHandler(this.dataGridViewSelectedObject_SelectionChanged);
            this.dataGridViewArcs.MouseEnter += new System.EventHandler(this.controlViewMouseEnter_MouseEnter);
            // 
            // ColumnConsArcNumber
            // 
            this.ColumnConsArcNumber.HeaderText = "Nr";
            this.ColumnConsArcNumber.Name = "ColumnConsArcNumber";
            this.ColumnConsArcNumber.ReadOnly = true;
            this.ColumnConsArcNumber.Width = 43;
            // 
            // ColumnConsArcPrefix
            // 
            this.ColumnConsArcPrefix.HeaderText = "Prefix";
            this.ColumnConsArcPrefix.Name = "ColumnConsArcPrefix";
            this.ColumnConsArcPrefix.ReadOnly = true;
            this.ColumnConsArcPrefix.Width = 58;
            // 
            // ColumnConsArcName
            // 
            this.ColumnConsArcName.HeaderText = "Name";
            this.ColumnConsArcName.Name = "ColumnConsArcName";
            this.ColumnConsArcName.ReadOnly = true;
            this.ColumnConsArcName.Width = 60;
            // 
            // ColumnConsArcNumberOfPoints
            // 
            this.ColumnConsArcNumberOfPoints.HeaderText = "Points Nr";
            this.ColumnConsArcNumberOfPoints.Name = "ColumnConsArcNumberOfPoints";
            this.ColumnConsArcNumberOfPoints.ReadOnly = true;
            this.ColumnConsArcNumberOfPoints.Width = 69;
            // 
            // ColumnConsArcSide
            // 
            this.ColumnConsArcSide.HeaderText = "+/- side";
            this.ColumnConsArcSide.Name = "ColumnConsArcSide";
            this.ColumnConsArcSide.ReadOnly = true;
            this.ColumnConsArcSide.Width = 63;
            // 
            // ColumnConsArcStartPoint
            // 
            this.ColumnConsArcStartPoint.HeaderText = "Start Point";
            this.ColumnConsArcStartPoint.Name = "ColumnConsArcStartPoint";
            this.ColumnConsArcStartPoint.ReadOnly = true;
            this.ColumnConsArcStartPoint.Width = 75;
            // 
            // ColumnConsArcLenght
            // 
            this.ColumnConsArcLenght.HeaderText = "Lenght";
            this.ColumnConsArcLenght.Name = "ColumnConsArcLenght";
            this.ColumnConsArcLenght.ReadOnly = true;
            this.ColumnConsArcLenght.Width = 65;
            // 
            // ColumnConsArcParameterType
            // 
            this.ColumnConsArcParameterType.HeaderText = "Parameter type";
            this.ColumnConsArcParameterType.Name = "ColumnConsArcParameterType";
            this.ColumnConsArcParameterType.ReadOnly = true;
            this.ColumnConsArcParameterType.Width = 95;
            // 
            // ColumnConsArcParameter
            // 
            this.ColumnConsArcParameter.HeaderText = "Parameters";
            this.ColumnConsArcParameter.Name = "ColumnConsArcParameter";
            this.ColumnConsArcParameter.ReadOnly = true;
            this.ColumnConsArcParameter.Width = 85;
            // 
            // ColumnConsArcDraw
            // 
            this.ColumnConsArcDraw.HeaderText = "Draw";
            this.ColumnConsArcDraw.Name = "ColumnConsArcDraw";
            this.ColumnConsArcDraw.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColumnConsArcDraw.Width = 38;
            // 
            // ColumnConsArcLabel
            // 
            this.ColumnConsArcLabel.HeaderText = "Label";
            this.ColumnConsArcLabel.Name = "ColumnConsArcLabel";
            this.ColumnConsArcLabel.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColumnConsArcLabel.Width = 39;
            // 
            // Column4
            // 
            this.Column4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column4.HeaderText = "";
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            // 
            // tabPagePolylines
            // 
            this.tabPagePolylines.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.tabPagePolylines.Controls.Add(this.buttonApplyAllPolylines);
            this.tabPagePolylines.Controls.Add(this.buttonEditPolyline);
            this.tabPagePolylines.Controls.Add(this.buttonApplyPolyline);
            this.tabPagePolylines.Controls.Add(this.buttonDeleteAllPolylines);
            this.tabPagePolylines.Controls.Add(this.buttonDeletePolyline);
            this.tabPagePolylines.Controls.Add(this.buttonAddPolyline);
            this.tabPagePolylines.Controls.Add(this.dataGridViewPolylines);
            this.tabPagePolylines.Location = new System.Drawing.Point(4, 25);
            this.tabPagePolylines.Name = "tabPagePolylines";
            this.tabPagePolylines.Size = new System.Drawing.Size(730, 272);
            this.tabPagePolylines.TabIndex = 3;
            this.tabPagePolylines.Text = "Polylines";
            // 
            // buttonApplyAllPolylines
            // 
            this.buttonApplyAllPolylines.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonApplyAllPolylines.Location = new System.Drawing.Point(633, 97);
            this.buttonApplyAllPolylines.Name = "buttonApplyAllPolylines";
            this.buttonApplyAllPolylines.Size = new System.Drawing.Size(88, 23);
            this.buttonApplyAllPolylines.TabIndex = 6;
            this.buttonApplyAllPolylines.Text = "Apply all ";
            this.buttonApplyAllPolylines.UseVisualStyleBackColor = true;
            this.buttonApplyAllPolylines.Click += new System.EventHandler(this.buttonApplyAllPolylines_Click);
            // 
            // buttonEditPolyline
            // 
            this.buttonEditPolyline.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonEditPolyline.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonEditPolyline.BackgroundImage")));
            this.buttonEditPolyline.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonEditPolyline.Location = new System.Drawing.Point(181, 239);
            this.buttonEditPolyline.Name = "buttonEditPolyline";
            this.buttonEditPolyline.Size = new System.Drawing.Size(29, 27);
            this.buttonEditPolyline.TabIndex = 5;
            this.buttonEditPolyline.UseVisualStyleBackColor = true;
            this.buttonEditPolyline.Click += new System.EventHandler(this.buttonEditPolyline_Click);
            // 
            // buttonApplyPolyline
            // 
            this.buttonApplyPolyline.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonApplyPolyline.Location = new System.Drawing.Point(627, 47);
            this.buttonApplyPolyline.Name = "buttonApplyPolyline";
            this.buttonApplyPolyline.Size = new System.Drawing.Size(100, 23);
            this.buttonApplyPolyline.TabIndex = 4;
            this.buttonApplyPolyline.Text = "Apply selected";
            this.buttonApplyPolyline.UseVisualStyleBackColor = true;
            this.buttonApplyPolyline.Click += new System.EventHandler(this.buttonApplyPolyline_Click);
            // 
            // buttonDeleteAllPolylines
            // 
            this.buttonDeleteAllPolylines.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDeleteAllPolylines.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDeleteAllPolylines.BackgroundImage")));
            this.buttonDeleteAllPolylines.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonDeleteAllPolylines.Location = new System.Drawing.Point(687, 239);
            this.buttonDeleteAllPolylines.Name = "buttonDeleteAllPolylines";
            this.buttonDeleteAllPolylines.Size = new System.Drawing.Size(29, 27);
            this.buttonDeleteAllPolylines.TabIndex = 3;
            this.buttonDeleteAllPolylines.UseVisualStyleBackColor = true;
            this.buttonDeleteAllPolylines.Click += new System.EventHandler(this.buttonDeleteAllPolylines_Click);
            // 
            // buttonDeletePolyline
            // 
            this.buttonDeletePolyline.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonDeletePolyline.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDeletePolyline.BackgroundImage")));
            this.buttonDeletePolyline.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonDeletePolyline.Location = new System.Drawing.Point(226, 239);
            this.buttonDeletePolyline.Name = "buttonDeletePolyline";
            this.buttonDeletePolyline.Size = new System.Drawing.Size(29, 27);
            this.buttonDeletePolyline.TabIndex = 2;
            this.buttonDeletePolyline.UseVisualStyleBackColor = true;
            this.buttonDeletePolyline.Click += new System.EventHandler(this.buttonDeletePolyline_Click);
            // 
            // buttonAddPolyline
            // 
            this.buttonAddPolyline.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAddPolyline.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAddPolyline.BackgroundImage")));
            this.buttonAddPolyline.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonAddPolyline.Location = new System.Drawing.Point(17, 239);
            this.buttonAddPolyline.Name = "buttonAddPolyline";
            this.buttonAddPolyline.Size = new System.Drawing.Size(29, 27);
            this.buttonAddPolyline.TabIndex = 1;
            this.buttonAddPolyline.UseVisualStyleBackColor = true;
            this.buttonAddPolyline.Click += new System.EventHandler(this.buttonAddPolyline_Click);
            // 
            // dataGridViewPolylines
            // 
            this.dataGridViewPolylines.AllowUserToAddRows = false;
            this.dataGridViewPolylines.AllowUserToDeleteRows = false;
            this.dataGridViewPolylines.AllowUserToResizeColumns = false;
            this.dataGridViewPolylines.AllowUserToResizeRows = false;
            this.dataGridViewPolylines.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewPolylines.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridViewPolylines.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            this.dataGridViewPolylines.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle18.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle18.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle18.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle18.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle18.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle18.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle18.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewPolylines.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle18;
            this.dataGridViewPolylines.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewPolylines.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnConsPolylineNumber,
            this.ColumnConsPolylineTerrainLevel,
            this.ColumnConsPolylineName,
            this.ColumnConsPolylineObjects,
            this.ColumnConsPolylineDraw,
            this.ColumnConsPolylineLabel});
            dataGridViewCellStyle20.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle20.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle20.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle20.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle20.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(162)))), ((int)(((byte)(203)))));
            dataGridViewCellStyle20.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle20.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewPolylines.DefaultCellStyle = dataGridViewCellStyle20;
            this.dataGridViewPolylines.Location = new System.Drawing.Point(3, 3);
            this.dataGridViewPolylines.Name = "dataGridViewPolylines";
            this.dataGridViewPolylines.RowHeadersVisible = false;
            this.dataGridViewPolylines.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridViewPolylines.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewPolylines.Size = new System.Drawing.Size(616, 225);
            this.dataGridViewPolylines.TabIndex = 0;
            this.dataGridViewPolylines.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewPolylines_CellDoubleClick);
            this.dataGridViewPolylines.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewPolylines_ColumnHeaderMouseClick);
            this.dataGridViewPolylines.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewPolylines_CurrentCellDirtyStateChanged);
            this.dataGridViewPolylines.SelectionChanged += new System.EventHandler(this.dataGridViewSelectedObject_SelectionChanged);
            this.dataGridViewPolylines.MouseEnter += new System.EventHandler(this.controlViewMouseEnter_MouseEnter);
            // 
            // ColumnConsPolylineNumber
            // 
            this.ColumnConsPolylineNumber.HeaderText = "Nr";
            this.ColumnConsPolylineNumber.Name = "ColumnConsPolylineNumber";
            this.ColumnConsPolylineNumber.ReadOnly = true;
            this.ColumnConsPolylineNumber.Width = 43;
            // 
            // ColumnConsPolylineTerrainLevel
            // 
            this.ColumnConsPolylineTerrainLevel.HeaderText = "Level";
            this.ColumnConsPolylineTerrainLevel.Name = "ColumnConsPolylineTerrainLevel";
            this.ColumnConsPolylineTerrainLevel.ReadOnly = true;
            this.ColumnConsPolylineTerrainLevel.Width = 58;
            // 
            // ColumnConsPolylineName
            // 
            this.ColumnConsPolylineName.HeaderText = "Name";
            this.ColumnConsPolylineName.Name = "ColumnConsPolylineName";
            this.ColumnConsPolylineName.ReadOnly = true;
            this.ColumnConsPolylineName.Width = 60;
            // 
            // ColumnConsPolylineObjects
            // 
            this.ColumnConsPolylineObjects.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnConsPolylineObjects.HeaderText = "Objects in polyline (Points, lines and arcs)";
            this.ColumnConsPolylineObjects.Name = "ColumnConsPolylineObjects";
            this.ColumnConsPolylineObjects.ReadOnly = true;
            // 
            // ColumnConsPolylineDraw
            // 
            this.ColumnConsPolylineDraw.HeaderText = "Draw";
            this.ColumnConsPolylineDraw.Name = "ColumnConsPolylineDraw";
            this.ColumnConsPolylineDraw.Width = 38;
            // 
            // ColumnConsPolylineLabel
            // 
            this.ColumnConsPolylineLabel.HeaderText = "Label";
            this.ColumnConsPolylineLabel.Name = "ColumnConsPolylineLabel";
            this.ColumnConsPolylineLabel.Width = 39;
            // 
            // tabPageConditions
            // 
            this.tabPageConditions.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.tabPageConditions.Controls.Add(this.buttonDuplicateCondition);
            this.tabPageConditions.Controls.Add(this.buttonClearConditions);
            this.tabPageConditions.Controls.Add(this.buttonSelectStationsWithConditions);
            this.tabPageConditions.Controls.Add(this.buttonSelectStationsT);
            this.tabPageConditions.Controls.Add(this.buttonSelectStationsF);
            this.tabPageConditions.Controls.Add(this.buttonDeleteCondition);
            this.tabPageConditions.Controls.Add(this.buttonEditCondition);
            this.tabPageConditions.Controls.Add(this.buttonAddCondition);
            this.tabPageConditions.Controls.Add(this.dataGridViewConditions);
            this.tabPageConditions.Location = new System.Drawing.Point(4, 25);
            this.tabPageConditions.Name = "tabPageConditions";
            this.tabPageConditions.Size = new System.Drawing.Size(730, 272);
            this.tabPageConditions.TabIndex = 4;
            this.tabPageConditions.Text = "Conditions";
            // 
            // buttonDuplicateCondition
            // 
            this.buttonDuplicateCondition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonDuplicateCondition.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDuplicateCondition.BackgroundImage")));
            this.buttonDuplicateCondition.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonDuplicateCondition.Location = new System.Drawing.Point(61, 239);
            this.buttonDuplicateCondition.Name = "buttonDuplicateCondition";
            this.buttonDuplicateCondition.Size = new System.Drawing.Size(29, 27);
            this.buttonDuplicateCondition.TabIndex = 14;
            this.buttonDuplicateCondition.UseVisualStyleBackColor = true;
            this.buttonDuplicateCondition.Click += new System.EventHandler(this.buttonDuplicateCondition_Click);
            // 
            // buttonClearConditions
            // 
            this.buttonClearConditions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClearConditions.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonClearConditions.BackgroundImage")));
            this.buttonClearConditions.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonClearConditions.Location = new System.Drawing.Point(687, 239);
            this.buttonClearConditions.Name = "buttonClearConditions";
            this.buttonClearConditions.Size = new System.Drawing.Size(29, 27);
            this.buttonClearConditions.TabIndex = 13;
            this.buttonClearConditions.UseVisualStyleBackColor = true;
            this.buttonClearConditions.Click += new System.EventHandler(this.buttonClearConditions_Click);
            // 
            // buttonSelectStationsWithConditions
            // 
            this.buttonSelectStationsWithConditions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelectStationsWithConditions.Location = new System.Drawing.Point(596, 20);
            this.buttonSelectStationsWithConditions.Name = "buttonSelectStationsWithConditions";
            this.buttonSelectStationsWithConditions.Size = new System.Drawing.Size(117, 49);
            this.buttonSelectStationsWithConditions.TabIndex = 12;
            this.buttonSelectStationsWithConditions.Text = "Stations with condition";
            this.buttonSelectStationsWithConditions.UseVisualStyleBackColor = true;
            this.buttonSelectStationsWithConditions.Visible = false;
            // 
            // buttonSelectStationsT
            // 
            this.buttonSelectStationsT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelectStationsT.Location = new System.Drawing.Point(616, 94);
            this.buttonSelectStationsT.Name = "buttonSelectStationsT";
            this.buttonSelectStationsT.Size = new System.Drawing.Size(97, 45);
            this.buttonSelectStationsT.TabIndex = 5;
            this.buttonSelectStationsT.Text = "Stations TRUE";
            this.buttonSelectStationsT.UseVisualStyleBackColor = true;
            this.buttonSelectStationsT.Click += new System.EventHandler(this.buttonSelectStationsT_Click);
            // 
            // buttonSelectStationsF
            // 
            this.buttonSelectStationsF.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelectStationsF.Location = new System.Drawing.Point(616, 148);
            this.buttonSelectStationsF.Name = "buttonSelectStationsF";
            this.buttonSelectStationsF.Size = new System.Drawing.Size(97, 45);
            this.buttonSelectStationsF.TabIndex = 4;
            this.buttonSelectStationsF.Text = "Stations FALSE";
            this.buttonSelectStationsF.UseVisualStyleBackColor = true;
            this.buttonSelectStationsF.Click += new System.EventHandler(this.buttonSelectStationsF_Click);
            // 
            // buttonDeleteCondition
            // 
            this.buttonDeleteCondition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonDeleteCondition.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDeleteCondition.BackgroundImage")));
            this.buttonDeleteCondition.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonDeleteCondition.Location = new System.Drawing.Point(226, 239);
            this.buttonDeleteCondition.Name = "buttonDeleteCondition";
            this.buttonDeleteCondition.Size = new System.Drawing.Size(29, 27);
            this.buttonDeleteCondition.TabIndex = 3;
            this.buttonDeleteCondition.UseVisualStyleBackColor = true;
            this.buttonDeleteCondition.Click += new System.EventHandler(this.buttonDeleteCondition_Click);
            // 
            // buttonEditCondition
            // 
            this.buttonEditCondition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonEditCondition.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonEditCondition.BackgroundImage")));
            this.buttonEditCondition.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonEditCondition.Location = new System.Drawing.Point(181, 239);
            this.buttonEditCondition.Name = "buttonEditCondition";
            this.buttonEditCondition.Size = new System.Drawing.Size(29, 27);
            this.buttonEditCondition.TabIndex = 2;
            this.buttonEditCondition.UseVisualStyleBackColor = true;
            this.buttonEditCondition.Click += new System.EventHandler(this.buttonEditCondition_Click);
            // 
            // buttonAddCondition
            // 
            this.buttonAddCondition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAddCondition.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAddCondition.BackgroundImage")));
            this.buttonAddCondition.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonAddCondition.Location = new System.Drawing.Point(17, 239);
            this.buttonAddCondition.Name = "buttonAddCondition";
            this.buttonAddCondition.Size = new System.Drawing.Size(29, 27);
            this.buttonAddCondition.TabIndex = 1;
            this.buttonAddCondition.UseVisualStyleBackColor = true;
            this.buttonAddCondition.Click += new System.EventHandler(this.buttonAddCondition_Click);
            // 
            // dataGridViewConditions
            // 
            this.dataGridViewConditions.AllowUserToAddRows = false;
            this.dataGridViewConditions.AllowUserToDeleteRows = false;
            this.dataGridViewConditions.AllowUserToResizeRows = false;
            this.dataGridViewConditions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewConditions.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridViewConditions.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle21.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle21.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle21.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle21.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle21.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle21.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle21.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewConditions.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle21;
            this.dataGridViewConditions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewConditions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnConsConditionsNumber,
            this.ColumnConsConditionsName,
            this.ColumnConsConditionsParameter,
            this.ColumnConsConditionsPoint1,
            this.ColumnConsConditionsOperation,
            this.ColumnConsConditionsPoint2,
            this.ColumnConsConditionsSide,
            this.Column7});
            dataGridViewCellStyle23.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle23.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle23.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle23.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle23.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(162)))), ((int)(((byte)(203)))));
            dataGridViewCellStyle23.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle23.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewConditions.DefaultCellStyle = dataGridViewCellStyle23;
            this.dataGridViewConditions.Location = new System.Drawing.Point(3, 3);
            this.dataGridViewConditions.MultiSelect = false;
            this.dataGridViewConditions.Name = "dataGridViewConditions";
            this.dataGridViewConditions.ReadOnly = true;
            this.dataGridViewConditions.RowHeadersVisible = false;
            this.dataGridViewConditions.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridViewConditions.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewConditions.Size = new System.Drawing.Size(587, 224);
            this.dataGridViewConditions.TabIndex = 0;
            this.dataGridViewConditions.MouseEnter += new System.EventHandler(this.controlViewMouseEnter_MouseEnter);
            // 
            // ColumnConsConditionsNumber
            // 
            this.ColumnConsConditionsNumber.HeaderText = "Nr";
            this.ColumnConsConditionsNumber.Name = "ColumnConsConditionsNumber";
            this.ColumnConsConditionsNumber.ReadOnly = true;
            this.ColumnConsConditionsNumber.Width = 43;
            // 
            // ColumnConsConditionsName
            // 
            this.ColumnConsConditionsName.HeaderText = "Name";
            this.ColumnConsConditionsName.Name = "ColumnConsConditionsName";
            this.ColumnConsConditionsName.ReadOnly = true;
            this.ColumnConsConditionsName.Width = 60;
            // 
            // ColumnConsConditionsParameter
            // 
            this.ColumnConsConditionsParameter.HeaderText = "Parameter";
            this.ColumnConsConditionsParameter.Name = "ColumnConsConditionsParameter";
            this.ColumnConsConditionsParameter.ReadOnly = true;
            this.ColumnConsConditionsParameter.Width = 80;
            // 
            // ColumnConsConditionsPoint1
            // 
            this.ColumnConsConditionsPoint1.HeaderText = "Point 1";
            this.ColumnConsConditionsPoint1.Name = "ColumnConsConditionsPoint1";
            this.ColumnConsConditionsPoint1.ReadOnly = true;
            this.ColumnConsConditionsPoint1.Width = 65;
            // 
            // ColumnConsConditionsOperation
            // 
            this.ColumnConsConditionsOperation.HeaderText = "Operation";
            this.ColumnConsConditionsOperation.Name = "ColumnConsConditionsOperation";
            this.ColumnConsConditionsOperation.ReadOnly = true;
            this.ColumnConsConditionsOperation.Width = 78;
            // 
            // ColumnConsConditionsPoint2
            // 
            this.ColumnConsConditionsPoint2.HeaderText = "Point 2";
            this.ColumnConsConditionsPoint2.Name = "ColumnConsConditionsPoint2";
            this.ColumnConsConditionsPoint2.ReadOnly = true;
            this.ColumnConsConditionsPoint2.Width = 65;
            // 
            // ColumnConsConditionsSide
            // 
            this.ColumnConsConditionsSide.HeaderText = "Side";
            this.ColumnConsConditionsSide.Name = "ColumnConsConditionsSide";
            this.ColumnConsConditionsSide.ReadOnly = true;
            this.ColumnConsConditionsSide.Width = 53;
            // 
            // Column7
            // 
            this.Column7.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column7.HeaderText = "";
            this.Column7.Name = "Column7";
            this.Column7.ReadOnly = true;
            // 
            // tabPageIntersection
            // 
            this.tabPageIntersection.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.tabPageIntersection.Controls.Add(this.groupBoxIntersectionPointSelection);
            this.tabPageIntersection.Controls.Add(this.buttonDuplicateIntersection);
            this.tabPageIntersection.Controls.Add(this.buttonApplyAllIntersectionPoint);
            this.tabPageIntersection.Controls.Add(this.buttonClearIntersection);
            this.tabPageIntersection.Controls.Add(this.buttonApplyIntersectionPointCurrent);
            this.tabPageIntersection.Controls.Add(this.buttonDeleteIntersectionPoint);
            this.tabPageIntersection.Controls.Add(this.buttonEditIntersectionPoint);
            this.tabPageIntersection.Controls.Add(this.buttonAddIntersectionPoint);
            this.tabPageIntersection.Controls.Add(this.dataGridViewIntersectionPoints);
            this.tabPageIntersection.Location = new System.Drawing.Point(4, 25);
            this.tabPageIntersection.Name = "tabPageIntersection";
            this.tabPageIntersection.Size = new System.Drawing.Size(730, 272);
            this.tabPageIntersection.TabIndex = 7;
            this.tabPageIntersection.Text = "Intersection";
            // 
            // groupBoxIntersectionPointSelection
            // 
            this.groupBoxIntersectionPointSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxIntersectionPointSelection.Controls.Add(this.buttonSelectIntersectionPointNoStations);
            this.groupBoxIntersectionPointSelection.Controls.Add(this.buttonSelectAlternativeIntersectionPointStations);
            this.groupBoxIntersectionPointSelection.Location = new System.Drawing.Point(566, 13);
            this.groupBoxIntersectionPointSelection.Name = "groupBoxIntersectionPointSelection";
            this.groupBoxIntersectionPointSelection.Size = new System.Drawing.Size(161, 95);
            this.groupBoxIntersectionPointSelection.TabIndex = 13;
            this.groupBoxIntersectionPointSelection.TabStop = false;
            this.groupBoxIntersectionPointSelection.Text = "Selection ";
            // 
            // buttonSelectIntersectionPointNoStations
            // 
            this.buttonSelectIntersectionPointNoStations.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelectIntersectionPointNoStations.Location = new System.Drawing.Point(8, 19);
            this.buttonSelectIntersectionPointNoStations.Name = "buttonSelectIntersectionPointNoStations";
            this.buttonSelectIntersectionPointNoStations.Size = new System.Drawing.Size(147, 27);
            this.buttonSelectIntersectionPointNoStations.TabIndex = 8;
            this.buttonSelectIntersectionPointNoStations.Text = "No Intersection Point";
            this.buttonSelectIntersectionPointNoStations.UseVisualStyleBackColor = true;
            this.buttonSelectIntersectionPointNoStations.Click += new System.EventHandler(this.buttonSelectIntersectionPointNoStations_Click);
            // 
            // buttonSelectAlternativeIntersectionPointStations
            // 
            this.buttonSelectAlternativeIntersectionPointStations.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelectAlternativeIntersectionPointStations.Location = new System.Drawing.Point(8, 52);
            this.buttonSelectAlternativeIntersectionPointStations.Name = "buttonSelectAlternativeIntersectionPointStations";
            this.buttonSelectAlternativeIntersectionPointStations.Size = new System.Drawing.Size(147, 27);
            this.buttonSelectAlternativeIntersectionPointStations.TabIndex = 12;
            this.buttonSelectAlternativeIntersectionPointStations.Text = "Alternative Point";
            this.buttonSelectAlternativeIntersectionPointStations.UseVisualStyleBackColor = true;
            this.buttonSelectAlternativeIntersectionPointStations.Click += new System.EventHandler(this.buttonSelectAlternativeIntersectionPointStations_Click);
            // 
            // buttonDuplicateIntersection
            // 
            this.buttonDuplicateIntersection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonDuplicateIntersection.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDuplicateIntersection.BackgroundImage")));
            this.buttonDuplicateIntersection.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonDuplicateIntersection.Location = new System.Drawing.Point(61, 239);
            this.buttonDuplicateIntersection.Name = "buttonDuplicateIntersection";
            this.buttonDuplicateIntersection.Size = new System.Drawing.Size(29, 27);
            this.buttonDuplicateIntersection.TabIndex = 11;
            this.buttonDuplicateIntersection.UseVisualStyleBackColor = true;
            this.buttonDuplicateIntersection.Click += new System.EventHandler(this.buttonDuplicateIntersection_Click);
            // 
            // buttonApplyAllIntersectionPoint
            // 
            this.buttonApplyAllIntersectionPoint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonApplyAllIntersectionPoint.Location = new System.Drawing.Point(574, 145);
            this.buttonApplyAllIntersectionPoint.Name = "buttonApplyAllIntersectionPoint";
            this.buttonApplyAllIntersectionPoint.Size = new System.Drawing.Size(147, 23);
            this.buttonApplyAllIntersectionPoint.TabIndex = 10;
            this.buttonApplyAllIntersectionPoint.Text = "Apply all ";
            this.buttonApplyAllIntersectionPoint.UseVisualStyleBackColor = true;
            this.buttonApplyAllIntersectionPoint.Click += new System.EventHandler(this.buttonApplyAllIntersectionPoint_Click);
            // 
            // buttonClearIntersection
            // 
            this.buttonClearIntersection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClearIntersection.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonClearIntersection.BackgroundImage")));
            this.buttonClearIntersection.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonClearIntersection.Location = new System.Drawing.Point(687, 239);
            this.buttonClearIntersection.Name = "buttonClearIntersection";
            this.buttonClearIntersection.Size = new System.Drawing.Size(29, 27);
            this.buttonClearIntersection.TabIndex = 9;
            this.buttonClearIntersection.UseVisualStyleBackColor = true;
            this.buttonClearIntersection.Click += new System.EventHandler(this.buttonClearIntersection_Click);
            // 
            // buttonApplyIntersectionPointCurrent
            // 
            this.buttonApplyIntersectionPointCurrent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonApplyIntersectionPointCurrent.Location = new System.Drawing.Point(574, 116);
            this.buttonApplyIntersectionPointCurrent.Name = "buttonApplyIntersectionPointCurrent";
            this.buttonApplyIntersectionPointCurrent.Size = new System.Drawing.Size(147, 23);
            this.buttonApplyIntersectionPointCurrent.TabIndex = 4;
            this.buttonApplyIntersectionPointCurrent.Text = "Apply selected";
            this.buttonApplyIntersectionPointCurrent.UseVisualStyleBackColor = true;
            this.buttonApplyIntersectionPointCurrent.Click += new System.EventHandler(this.buttonApplyIntersectionPointCurrent_Click);
            // 
            // buttonDeleteIntersectionPoint
            // 
            this.buttonDeleteIntersectionPoint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonDeleteIntersectionPoint.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDeleteIntersectionPoint.BackgroundImage")));
            this.buttonDeleteIntersectionPoint.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonDeleteIntersectionPoint.Location = new System.Drawing.Point(226, 239);
            this.buttonDeleteIntersectionPoint.Name = "buttonDeleteIntersectionPoint";
            this.buttonDeleteIntersectionPoint.Size = new System.Drawing.Size(29, 27);
            this.buttonDeleteIntersectionPoint.TabIndex = 3;
            this.buttonDeleteIntersectionPoint.UseVisualStyleBackColor = true;
            this.buttonDeleteIntersectionPoint.Click += new System.EventHandler(this.buttonDeleteIntersectionPoint_Click);
            // 
            // buttonEditIntersectionPoint
            // 
            this.buttonEditIntersectionPoint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonEditIntersectionPoint.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonEditIntersectionPoint.BackgroundImage")));
            this.buttonEditIntersectionPoint.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonEditIntersectionPoint.Location = new System.Drawing.Point(181, 239);
            this.buttonEditIntersectionPoint.Name = "buttonEditIntersectionPoint";
            this.buttonEditIntersectionPoint.Size = new System.Drawing.Size(29, 27);
            this.buttonEditIntersectionPoint.TabIndex = 2;
            this.buttonEditIntersectionPoint.UseVisualStyleBackColor = true;
            this.buttonEditIntersectionPoint.Click += new System.EventHandler(this.buttonEditIntersectionPoint_Click);
            // 
            // buttonAddIntersectionPoint
            // 
            this.buttonAddIntersectionPoint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAddIntersectionPoint.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAddIntersectionPoint.BackgroundImage")));
            this.buttonAddIntersectionPoint.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonAddIntersectionPoint.Location = new System.Drawing.Point(17, 239);
            this.buttonAddIntersectionPoint.Name = "buttonAddIntersectionPoint";
            this.buttonAddIntersectionPoint.Size = new System.Drawing.Size(29, 27);
            this.buttonAddIntersectionPoint.TabIndex = 1;
            this.buttonAddIntersectionPoint.UseVisualStyleBackColor = true;
            this.buttonAddIntersectionPoint.Click += new System.EventHandler(this.buttonAddIntersectionPoint_Click);
            // 
            // dataGridViewIntersectionPoints
            // 
            this.dataGridViewIntersectionPoints.AllowUserToAddRows = false;
            this.dataGridViewIntersectionPoints.AllowUserToDeleteRows = false;
            this.dataGridViewIntersectionPoints.AllowUserToOrderColumns = true;
            this.dataGridViewIntersectionPoints.AllowUserToResizeRows = false;
            this.dataGridViewIntersectionPoints.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewIntersectionPoints.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridViewIntersectionPoints.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle24.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle24.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle24.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle24.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle24.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle24.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle24.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewIntersectionPoints.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle24;
            this.dataGridViewIntersectionPoints.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewIntersectionPoints.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnConsIntersectionNumber,
            this.ColumnConsIntersectionPointName,
            this.ColumnConsIntersectionFirstLine,
            this.ColumnConsIntersectionSecondLine,
            this.ColumnConsIntersectionSide,
            this.Column6});
            dataGridViewCellStyle26.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle26.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle26.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle26.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle26.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(162)))), ((int)(((byte)(203)))));
            dataGridViewCellStyle26.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle26.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewIntersectionPoints.DefaultCellStyle = dataGridViewCellStyle26;
            this.dataGridViewIntersectionPoints.Location = new System.Drawing.Point(3, 3);
            this.dataGridViewIntersectionPoints.MultiSelect = false;
            this.dataGridViewIntersectionPoints.Name = "dataGridViewIntersectionPoints";
            this.dataGridViewIntersectionPoints.ReadOnly = true;
            this.dataGridViewIntersectionPoints.RowHeadersVisible = false;
            this.dataGridViewIntersectionPoints.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridViewIntersectionPoints.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewIntersectionPoints.Size = new System.Drawing.Size(511, 221);
            this.dataGridViewIntersectionPoints.TabIndex = 0;
            this.dataGridViewIntersectionPoints.MouseEnter += new System.EventHandler(this.controlViewMouseEnter_MouseEnter);
            // 
            // ColumnConsIntersectionNumber
            // 
            this.ColumnConsIntersectionNumber.HeaderText = "Nr";
            this.ColumnConsIntersectionNumber.Name = "ColumnConsIntersectionNumber";
            this.ColumnConsIntersectionNumber.ReadOnly = true;
            this.ColumnConsIntersectionNumber.Width = 43;
            // 
            // ColumnConsIntersectionPointName
            // 
            this.ColumnConsIntersectionPointName.HeaderText = "Point name";
            this.ColumnConsIntersectionPointName.MinimumWidth = 70;
            this.ColumnConsIntersectionPointName.Name = "ColumnConsIntersectionPointName";
            this.ColumnConsIntersectionPointName.ReadOnly = true;
            this.ColumnConsIntersectionPointName.Width = 85;
            // 
            // ColumnConsIntersectionFirstLine
            // 
            this.ColumnConsIntersectionFirstLine.HeaderText = "First line";
            this.ColumnConsIntersectionFirstLine.MinimumWidth = 70;
            this.ColumnConsIntersectionFirstLine.Name = "ColumnConsIntersectionFirstLine";
            this.ColumnConsIntersectionFirstLine.ReadOnly = true;
            this.ColumnConsIntersectionFirstLine.Width = 70;
            // 
            // ColumnConsIntersectionSecondLine
            // 
            this.ColumnConsIntersectionSecondLine.HeaderText = "Second line";
            this.ColumnConsIntersectionSecondLine.MinimumWidth = 70;
            this.ColumnConsIntersectionSecondLine.Name = "ColumnConsIntersectionSecondLine";
            this.ColumnConsIntersectionSecondLine.ReadOnly = true;
            this.ColumnConsIntersectionSecondLine.Width = 88;
            // 
            // ColumnConsIntersectionSide
            // 
            this.ColumnConsIntersectionSide.HeaderText = "Side";
            this.ColumnConsIntersectionSide.MinimumWidth = 40;
            this.ColumnConsIntersectionSide.Name = "ColumnConsIntersectionSide";
            this.ColumnConsIntersectionSide.ReadOnly = true;
            this.ColumnConsIntersectionSide.Width = 53;
            // 
            // Column6
            // 
            this.Column6.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column6.HeaderText = "";
            this.Column6.Name = "Column6";
            this.Column6.ReadOnly = true;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.White;
            // The list's one image, "construction test.png", is not in the tree, so the list stays
            // empty (MainForm.resx has no ImageStream) and its key is not set.
            // 
            // labelZoomMinus
            // 
            this.labelZoomMinus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelZoomMinus.AutoSize = true;
            this.labelZoomMinus.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelZoomMinus.Location = new System.Drawing.Point(245, 106);
            this.labelZoomMinus.Name = "labelZoomMinus";
            this.labelZoomMinus.Size = new System.Drawing.Size(19, 25);
            this.labelZoomMinus.TabIndex = 8;
            this.labelZoomMinus.Text = "-";
            this.labelZoomMinus.Click += new System.EventHandler(this.labelZoomMinus_Click);
            // 
            // labelZoomPlus
            // 
            this.labelZoomPlus.AutoSize = true;
            this.labelZoomPlus.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelZoomPlus.Location = new System.Drawing.Point(242, 18);
            this.labelZoomPlus.Name = "labelZoomPlus";
            this.labelZoomPlus.Size = new System.Drawing.Size(21, 22);
            this.labelZoomPlus.TabIndex = 7;
            this.labelZoomPlus.Text = "+";
            this.labelZoomPlus.Click += new System.EventHandler(this.labelZoomPlus_Click);
            // 
            // labelZoom
            // 
            this.labelZoom.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelZoom.AutoSize = true;
            this.labelZoom.Location = new System.Drawing.Point(222, 5);
            this.labelZoom.Name = "labelZoom";
            this.labelZoom.Size = new System.Drawing.Size(34, 13);
            this.labelZoom.TabIndex = 6;
            this.labelZoom.Text = "Zoom";
            // 
            // trackBarZoom
            // 
            this.trackBarZoom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.trackBarZoom.AutoSize = false;
            this.trackBarZoom.LargeChange = 1;
            this.trackBarZoom.Location = new System.Drawing.Point(217, 17);
            this.trackBarZoom.Maximum = 8;
            this.trackBarZoom.Minimum = 1;
            this.trackBarZoom.Name = "trackBarZoom";
            this.trackBarZoom.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.trackBarZoom.Size = new System.Drawing.Size(39, 118);
            this.trackBarZoom.TabIndex = 5;
            this.trackBarZoom.TabStop = false;
            this.trackBarZoom.Value = 1;
            this.trackBarZoom.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
            // 
            // pictureBoxTopLayer
            // 
            this.pictureBoxTopLayer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxTopLayer.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxTopLayer.Cursor = System.Windows.Forms.Cursors.Cross;
            this.pictureBoxTopLayer.Location = new System.Drawing.Point(302, 17);
            this.pictureBoxTopLayer.Name = "pictureBoxTopLayer";
            this.pictureBoxTopLayer.Size = new System.Drawing.Size(960, 101);
            this.pictureBoxTopLayer.TabIndex = 4;
            this.pictureBoxTopLayer.TabStop = false;
            this.pictureBoxTopLayer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxTopLayer_MouseDown);
            this.pictureBoxTopLayer.MouseEnter += new System.EventHandler(this.pictureBoxTopLayer_MouseEnter);
            this.pictureBoxTopLayer.MouseLeave += new System.EventHandler(this.pictureBoxTopLayer_MouseLeave);
            this.pictureBoxTopLayer.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxTopLayer_MouseMove);
            this.pictureBoxTopLayer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxTopLayer_MouseUp);
            // 
            // pictureBoxMiddleLayer
            // 
            this.pictureBoxMiddleLayer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxMiddleLayer.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxMiddleLayer.Location = new System.Drawing.Point(302, 17);
            this.pictureBoxMiddleLayer.Name = "pictureBoxMiddleLayer";
            this.pictureBoxMiddleLayer.Size = new System.Drawing.Size(960, 93);
            this.pictureBoxMiddleLayer.TabIndex = 3;
            this.pictureBoxMiddleLayer.TabStop = false;
            // 
            // pictureBoxZoom
            // 
            this.pictureBoxZoom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBoxZoom.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pictureBoxZoom.Location = new System.Drawing.Point(12, 17);
            this.pictureBoxZoom.Margin = new System.Windows.Forms.Padding(50, 50, 50, 50);
            this.pictureBoxZoom.Name = "pictureBoxZoom";
            this.pictureBoxZoom.Size = new System.Drawing.Size(204, 111);
            this.pictureBoxZoom.TabIndex = 2;
            this.pictureBoxZoom.TabStop = false;
            this.pictureBoxZoom.Click += new System.EventHandler(this.pictureBoxZoom_Click);
            // 
            // pictureBoxBottomLayer
            // 
            this.pictureBoxBottomLayer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxBottomLayer.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pictureBoxBottomLayer.Location = new System.Drawing.Point(269, 7);
            this.pictureBoxBottomLayer.Margin = new System.Windows.Forms.Padding(50, 50, 50, 50);
            this.pictureBoxBottomLayer.Name = "pictureBoxBottomLayer";
            this.pictureBoxBottomLayer.Size = new System.Drawing.Size(1004, 121);
            this.pictureBoxBottomLayer.TabIndex = 0;
            this.pictureBoxBottomLayer.TabStop = false;
            this.pictureBoxBottomLayer.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxMainLayer3_MouseMove);
            // 
            // MainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(1284, 669);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1300, 700);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MainForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            groupBoxSelection.ResumeLayout(false);
            groupBoxSelection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridViewStationRanges).EndInit();
            tabControlConstruction.ResumeLayout(false);
            tabPageLevellines.ResumeLayout(false);
            tabPageLevellines.PerformLayout();
            groupBoxExport066File.ResumeLayout(false);
            groupBoxExport066File.PerformLayout();
            groupBoxGroundLevel.ResumeLayout(false);
            groupBoxcrownOfTheRoad.ResumeLayout(false);
            groupBoxcrownOfTheRoad.PerformLayout();
            groupBoxHumusLine.ResumeLayout(false);
            groupBoxHumusLine.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridViewLevellines).EndInit();
            tabPageConstruction.ResumeLayout(false);
            tabPageConstruction.PerformLayout();
            tabControConstruction.ResumeLayout(false);
            tabPagePoints.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridViewPoints).EndInit();
            tabPageLines.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridViewLines).EndInit();
            tabPageArcs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridViewArcs).EndInit();
            tabPagePolylines.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridViewPolylines).EndInit();
            tabPageConditions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridViewConditions).EndInit();
            tabPageIntersection.ResumeLayout(false);
            groupBoxIntersectionPointSelection.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridViewIntersectionPoints).EndInit();
            ((System.ComponentModel.ISupportInitialize)trackBarZoom).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxTopLayer).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxMiddleLayer).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxZoom).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxBottomLayer).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
