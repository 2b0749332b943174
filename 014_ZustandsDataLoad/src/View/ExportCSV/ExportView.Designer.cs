namespace ZustandsDataLoad.View.ExportCSV
{
    partial class ExportView
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                checkController?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportView));
            this.dataGridViewData = new System.Windows.Forms.DataGridView();
            this.ColumnPipeSelect = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnPipeName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnPipeType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Columnplit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnShaftSelect = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnShaftName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnShaftType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButtonType = new System.Windows.Forms.RadioButton();
            this.radioButtonName = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonExportObjects = new System.Windows.Forms.Button();
            this.buttonExportStations = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewData)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridViewData
            // 
            this.dataGridViewData.AllowUserToAddRows = false;
            this.dataGridViewData.AllowUserToDeleteRows = false;
            this.dataGridViewData.AllowUserToResizeColumns = false;
            this.dataGridViewData.AllowUserToResizeRows = false;
            this.dataGridViewData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewData.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewData.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnPipeSelect,
            this.ColumnPipeName,
            this.ColumnPipeType,
            this.Columnplit,
            this.ColumnShaftSelect,
            this.ColumnShaftName,
            this.ColumnShaftType});
            this.dataGridViewData.Location = new System.Drawing.Point(34, 36);
            this.dataGridViewData.Name = "dataGridViewData";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewData.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewData.RowHeadersVisible = false;
            this.dataGridViewData.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewData.Size = new System.Drawing.Size(599, 192);
            this.dataGridViewData.TabIndex = 0;
            // 
            // ColumnPipeSelect
            // 
            this.ColumnPipeSelect.HeaderText = "Export";
            this.ColumnPipeSelect.Name = "ColumnPipeSelect";
            this.ColumnPipeSelect.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnPipeSelect.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.ColumnPipeSelect.Width = 50;
            // 
            // ColumnPipeName
            // 
            this.ColumnPipeName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnPipeName.HeaderText = "Pipe name";
            this.ColumnPipeName.Name = "ColumnPipeName";
            // 
            // ColumnPipeType
            // 
            this.ColumnPipeType.HeaderText = "Type";
            this.ColumnPipeType.Name = "ColumnPipeType";
            this.ColumnPipeType.Width = 60;
            // 
            // Columnplit
            // 
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.Columnplit.DefaultCellStyle = dataGridViewCellStyle3;
            this.Columnplit.HeaderText = "";
            this.Columnplit.Name = "Columnplit";
            this.Columnplit.ReadOnly = true;
            this.Columnplit.Width = 5;
            // 
            // ColumnShaftSelect
            // 
            this.ColumnShaftSelect.HeaderText = "Export";
            this.ColumnShaftSelect.Name = "ColumnShaftSelect";
            this.ColumnShaftSelect.Width = 50;
            // 
            // ColumnShaftName
            // 
            this.ColumnShaftName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnShaftName.HeaderText = "Shaft name";
            this.ColumnShaftName.Name = "ColumnShaftName";
            // 
            // ColumnShaftType
            // 
            this.ColumnShaftType.HeaderText = "Type";
            this.ColumnShaftType.Name = "ColumnShaftType";
            this.ColumnShaftType.Width = 60;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox1.Controls.Add(this.radioButtonType);
            this.groupBox1.Controls.Add(this.radioButtonName);
            this.groupBox1.Location = new System.Drawing.Point(34, 245);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(127, 83);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Group output objects";
            // 
            // radioButtonType
            // 
            this.radioButtonType.AutoSize = true;
            this.radioButtonType.Location = new System.Drawing.Point(21, 52);
            this.radioButtonType.Name = "radioButtonType";
            this.radioButtonType.Size = new System.Drawing.Size(49, 17);
            this.radioButtonType.TabIndex = 1;
            this.radioButtonType.Text = "Type";
            this.radioButtonType.UseVisualStyleBackColor = true;
            // 
            // radioButtonName
            // 
            this.radioButtonName.AutoSize = true;
            this.radioButtonName.Checked = true;
            this.radioButtonName.Location = new System.Drawing.Point(21, 29);
            this.radioButtonName.Name = "radioButtonName";
            this.radioButtonName.Size = new System.Drawing.Size(53, 17);
            this.radioButtonName.TabIndex = 0;
            this.radioButtonName.TabStop = true;
            this.radioButtonName.Text = "Name";
            this.radioButtonName.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.buttonExportObjects);
            this.groupBox2.Controls.Add(this.buttonExportStations);
            this.groupBox2.Location = new System.Drawing.Point(454, 245);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(179, 83);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Export CSV";
            // 
            // buttonExportObjects
            // 
            this.buttonExportObjects.Location = new System.Drawing.Point(16, 49);
            this.buttonExportObjects.Name = "buttonExportObjects";
            this.buttonExportObjects.Size = new System.Drawing.Size(149, 23);
            this.buttonExportObjects.TabIndex = 1;
            this.buttonExportObjects.Text = "Objektschadensklasse";
            this.buttonExportObjects.UseVisualStyleBackColor = true;
            this.buttonExportObjects.Click += new System.EventHandler(this.buttonExportObjects_Click);
            // 
            // buttonExportStations
            // 
            this.buttonExportStations.Location = new System.Drawing.Point(16, 19);
            this.buttonExportStations.Name = "buttonExportStations";
            this.buttonExportStations.Size = new System.Drawing.Size(149, 23);
            this.buttonExportStations.TabIndex = 0;
            this.buttonExportStations.Text = "Einzelschadensklasse";
            this.buttonExportStations.UseVisualStyleBackColor = true;
            this.buttonExportStations.Click += new System.EventHandler(this.buttonExportStations_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom |  System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.Location = new System.Drawing.Point(558, 347);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 3;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // ExportView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(667, 382);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.dataGridViewData);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ExportView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export CSV";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewData)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dataGridViewData;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButtonType;
        private System.Windows.Forms.RadioButton radioButtonName;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button buttonExportObjects;
        private System.Windows.Forms.Button buttonExportStations;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnPipeSelect;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnPipeName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnPipeType;
        private System.Windows.Forms.DataGridViewTextBoxColumn Columnplit;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnShaftSelect;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnShaftName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnShaftType;
    }
}
