namespace Profiler.Forms
{
    partial class SelectionForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectionForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            this.checkBoxUseExistingSelection = new System.Windows.Forms.CheckBox();
            this.groupBoxNewSelection = new System.Windows.Forms.GroupBox();
            this.buttonPreview = new System.Windows.Forms.Button();
            this.labelLoad = new System.Windows.Forms.Label();
            this.treeViewMultiselectStations = new MyControl.TreeViewMultiselect();
            this.buttonRemoveAllStations = new System.Windows.Forms.Button();
            this.buttonAddRange = new System.Windows.Forms.Button();
            this.labelSelectionName = new System.Windows.Forms.Label();
            this.buttonRemoveSelectedStations = new System.Windows.Forms.Button();
            this.textBoxSelectionName = new System.Windows.Forms.TextBox();
            this.dataGridViewConditions = new System.Windows.Forms.DataGridView();
            this.ColumnSelectCond = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnCondName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnCondValue = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewStationRanges = new System.Windows.Forms.DataGridView();
            this.ColumnFromStation = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnToStation = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.textBoxStartID = new System.Windows.Forms.TextBox();
            this.checkBoxLoadConditions = new System.Windows.Forms.CheckBox();
            this.textBoxEndID = new System.Windows.Forms.TextBox();
            this.checkBoxLoadIntersectionPoints = new System.Windows.Forms.CheckBox();
            this.labelStartId = new System.Windows.Forms.Label();
            this.checkBoxLoadStations = new System.Windows.Forms.CheckBox();
            this.labelEndId = new System.Windows.Forms.Label();
            this.buttonDeleteSelection = new System.Windows.Forms.Button();
            this.buttonResetConditions = new System.Windows.Forms.Button();
            this.listBoxStationHistory = new System.Windows.Forms.ListBox();
            this.dataGridViewIntersectionPoints = new System.Windows.Forms.DataGridView();
            this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewCheckBoxColumn2 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.labelIntersectionPoints = new System.Windows.Forms.Label();
            this.buttonResetIntersectionPoints = new System.Windows.Forms.Button();
            this.labelConditions = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonSelect = new System.Windows.Forms.Button();
            this.comboBoxSelectionHistory = new System.Windows.Forms.ComboBox();
            this.groupBoxNewSelection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewConditions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewStationRanges)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewIntersectionPoints)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBoxUseExistingSelection
            // 
            this.checkBoxUseExistingSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxUseExistingSelection.AutoSize = true;
            this.checkBoxUseExistingSelection.Location = new System.Drawing.Point(246, 702);
            this.checkBoxUseExistingSelection.Name = "checkBoxUseExistingSelection";
            this.checkBoxUseExistingSelection.Size = new System.Drawing.Size(107, 17);
            this.checkBoxUseExistingSelection.TabIndex = 107;
            this.checkBoxUseExistingSelection.Text = "Existing selection";
            this.checkBoxUseExistingSelection.UseVisualStyleBackColor = true;
            this.checkBoxUseExistingSelection.CheckedChanged += new System.EventHandler(this.checkBoxUseExistingSelection_CheckedChanged);
            // 
            // groupBoxNewSelection
            // 
            this.groupBoxNewSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxNewSelection.BackColor = System.Drawing.Color.Transparent;
            this.groupBoxNewSelection.Controls.Add(this.buttonPreview);
            this.groupBoxNewSelection.Controls.Add(this.labelLoad);
            this.groupBoxNewSelection.Controls.Add(this.treeViewMultiselectStations);
            this.groupBoxNewSelection.Controls.Add(this.buttonRemoveAllStations);
            this.groupBoxNewSelection.Controls.Add(this.buttonAddRange);
            this.groupBoxNewSelection.Controls.Add(this.labelSelectionName);
            this.groupBoxNewSelection.Controls.Add(this.buttonRemoveSelectedStations);
            this.groupBoxNewSelection.Controls.Add(this.textBoxSelectionName);
            this.groupBoxNewSelection.Controls.Add(this.dataGridViewConditions);
            this.groupBoxNewSelection.Controls.Add(this.dataGridViewStationRanges);
            this.groupBoxNewSelection.Controls.Add(this.textBoxStartID);
            this.groupBoxNewSelection.Controls.Add(this.checkBoxLoadConditions);
            this.groupBoxNewSelection.Controls.Add(this.textBoxEndID);
            this.groupBoxNewSelection.Controls.Add(this.checkBoxLoadIntersectionPoints);
            this.groupBoxNewSelection.Controls.Add(this.labelStartId);
            this.groupBoxNewSelection.Controls.Add(this.checkBoxLoadStations);
            this.groupBoxNewSelection.Controls.Add(this.labelEndId);
            this.groupBoxNewSelection.Controls.Add(this.buttonDeleteSelection);
            this.groupBoxNewSelection.Controls.Add(this.buttonResetConditions);
            this.groupBoxNewSelection.Controls.Add(this.listBoxStationHistory);
            this.groupBoxNewSelection.Controls.Add(this.dataGridViewIntersectionPoints);
            this.groupBoxNewSelection.Controls.Add(this.labelIntersectionPoints);
            this.groupBoxNewSelection.Controls.Add(this.buttonResetIntersectionPoints);
            this.groupBoxNewSelection.Controls.Add(this.labelConditions);
            this.groupBoxNewSelection.Location = new System.Drawing.Point(-3, 22);
            this.groupBoxNewSelection.MinimumSize = new System.Drawing.Size(809, 467);
            this.groupBoxNewSelection.Name = "groupBoxNewSelection";
            this.groupBoxNewSelection.Size = new System.Drawing.Size(851, 667);
            this.groupBoxNewSelection.TabIndex = 106;
            this.groupBoxNewSelection.TabStop = false;
            this.groupBoxNewSelection.Text = "New selection";
            // 
            // buttonPreview
            // 
            this.buttonPreview.Location = new System.Drawing.Point(257, 629);
            this.buttonPreview.Name = "buttonPreview";
            this.buttonPreview.Size = new System.Drawing.Size(75, 23);
            this.buttonPreview.TabIndex = 103;
            this.buttonPreview.Text = "Preview";
            this.buttonPreview.UseVisualStyleBackColor = true;
            // 
            // labelLoad
            // 
            this.labelLoad.AutoSize = true;
            this.labelLoad.Location = new System.Drawing.Point(695, 190);
            this.labelLoad.Name = "labelLoad";
            this.labelLoad.Size = new System.Drawing.Size(34, 13);
            this.labelLoad.TabIndex = 102;
            this.labelLoad.Text = "Load:";
            // 
            // treeViewMultiselectStations
            // 
            this.treeViewMultiselectStations.BackColor = System.Drawing.Color.WhiteSmoke;
            this.treeViewMultiselectStations.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.treeViewMultiselectStations.FixedSelection = false;
            this.treeViewMultiselectStations.Location = new System.Drawing.Point(13, 23);
            this.treeViewMultiselectStations.Name = "treeViewMultiselectStations";
            this.treeViewMultiselectStations.Size = new System.Drawing.Size(235, 628);
            this.treeViewMultiselectStations.TabIndex = 101;
            this.treeViewMultiselectStations.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewMultiselectStations_AfterSelect);
            // 
            // buttonRemoveAllStations
            // 
            this.buttonRemoveAllStations.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonRemoveAllStations.BackgroundImage")));
            this.buttonRemoveAllStations.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonRemoveAllStations.Location = new System.Drawing.Point(264, 243);
            this.buttonRemoveAllStations.Name = "buttonRemoveAllStations";
            this.buttonRemoveAllStations.Size = new System.Drawing.Size(29, 27);
            this.buttonRemoveAllStations.TabIndex = 100;
            this.buttonRemoveAllStations.UseVisualStyleBackColor = true;
            this.buttonRemoveAllStations.Click += new System.EventHandler(this.buttonRemoveAllStations_Click);
            // 
            // buttonAddRange
            // 
            this.buttonAddRange.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAddRange.BackgroundImage")));
            this.buttonAddRange.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonAddRange.Location = new System.Drawing.Point(438, 35);
            this.buttonAddRange.Name = "buttonAddRange";
            this.buttonAddRange.Size = new System.Drawing.Size(29, 27);
            this.buttonAddRange.TabIndex = 72;
            this.buttonAddRange.UseVisualStyleBackColor = true;
            this.buttonAddRange.Click += new System.EventHandler(this.buttonAddRange_Click);
            // 
            // labelSelectionName
            // 
            this.labelSelectionName.AutoSize = true;
            this.labelSelectionName.Location = new System.Drawing.Point(622, 614);
            this.labelSelectionName.Name = "labelSelectionName";
            this.labelSelectionName.Size = new System.Drawing.Size(35, 13);
            this.labelSelectionName.TabIndex = 80;
            this.labelSelectionName.Text = "Name";
            // 
            // buttonRemoveSelectedStations
            // 
            this.buttonRemoveSelectedStations.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonRemoveSelectedStations.BackgroundImage")));
            this.buttonRemoveSelectedStations.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonRemoveSelectedStations.Location = new System.Drawing.Point(438, 243);
            this.buttonRemoveSelectedStations.Name = "buttonRemoveSelectedStations";
            this.buttonRemoveSelectedStations.Size = new System.Drawing.Size(29, 27);
            this.buttonRemoveSelectedStations.TabIndex = 99;
            this.buttonRemoveSelectedStations.UseVisualStyleBackColor = true;
            this.buttonRemoveSelectedStations.Click += new System.EventHandler(this.buttonRemoveSelectedStations_Click);
            // 
            // textBoxSelectionName
            // 
            this.textBoxSelectionName.Location = new System.Drawing.Point(625, 631);
            this.textBoxSelectionName.Name = "textBoxSelectionName";
            this.textBoxSelectionName.Size = new System.Drawing.Size(100, 20);
            this.textBoxSelectionName.TabIndex = 81;
            // 
            // dataGridViewConditions
            // 
            this.dataGridViewConditions.AllowUserToAddRows = false;
            this.dataGridViewConditions.AllowUserToDeleteRows = false;
            this.dataGridViewConditions.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridViewConditions.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(162)))), ((int)(((byte)(203)))));
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewConditions.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewConditions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewConditions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnSelectCond,
            this.ColumnCondName,
            this.Column2,
            this.ColumnCondValue});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewConditions.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewConditions.Location = new System.Drawing.Point(257, 340);
            this.dataGridViewConditions.MultiSelect = false;
            this.dataGridViewConditions.Name = "dataGridViewConditions";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewConditions.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewConditions.RowHeadersVisible = false;
            this.dataGridViewConditions.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridViewConditions.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewConditions.Size = new System.Drawing.Size(282, 243);
            this.dataGridViewConditions.TabIndex = 74;
            this.dataGridViewConditions.TabStop = false;
            // 
            // ColumnSelectCond
            // 
            this.ColumnSelectCond.HeaderText = "Use";
            this.ColumnSelectCond.Name = "ColumnSelectCond";
            this.ColumnSelectCond.Width = 32;
            // 
            // ColumnCondName
            // 
            this.ColumnCondName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnCondName.HeaderText = "Condition ";
            this.ColumnCondName.Name = "ColumnCondName";
            this.ColumnCondName.ReadOnly = true;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "Side";
            this.Column2.Name = "Column2";
            this.Column2.Width = 53;
            // 
            // ColumnCondValue
            // 
            this.ColumnCondValue.HeaderText = "Value";
            this.ColumnCondValue.Name = "ColumnCondValue";
            this.ColumnCondValue.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnCondValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.ColumnCondValue.Width = 59;
            // 
            // dataGridViewStationRanges
            // 
            this.dataGridViewStationRanges.AllowUserToAddRows = false;
            this.dataGridViewStationRanges.AllowUserToDeleteRows = false;
            this.dataGridViewStationRanges.AllowUserToResizeRows = false;
            this.dataGridViewStationRanges.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(162)))), ((int)(((byte)(203)))));
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewStationRanges.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewStationRanges.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewStationRanges.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnFromStation,
            this.ColumnToStation});
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewStationRanges.DefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridViewStationRanges.Location = new System.Drawing.Point(266, 68);
            this.dataGridViewStationRanges.MultiSelect = false;
            this.dataGridViewStationRanges.Name = "dataGridViewStationRanges";
            this.dataGridViewStationRanges.ReadOnly = true;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewStationRanges.RowHeadersDefaultCellStyle = dataGridViewCellStyle6;
            this.dataGridViewStationRanges.RowHeadersVisible = false;
            this.dataGridViewStationRanges.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridViewStationRanges.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewStationRanges.Size = new System.Drawing.Size(200, 169);
            this.dataGridViewStationRanges.TabIndex = 98;
            // 
            // ColumnFromStation
            // 
            this.ColumnFromStation.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnFromStation.HeaderText = "From station";
            this.ColumnFromStation.Name = "ColumnFromStation";
            this.ColumnFromStation.ReadOnly = true;
            // 
            // ColumnToStation
            // 
            this.ColumnToStation.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnToStation.HeaderText = "To station";
            this.ColumnToStation.Name = "ColumnToStation";
            this.ColumnToStation.ReadOnly = true;
            // 
            // textBoxStartID
            // 
            this.textBoxStartID.Location = new System.Drawing.Point(266, 39);
            this.textBoxStartID.Name = "textBoxStartID";
            this.textBoxStartID.Size = new System.Drawing.Size(53, 20);
            this.textBoxStartID.TabIndex = 77;
            this.textBoxStartID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxIDRange_KeyPress);
            // 
            // checkBoxLoadConditions
            // 
            this.checkBoxLoadConditions.AutoSize = true;
            this.checkBoxLoadConditions.Location = new System.Drawing.Point(709, 229);
            this.checkBoxLoadConditions.Name = "checkBoxLoadConditions";
            this.checkBoxLoadConditions.Size = new System.Drawing.Size(75, 17);
            this.checkBoxLoadConditions.TabIndex = 97;
            this.checkBoxLoadConditions.Text = "Conditions";
            this.checkBoxLoadConditions.UseVisualStyleBackColor = true;
            this.checkBoxLoadConditions.CheckedChanged += new System.EventHandler(this.checkBoxConditions_CheckedChanged);
            // 
            // textBoxEndID
            // 
            this.textBoxEndID.Location = new System.Drawing.Point(341, 39);
            this.textBoxEndID.Name = "textBoxEndID";
            this.textBoxEndID.Size = new System.Drawing.Size(54, 20);
            this.textBoxEndID.TabIndex = 78;
            this.textBoxEndID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxIDRange_KeyPress);
            // 
            // checkBoxLoadIntersectionPoints
            // 
            this.checkBoxLoadIntersectionPoints.AutoSize = true;
            this.checkBoxLoadIntersectionPoints.Location = new System.Drawing.Point(709, 252);
            this.checkBoxLoadIntersectionPoints.Name = "checkBoxLoadIntersectionPoints";
            this.checkBoxLoadIntersectionPoints.Size = new System.Drawing.Size(113, 17);
            this.checkBoxLoadIntersectionPoints.TabIndex = 96;
            this.checkBoxLoadIntersectionPoints.Text = "Intersection Points";
            this.checkBoxLoadIntersectionPoints.UseVisualStyleBackColor = true;
            this.checkBoxLoadIntersectionPoints.CheckedChanged += new System.EventHandler(this.checkBoxLoadIntersectionPoints_CheckedChanged);
            // 
            // labelStartId
            // 
            this.labelStartId.AutoSize = true;
            this.labelStartId.Location = new System.Drawing.Point(263, 23);
            this.labelStartId.Name = "labelStartId";
            this.labelStartId.Size = new System.Drawing.Size(43, 13);
            this.labelStartId.TabIndex = 84;
            this.labelStartId.Text = "Start ID";
            // 
            // checkBoxLoadStations
            // 
            this.checkBoxLoadStations.AutoSize = true;
            this.checkBoxLoadStations.ForeColor = System.Drawing.Color.Red;
            this.checkBoxLoadStations.Location = new System.Drawing.Point(709, 206);
            this.checkBoxLoadStations.Name = "checkBoxLoadStations";
            this.checkBoxLoadStations.Size = new System.Drawing.Size(108, 17);
            this.checkBoxLoadStations.TabIndex = 95;
            this.checkBoxLoadStations.Text = "Stations - remove";
            this.checkBoxLoadStations.UseVisualStyleBackColor = true;
            this.checkBoxLoadStations.Visible = false;
            this.checkBoxLoadStations.CheckedChanged += new System.EventHandler(this.checkBoxLoadStations_CheckedChanged);
            // 
            // labelEndId
            // 
            this.labelEndId.AutoSize = true;
            this.labelEndId.Location = new System.Drawing.Point(339, 23);
            this.labelEndId.Name = "labelEndId";
            this.labelEndId.Size = new System.Drawing.Size(40, 13);
            this.labelEndId.TabIndex = 85;
            this.labelEndId.Text = "End ID";
            // 
            // buttonDeleteSelection
            // 
            this.buttonDeleteSelection.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDeleteSelection.BackgroundImage")));
            this.buttonDeleteSelection.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonDeleteSelection.Location = new System.Drawing.Point(663, 79);
            this.buttonDeleteSelection.Name = "buttonDeleteSelection";
            this.buttonDeleteSelection.Size = new System.Drawing.Size(29, 27);
            this.buttonDeleteSelection.TabIndex = 94;
            this.buttonDeleteSelection.UseVisualStyleBackColor = true;
            this.buttonDeleteSelection.Click += new System.EventHandler(this.buttonDeleteSelection_Click);
            // 
            // buttonResetConditions
            // 
            this.buttonResetConditions.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonResetConditions.BackgroundImage")));
            this.buttonResetConditions.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonResetConditions.Location = new System.Drawing.Point(493, 310);
            this.buttonResetConditions.Name = "buttonResetConditions";
            this.buttonResetConditions.Size = new System.Drawing.Size(29, 27);
            this.buttonResetConditions.TabIndex = 88;
            this.buttonResetConditions.UseVisualStyleBackColor = true;
            this.buttonResetConditions.Click += new System.EventHandler(this.buttonResetConditions_Click);
            // 
            // listBoxStationHistory
            // 
            this.listBoxStationHistory.BackColor = System.Drawing.Color.WhiteSmoke;
            this.listBoxStationHistory.FormattingEnabled = true;
            this.listBoxStationHistory.Items.AddRange(new object[] {
            "Cut cut",
            "Fill cut"});
            this.listBoxStationHistory.Location = new System.Drawing.Point(698, 79);
            this.listBoxStationHistory.Name = "listBoxStationHistory";
            this.listBoxStationHistory.Size = new System.Drawing.Size(128, 108);
            this.listBoxStationHistory.TabIndex = 93;
            this.listBoxStationHistory.SelectedIndexChanged += new System.EventHandler(this.listBoxStationHistory_SelectedIndexChanged);
            // 
            // dataGridViewIntersectionPoints
            // 
            this.dataGridViewIntersectionPoints.AllowUserToAddRows = false;
            this.dataGridViewIntersectionPoints.AllowUserToDeleteRows = false;
            this.dataGridViewIntersectionPoints.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridViewIntersectionPoints.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(162)))), ((int)(((byte)(203)))));
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewIntersectionPoints.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle7;
            this.dataGridViewIntersectionPoints.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewIntersectionPoints.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewCheckBoxColumn1,
            this.dataGridViewTextBoxColumn1,
            this.Column1,
            this.dataGridViewCheckBoxColumn2});
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewIntersectionPoints.DefaultCellStyle = dataGridViewCellStyle8;
            this.dataGridViewIntersectionPoints.Location = new System.Drawing.Point(551, 340);
            this.dataGridViewIntersectionPoints.MultiSelect = false;
            this.dataGridViewIntersectionPoints.Name = "dataGridViewIntersectionPoints";
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle9.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle9.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle9.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle9.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle9.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewIntersectionPoints.RowHeadersDefaultCellStyle = dataGridViewCellStyle9;
            this.dataGridViewIntersectionPoints.RowHeadersVisible = false;
            this.dataGridViewIntersectionPoints.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridViewIntersectionPoints.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewIntersectionPoints.Size = new System.Drawing.Size(280, 243);
            this.dataGridViewIntersectionPoints.TabIndex = 89;
            // 
            // dataGridViewCheckBoxColumn1
            // 
            this.dataGridViewCheckBoxColumn1.HeaderText = "Use";
            this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            this.dataGridViewCheckBoxColumn1.Width = 32;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.HeaderText = "Intersection Point";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Side";
            this.Column1.Name = "Column1";
            this.Column1.Width = 53;
            // 
            // dataGridViewCheckBoxColumn2
            // 
            this.dataGridViewCheckBoxColumn2.HeaderText = "Exists";
            this.dataGridViewCheckBoxColumn2.Name = "dataGridViewCheckBoxColumn2";
            this.dataGridViewCheckBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewCheckBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.dataGridViewCheckBoxColumn2.Width = 59;
            // 
            // labelIntersectionPoints
            // 
            this.labelIntersectionPoints.AutoSize = true;
            this.labelIntersectionPoints.Location = new System.Drawing.Point(567, 319);
            this.labelIntersectionPoints.Name = "labelIntersectionPoints";
            this.labelIntersectionPoints.Size = new System.Drawing.Size(94, 13);
            this.labelIntersectionPoints.TabIndex = 92;
            this.labelIntersectionPoints.Text = "Intersection Points";
            // 
            // buttonResetIntersectionPoints
            // 
            this.buttonResetIntersectionPoints.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonResetIntersectionPoints.BackgroundImage")));
            this.buttonResetIntersectionPoints.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonResetIntersectionPoints.Location = new System.Drawing.Point(793, 310);
            this.buttonResetIntersectionPoints.Name = "buttonResetIntersectionPoints";
            this.buttonResetIntersectionPoints.Size = new System.Drawing.Size(29, 27);
            this.buttonResetIntersectionPoints.TabIndex = 90;
            this.buttonResetIntersectionPoints.UseVisualStyleBackColor = true;
            this.buttonResetIntersectionPoints.Click += new System.EventHandler(this.buttonResetIntersectionPoints_Click);
            // 
            // labelConditions
            // 
            this.labelConditions.AutoSize = true;
            this.labelConditions.Location = new System.Drawing.Point(254, 319);
            this.labelConditions.Name = "labelConditions";
            this.labelConditions.Size = new System.Drawing.Size(56, 13);
            this.labelConditions.TabIndex = 91;
            this.labelConditions.Text = "Conditions";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonCancel.Location = new System.Drawing.Point(744, 713);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 104;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonSelect
            // 
            this.buttonSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelect.Location = new System.Drawing.Point(663, 713);
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.Size = new System.Drawing.Size(75, 23);
            this.buttonSelect.TabIndex = 103;
            this.buttonSelect.Text = "Select";
            this.buttonSelect.UseVisualStyleBackColor = true;
            this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
            // 
            // comboBoxSelectionHistory
            // 
            this.comboBoxSelectionHistory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxSelectionHistory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSelectionHistory.Enabled = false;
            this.comboBoxSelectionHistory.FormattingEnabled = true;
            this.comboBoxSelectionHistory.Location = new System.Drawing.Point(399, 700);
            this.comboBoxSelectionHistory.Name = "comboBoxSelectionHistory";
            this.comboBoxSelectionHistory.Size = new System.Drawing.Size(121, 21);
            this.comboBoxSelectionHistory.TabIndex = 105;
            // 
            // SelectionForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(843, 748);
            this.Controls.Add(this.checkBoxUseExistingSelection);
            this.Controls.Add(this.groupBoxNewSelection);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSelect);
            this.Controls.Add(this.comboBoxSelectionHistory);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(820, 592);
            this.Name = "SelectionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SelectionForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SelectionForm_FormClosing);
            this.groupBoxNewSelection.ResumeLayout(false);
            this.groupBoxNewSelection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewConditions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewStationRanges)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewIntersectionPoints)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox checkBoxUseExistingSelection;
        private System.Windows.Forms.GroupBox groupBoxNewSelection;
        private System.Windows.Forms.Label labelLoad;
        private MyControl.TreeViewMultiselect treeViewMultiselectStations;
        private System.Windows.Forms.Button buttonRemoveAllStations;
        private System.Windows.Forms.Button buttonAddRange;
        private System.Windows.Forms.Label labelSelectionName;
        private System.Windows.Forms.Button buttonRemoveSelectedStations;
        private System.Windows.Forms.TextBox textBoxSelectionName;
        private System.Windows.Forms.DataGridView dataGridViewConditions;
        private System.Windows.Forms.DataGridView dataGridViewStationRanges;
        private System.Windows.Forms.TextBox textBoxStartID;
        private System.Windows.Forms.CheckBox checkBoxLoadConditions;
        private System.Windows.Forms.TextBox textBoxEndID;
        private System.Windows.Forms.CheckBox checkBoxLoadIntersectionPoints;
        private System.Windows.Forms.Label labelStartId;
        private System.Windows.Forms.CheckBox checkBoxLoadStations;
        private System.Windows.Forms.Label labelEndId;
        private System.Windows.Forms.Button buttonDeleteSelection;
        private System.Windows.Forms.Button buttonResetConditions;
        private System.Windows.Forms.ListBox listBoxStationHistory;
        private System.Windows.Forms.DataGridView dataGridViewIntersectionPoints;
        private System.Windows.Forms.Label labelIntersectionPoints;
        private System.Windows.Forms.Button buttonResetIntersectionPoints;
        private System.Windows.Forms.Label labelConditions;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonSelect;
        private System.Windows.Forms.ComboBox comboBoxSelectionHistory;
        private System.Windows.Forms.Button buttonPreview;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnFromStation;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnToStation;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnSelectCond;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnCondName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnCondValue;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn2;
    }
}
