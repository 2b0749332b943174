namespace DTM
{
    partial class MassDialog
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
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MassDialog));
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.dtmNumOfPointsLB = new System.Windows.Forms.Label();
            this.selectDtmCB = new System.Windows.Forms.ComboBox();
            this.reportCB = new System.Windows.Forms.CheckBox();
            this.selectFileBtn = new System.Windows.Forms.Button();
            this.singleDtmCB = new System.Windows.Forms.CheckBox();
            this.checkBoxCreateTop = new System.Windows.Forms.CheckBox();
            this.checkBoxCreateBottom = new System.Windows.Forms.CheckBox();
            this.groupBoxCreateHorizont = new System.Windows.Forms.GroupBox();
            this.radioButtonBottomMinZ = new System.Windows.Forms.RadioButton();
            this.radioButtonBottomMaxZ = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxAlignmentLevel = new System.Windows.Forms.TextBox();
            this.radioButtonTopMinZ = new System.Windows.Forms.RadioButton();
            this.radioButtonTopMaxZ = new System.Windows.Forms.RadioButton();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.groupBoxCreateHorizont.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            this.SuspendLayout();
            // 
            // okBtn
            // 
            this.okBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.okBtn.Location = new System.Drawing.Point(357, 215);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 23);
            this.okBtn.TabIndex = 19;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cancelBtn.Location = new System.Drawing.Point(453, 215);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 18;
            this.cancelBtn.Text = "Abbruch";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // dtmNumOfPointsLB
            // 
            this.dtmNumOfPointsLB.AutoSize = true;
            this.dtmNumOfPointsLB.Location = new System.Drawing.Point(125, 27);
            this.dtmNumOfPointsLB.Name = "dtmNumOfPointsLB";
            this.dtmNumOfPointsLB.Size = new System.Drawing.Size(36, 13);
            this.dtmNumOfPointsLB.TabIndex = 17;
            this.dtmNumOfPointsLB.Text = "Empty";
            // 
            // selectDtmCB
            // 
            this.selectDtmCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.selectDtmCB.FormattingEnabled = true;
            this.selectDtmCB.Location = new System.Drawing.Point(12, 24);
            this.selectDtmCB.Name = "selectDtmCB";
            this.selectDtmCB.Size = new System.Drawing.Size(100, 21);
            this.selectDtmCB.TabIndex = 16;
            this.selectDtmCB.SelectedIndexChanged += new System.EventHandler(this.selectDtmCB_SelectedIndexChanged);
            // 
            // reportCB
            // 
            this.reportCB.AutoSize = true;
            this.reportCB.Location = new System.Drawing.Point(12, 75);
            this.reportCB.Name = "reportCB";
            this.reportCB.Size = new System.Drawing.Size(96, 17);
            this.reportCB.TabIndex = 20;
            this.reportCB.Text = "Ausgabe-Datei";
            this.reportCB.UseVisualStyleBackColor = true;
            // 
            // selectFileBtn
            // 
            this.selectFileBtn.Location = new System.Drawing.Point(115, 71);
            this.selectFileBtn.Name = "selectFileBtn";
            this.selectFileBtn.Size = new System.Drawing.Size(75, 23);
            this.selectFileBtn.TabIndex = 21;
            this.selectFileBtn.Text = "...";
            this.selectFileBtn.UseVisualStyleBackColor = true;
            this.selectFileBtn.Click += new System.EventHandler(this.selectFileBtn_Click);
            // 
            // singleDtmCB
            // 
            this.singleDtmCB.AutoSize = true;
            this.singleDtmCB.Location = new System.Drawing.Point(12, 104);
            this.singleDtmCB.Name = "singleDtmCB";
            this.singleDtmCB.Size = new System.Drawing.Size(83, 17);
            this.singleDtmCB.TabIndex = 22;
            this.singleDtmCB.Text = "Single DGM";
            this.singleDtmCB.UseVisualStyleBackColor = true;
            this.singleDtmCB.CheckedChanged += new System.EventHandler(this.singleDtmCB_CheckedChanged);
            // 
            // checkBoxCreateTop
            // 
            this.checkBoxCreateTop.AutoSize = true;
            this.checkBoxCreateTop.Location = new System.Drawing.Point(15, 28);
            this.checkBoxCreateTop.Name = "checkBoxCreateTop";
            this.checkBoxCreateTop.Size = new System.Drawing.Size(87, 17);
            this.checkBoxCreateTop.TabIndex = 24;
            this.checkBoxCreateTop.Text = "CreateTop H";
            this.checkBoxCreateTop.UseVisualStyleBackColor = true;
            this.checkBoxCreateTop.CheckedChanged += new System.EventHandler(this.checkBoxCreateTop_CheckedChanged);
            // 
            // checkBoxCreateBottom
            // 
            this.checkBoxCreateBottom.AutoSize = true;
            this.checkBoxCreateBottom.Location = new System.Drawing.Point(15, 76);
            this.checkBoxCreateBottom.Name = "checkBoxCreateBottom";
            this.checkBoxCreateBottom.Size = new System.Drawing.Size(103, 17);
            this.checkBoxCreateBottom.TabIndex = 25;
            this.checkBoxCreateBottom.Text = "Create bottom H";
            this.checkBoxCreateBottom.UseVisualStyleBackColor = true;
            this.checkBoxCreateBottom.CheckedChanged += new System.EventHandler(this.checkBoxCreateBottom_CheckedChanged);
            // 
            // groupBoxCreateHorizont
            // 
            this.groupBoxCreateHorizont.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxCreateHorizont.Controls.Add(this.radioButtonBottomMinZ);
            this.groupBoxCreateHorizont.Controls.Add(this.radioButtonBottomMaxZ);
            this.groupBoxCreateHorizont.Controls.Add(this.label1);
            this.groupBoxCreateHorizont.Controls.Add(this.textBoxAlignmentLevel);
            this.groupBoxCreateHorizont.Controls.Add(this.radioButtonTopMinZ);
            this.groupBoxCreateHorizont.Controls.Add(this.radioButtonTopMaxZ);
            this.groupBoxCreateHorizont.Controls.Add(this.checkBoxCreateTop);
            this.groupBoxCreateHorizont.Controls.Add(this.checkBoxCreateBottom);
            this.groupBoxCreateHorizont.Location = new System.Drawing.Point(220, 21);
            this.groupBoxCreateHorizont.Name = "groupBoxCreateHorizont";
            this.groupBoxCreateHorizont.Size = new System.Drawing.Size(312, 144);
            this.groupBoxCreateHorizont.TabIndex = 26;
            this.groupBoxCreateHorizont.TabStop = false;
            this.groupBoxCreateHorizont.Text = "Create Horizonts";
            // 
            // radioButtonBottomMinZ
            // 
            this.radioButtonBottomMinZ.AutoSize = true;
            this.radioButtonBottomMinZ.Location = new System.Drawing.Point(182, 87);
            this.radioButtonBottomMinZ.Name = "radioButtonBottomMinZ";
            this.radioButtonBottomMinZ.Size = new System.Drawing.Size(91, 17);
            this.radioButtonBottomMinZ.TabIndex = 31;
            this.radioButtonBottomMinZ.Text = "Bottom MIN Z";
            this.radioButtonBottomMinZ.UseVisualStyleBackColor = true;
            // 
            // radioButtonBottomMaxZ
            // 
            this.radioButtonBottomMaxZ.AutoSize = true;
            this.radioButtonBottomMaxZ.Location = new System.Drawing.Point(182, 64);
            this.radioButtonBottomMaxZ.Name = "radioButtonBottomMaxZ";
            this.radioButtonBottomMaxZ.Size = new System.Drawing.Size(94, 17);
            this.radioButtonBottomMaxZ.TabIndex = 30;
            this.radioButtonBottomMaxZ.Text = "Bottom MAX Z";
            this.radioButtonBottomMaxZ.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(179, 118);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 13);
            this.label1.TabIndex = 29;
            this.label1.Text = "Level (m)";
            // 
            // textBoxAlignmentLevel
            // 
            this.textBoxAlignmentLevel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxAlignmentLevel.Location = new System.Drawing.Point(238, 115);
            this.textBoxAlignmentLevel.Name = "textBoxAlignmentLevel";
            this.textBoxAlignmentLevel.Size = new System.Drawing.Size(46, 20);
            this.textBoxAlignmentLevel.TabIndex = 28;
            this.textBoxAlignmentLevel.Text = "0.0";
            // 
            // radioButtonTopMinZ
            // 
            this.radioButtonTopMinZ.AutoSize = true;
            this.radioButtonTopMinZ.Location = new System.Drawing.Point(182, 41);
            this.radioButtonTopMinZ.Name = "radioButtonTopMinZ";
            this.radioButtonTopMinZ.Size = new System.Drawing.Size(77, 17);
            this.radioButtonTopMinZ.TabIndex = 27;
            this.radioButtonTopMinZ.Text = "Top MIN Z";
            this.radioButtonTopMinZ.UseVisualStyleBackColor = true;
            // 
            // radioButtonTopMaxZ
            // 
            this.radioButtonTopMaxZ.AutoSize = true;
            this.radioButtonTopMaxZ.Checked = true;
            this.radioButtonTopMaxZ.Location = new System.Drawing.Point(182, 18);
            this.radioButtonTopMaxZ.Name = "radioButtonTopMaxZ";
            this.radioButtonTopMaxZ.Size = new System.Drawing.Size(80, 17);
            this.radioButtonTopMaxZ.TabIndex = 26;
            this.radioButtonTopMaxZ.TabStop = true;
            this.radioButtonTopMaxZ.Text = "Top MAX Z";
            this.radioButtonTopMaxZ.UseVisualStyleBackColor = true;
            // 
            // pictureBox6
            // 
            this.pictureBox6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBox6.BackgroundImage = global::DTM.Properties.Resources.masses_big;
            this.pictureBox6.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox6.Location = new System.Drawing.Point(301, 193);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new System.Drawing.Size(45, 45);
            this.pictureBox6.TabIndex = 23;
            this.pictureBox6.TabStop = false;
            // 
            // MassDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(545, 250);
            this.Controls.Add(this.groupBoxCreateHorizont);
            this.Controls.Add(this.pictureBox6);
            this.Controls.Add(this.singleDtmCB);
            this.Controls.Add(this.selectFileBtn);
            this.Controls.Add(this.reportCB);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.dtmNumOfPointsLB);
            this.Controls.Add(this.selectDtmCB);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MassDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Massenberechnung";
            this.groupBoxCreateHorizont.ResumeLayout(false);
            this.groupBoxCreateHorizont.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button okBtn;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Label dtmNumOfPointsLB;
        private System.Windows.Forms.ComboBox selectDtmCB;
        private System.Windows.Forms.CheckBox reportCB;
        private System.Windows.Forms.Button selectFileBtn;
        private System.Windows.Forms.CheckBox singleDtmCB;
        private System.Windows.Forms.PictureBox pictureBox6;
        private System.Windows.Forms.CheckBox checkBoxCreateTop;
        private System.Windows.Forms.CheckBox checkBoxCreateBottom;
        private System.Windows.Forms.GroupBox groupBoxCreateHorizont;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxAlignmentLevel;
        private System.Windows.Forms.RadioButton radioButtonTopMinZ;
        private System.Windows.Forms.RadioButton radioButtonTopMaxZ;
        private System.Windows.Forms.RadioButton radioButtonBottomMinZ;
        private System.Windows.Forms.RadioButton radioButtonBottomMaxZ;
    }
}
