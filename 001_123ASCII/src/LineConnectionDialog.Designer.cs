namespace _123ASCII
{
    partial class LineConnectionDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.comboBoxLayers = new System.Windows.Forms.ComboBox();
            this.comboBoxLineType = new System.Windows.Forms.ComboBox();
            this.labelLineType = new System.Windows.Forms.Label();
            this.comboBoxConnectionDefinitionColumn = new System.Windows.Forms.ComboBox();
            this.labelConnectionDefinitionColumn = new System.Windows.Forms.Label();
            this.comboBoxPointNameColumn = new System.Windows.Forms.ComboBox();
            this.labelPointNameColumn = new System.Windows.Forms.Label();
            this.dataGridViewLayersGroups = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.labelLineObject = new System.Windows.Forms.Label();
            this.comboBoxLineObject = new System.Windows.Forms.ComboBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageSingleLayer = new System.Windows.Forms.TabPage();
            this.buttonApplySingleLayer = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tabPageGroups = new System.Windows.Forms.TabPage();
            this.buttonApplyLayersGroups = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxNewLayerName = new System.Windows.Forms.TextBox();
            this.buttonCreateNewLayer = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLayersGroups)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabPageSingleLayer.SuspendLayout();
            this.tabPageGroups.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxLayers
            // 
            this.comboBoxLayers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLayers.FormattingEnabled = true;
            this.comboBoxLayers.Location = new System.Drawing.Point(71, 27);
            this.comboBoxLayers.Name = "comboBoxLayers";
            this.comboBoxLayers.Size = new System.Drawing.Size(142, 21);
            this.comboBoxLayers.TabIndex = 15;
            this.comboBoxLayers.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
            // 
            // comboBoxLineType
            // 
            this.comboBoxLineType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLineType.FormattingEnabled = true;
            this.comboBoxLineType.Location = new System.Drawing.Point(322, 38);
            this.comboBoxLineType.Name = "comboBoxLineType";
            this.comboBoxLineType.Size = new System.Drawing.Size(81, 21);
            this.comboBoxLineType.TabIndex = 7;
            this.comboBoxLineType.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
            // 
            // labelLineType
            // 
            this.labelLineType.AutoSize = true;
            this.labelLineType.Location = new System.Drawing.Point(263, 41);
            this.labelLineType.Name = "labelLineType";
            this.labelLineType.Size = new System.Drawing.Size(50, 13);
            this.labelLineType.TabIndex = 5;
            this.labelLineType.Text = "Line type";
            // 
            // comboBoxConnectionDefinitionColumn
            // 
            this.comboBoxConnectionDefinitionColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxConnectionDefinitionColumn.FormattingEnabled = true;
            this.comboBoxConnectionDefinitionColumn.Location = new System.Drawing.Point(150, 64);
            this.comboBoxConnectionDefinitionColumn.Name = "comboBoxConnectionDefinitionColumn";
            this.comboBoxConnectionDefinitionColumn.Size = new System.Drawing.Size(81, 21);
            this.comboBoxConnectionDefinitionColumn.TabIndex = 4;
            this.comboBoxConnectionDefinitionColumn.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
            // 
            // labelConnectionDefinitionColumn
            // 
            this.labelConnectionDefinitionColumn.AutoSize = true;
            this.labelConnectionDefinitionColumn.Location = new System.Drawing.Point(23, 67);
            this.labelConnectionDefinitionColumn.Name = "labelConnectionDefinitionColumn";
            this.labelConnectionDefinitionColumn.Size = new System.Drawing.Size(106, 13);
            this.labelConnectionDefinitionColumn.TabIndex = 3;
            this.labelConnectionDefinitionColumn.Text = "Connection definition";
            // 
            // comboBoxPointNameColumn
            // 
            this.comboBoxPointNameColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPointNameColumn.FormattingEnabled = true;
            this.comboBoxPointNameColumn.Location = new System.Drawing.Point(150, 37);
            this.comboBoxPointNameColumn.Name = "comboBoxPointNameColumn";
            this.comboBoxPointNameColumn.Size = new System.Drawing.Size(81, 21);
            this.comboBoxPointNameColumn.TabIndex = 2;
            this.comboBoxPointNameColumn.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
            // 
            // labelPointNameColumn
            // 
            this.labelPointNameColumn.AutoSize = true;
            this.labelPointNameColumn.Location = new System.Drawing.Point(23, 41);
            this.labelPointNameColumn.Name = "labelPointNameColumn";
            this.labelPointNameColumn.Size = new System.Drawing.Size(60, 13);
            this.labelPointNameColumn.TabIndex = 1;
            this.labelPointNameColumn.Text = "Point name";
            // 
            // dataGridViewLayersGroups
            // 
            this.dataGridViewLayersGroups.AllowUserToAddRows = false;
            this.dataGridViewLayersGroups.AllowUserToDeleteRows = false;
            this.dataGridViewLayersGroups.AllowUserToResizeRows = false;
            this.dataGridViewLayersGroups.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewLayersGroups.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewLayersGroups.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2});
            this.dataGridViewLayersGroups.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dataGridViewLayersGroups.Location = new System.Drawing.Point(7, 16);
            this.dataGridViewLayersGroups.Name = "dataGridViewLayersGroups";
            this.dataGridViewLayersGroups.RowHeadersVisible = false;
            this.dataGridViewLayersGroups.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewLayersGroups.Size = new System.Drawing.Size(405, 148);
            this.dataGridViewLayersGroups.TabIndex = 3;
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Group";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // Column2
            // 
            this.Column2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column2.HeaderText = "Layer";
            this.Column2.Name = "Column2";
            // 
            // labelLineObject
            // 
            this.labelLineObject.AutoSize = true;
            this.labelLineObject.Location = new System.Drawing.Point(274, -4);
            this.labelLineObject.Name = "labelLineObject";
            this.labelLineObject.Size = new System.Drawing.Size(59, 13);
            this.labelLineObject.TabIndex = 6;
            this.labelLineObject.Text = "Line object";
            this.labelLineObject.Visible = false;
            // 
            // comboBoxLineObject
            // 
            this.comboBoxLineObject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLineObject.FormattingEnabled = true;
            this.comboBoxLineObject.Location = new System.Drawing.Point(347, -7);
            this.comboBoxLineObject.Name = "comboBoxLineObject";
            this.comboBoxLineObject.Size = new System.Drawing.Size(81, 21);
            this.comboBoxLineObject.TabIndex = 8;
            this.comboBoxLineObject.Visible = false;
            this.comboBoxLineObject.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageSingleLayer);
            this.tabControl.Controls.Add(this.tabPageGroups);
            this.tabControl.HotTrack = true;
            this.tabControl.Location = new System.Drawing.Point(26, 135);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(411, 225);
            this.tabControl.TabIndex = 20;
            this.tabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl_Selected);
            // 
            // tabPageSingleLayer
            // 
            this.tabPageSingleLayer.Controls.Add(this.buttonApplySingleLayer);
            this.tabPageSingleLayer.Controls.Add(this.label1);
            this.tabPageSingleLayer.Controls.Add(this.comboBoxLayers);
            this.tabPageSingleLayer.Location = new System.Drawing.Point(4, 22);
            this.tabPageSingleLayer.Name = "tabPageSingleLayer";
            this.tabPageSingleLayer.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSingleLayer.Size = new System.Drawing.Size(403, 199);
            this.tabPageSingleLayer.TabIndex = 0;
            this.tabPageSingleLayer.Text = "Single layer";
            this.tabPageSingleLayer.UseVisualStyleBackColor = true;
            // 
            // buttonApplySingleLayer
            // 
            this.buttonApplySingleLayer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonApplySingleLayer.Location = new System.Drawing.Point(322, 170);
            this.buttonApplySingleLayer.Name = "buttonApplySingleLayer";
            this.buttonApplySingleLayer.Size = new System.Drawing.Size(75, 23);
            this.buttonApplySingleLayer.TabIndex = 20;
            this.buttonApplySingleLayer.Text = "Apply";
            this.buttonApplySingleLayer.UseVisualStyleBackColor = true;
            this.buttonApplySingleLayer.Click += new System.EventHandler(this.buttonApplySingleLayer_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(33, 13);
            this.label1.TabIndex = 15;
            this.label1.Text = "Layer";
            // 
            // tabPageGroups
            // 
            this.tabPageGroups.Controls.Add(this.buttonApplyLayersGroups);
            this.tabPageGroups.Controls.Add(this.dataGridViewLayersGroups);
            this.tabPageGroups.Location = new System.Drawing.Point(4, 22);
            this.tabPageGroups.Name = "tabPageGroups";
            this.tabPageGroups.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageGroups.Size = new System.Drawing.Size(420, 199);
            this.tabPageGroups.TabIndex = 1;
            this.tabPageGroups.Text = "Layers groups";
            this.tabPageGroups.UseVisualStyleBackColor = true;
            // 
            // buttonApplyLayersGroups
            // 
            this.buttonApplyLayersGroups.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonApplyLayersGroups.Location = new System.Drawing.Point(339, 170);
            this.buttonApplyLayersGroups.Name = "buttonApplyLayersGroups";
            this.buttonApplyLayersGroups.Size = new System.Drawing.Size(75, 23);
            this.buttonApplyLayersGroups.TabIndex = 21;
            this.buttonApplyLayersGroups.Text = "Apply";
            this.buttonApplyLayersGroups.UseVisualStyleBackColor = true;
            this.buttonApplyLayersGroups.Click += new System.EventHandler(this.buttonApplyLayersGroups_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(28, 110);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 13);
            this.label2.TabIndex = 21;
            this.label2.Text = "New layer name";
            // 
            // textBoxNewLayerName
            // 
            this.textBoxNewLayerName.Location = new System.Drawing.Point(150, 107);
            this.textBoxNewLayerName.Name = "textBoxNewLayerName";
            this.textBoxNewLayerName.Size = new System.Drawing.Size(152, 20);
            this.textBoxNewLayerName.TabIndex = 18;
            this.textBoxNewLayerName.Text = "123_Linienverbindungen";
            // 
            // buttonCreateNewLayer
            // 
            this.buttonCreateNewLayer.Location = new System.Drawing.Point(322, 106);
            this.buttonCreateNewLayer.Name = "buttonCreateNewLayer";
            this.buttonCreateNewLayer.Size = new System.Drawing.Size(81, 23);
            this.buttonCreateNewLayer.TabIndex = 19;
            this.buttonCreateNewLayer.Text = "Create layer";
            this.buttonCreateNewLayer.UseVisualStyleBackColor = true;
            this.buttonCreateNewLayer.Click += new System.EventHandler(this.buttonCreateNewLayer_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.Location = new System.Drawing.Point(362, 383);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 21;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // LineConnectionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(449, 418);
            this.ControlBox = false;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.textBoxNewLayerName);
            this.Controls.Add(this.buttonCreateNewLayer);
            this.Controls.Add(this.comboBoxLineObject);
            this.Controls.Add(this.labelPointNameColumn);
            this.Controls.Add(this.comboBoxPointNameColumn);
            this.Controls.Add(this.comboBoxLineType);
            this.Controls.Add(this.labelConnectionDefinitionColumn);
            this.Controls.Add(this.comboBoxConnectionDefinitionColumn);
            this.Controls.Add(this.labelLineObject);
            this.Controls.Add(this.labelLineType);
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(447, 216);
            this.Name = "LineConnectionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Line Connection";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.LineConnectionDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLayersGroups)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabPageSingleLayer.ResumeLayout(false);
            this.tabPageSingleLayer.PerformLayout();
            this.tabPageGroups.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.ComboBox comboBoxLayers;
        private System.Windows.Forms.ComboBox comboBoxLineType;
        private System.Windows.Forms.Label labelLineType;
        private System.Windows.Forms.ComboBox comboBoxConnectionDefinitionColumn;
        private System.Windows.Forms.Label labelConnectionDefinitionColumn;
        private System.Windows.Forms.ComboBox comboBoxPointNameColumn;
        private System.Windows.Forms.Label labelPointNameColumn;
        private System.Windows.Forms.DataGridView dataGridViewLayersGroups;
        private System.Windows.Forms.Label labelLineObject;
        private System.Windows.Forms.ComboBox comboBoxLineObject;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageSingleLayer;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button buttonApplySingleLayer;
        private System.Windows.Forms.TextBox textBoxNewLayerName;
        private System.Windows.Forms.Button buttonCreateNewLayer;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabPage tabPageGroups;
        private System.Windows.Forms.Button buttonApplyLayersGroups;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewComboBoxColumn Column2;
    }
}
