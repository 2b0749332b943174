namespace SewageCommands.CreateShaftBlock
{
    partial class ShaftForm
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShaftForm));
            this.buttonOk = new System.Windows.Forms.Button();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.buttonDmpAlignment = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.checkBoxBauwerk = new System.Windows.Forms.CheckBox();
            this.checkBoxPipeOut = new System.Windows.Forms.CheckBox();
            this.checkBoxPipeIn = new System.Windows.Forms.CheckBox();
            this.comboBoxBauwerk = new System.Windows.Forms.ComboBox();
            this.labelBuilding = new System.Windows.Forms.Label();
            this.comboBoxCoverT = new System.Windows.Forms.ComboBox();
            this.comboBoxPipeOut = new System.Windows.Forms.ComboBox();
            this.comboBoxPipeIn = new System.Windows.Forms.ComboBox();
            this.labelShaftCover = new System.Windows.Forms.Label();
            this.labelPipeOut = new System.Windows.Forms.Label();
            this.labelPipeIn = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.buttonPAttributesSMP = new System.Windows.Forms.Button();
            this.buttonPAttributesCover = new System.Windows.Forms.Button();
            this.labelDiameter = new System.Windows.Forms.Label();
            this.listBoxDiameters = new System.Windows.Forms.ListBox();
            this.comboBoxSmp = new System.Windows.Forms.ComboBox();
            this.labelSMP = new System.Windows.Forms.Label();
            this.comboBoxCoverS = new System.Windows.Forms.ComboBox();
            this.labelCover = new System.Windows.Forms.Label();
            this.labelSchacht = new System.Windows.Forms.Label();
            this.comboBoxShaftT = new System.Windows.Forms.ComboBox();
            this.buttonPAttributesShaft = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.Location = new System.Drawing.Point(362, 357);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(57, 23);
            this.buttonOk.TabIndex = 6;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // errorProvider1
            // 
            this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider1.ContainerControl = this;
            // 
            // buttonDmpAlignment
            // 
            this.errorProvider1.SetIconAlignment(this.buttonDmpAlignment, System.Windows.Forms.ErrorIconAlignment.BottomLeft);
            this.buttonDmpAlignment.Image = ((System.Drawing.Image)(resources.GetObject("buttonDmpAlignment.Image")));
            this.buttonDmpAlignment.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.buttonDmpAlignment.Location = new System.Drawing.Point(323, 305);
            this.buttonDmpAlignment.Name = "buttonDmpAlignment";
            this.buttonDmpAlignment.Size = new System.Drawing.Size(96, 32);
            this.buttonDmpAlignment.TabIndex = 24;
            this.buttonDmpAlignment.Text = "DMP align";
            this.buttonDmpAlignment.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip1.SetToolTip(this.buttonDmpAlignment, "Achse/Polylinie zur Ausrichtung der Schachtabdeckung anwählen");
            this.buttonDmpAlignment.UseVisualStyleBackColor = true;
            this.buttonDmpAlignment.Click += new System.EventHandler(this.buttondmpAlignment_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(411, 240);
            this.tabControl1.TabIndex = 16;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.checkBoxBauwerk);
            this.tabPage1.Controls.Add(this.checkBoxPipeOut);
            this.tabPage1.Controls.Add(this.checkBoxPipeIn);
            this.tabPage1.Controls.Add(this.comboBoxBauwerk);
            this.tabPage1.Controls.Add(this.labelBuilding);
            this.tabPage1.Controls.Add(this.comboBoxCoverT);
            this.tabPage1.Controls.Add(this.comboBoxPipeOut);
            this.tabPage1.Controls.Add(this.comboBoxPipeIn);
            this.tabPage1.Controls.Add(this.labelShaftCover);
            this.tabPage1.Controls.Add(this.labelPipeOut);
            this.tabPage1.Controls.Add(this.labelPipeIn);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(403, 214);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Bestand";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // checkBoxBauwerk
            // 
            this.checkBoxBauwerk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxBauwerk.AutoSize = true;
            this.checkBoxBauwerk.Location = new System.Drawing.Point(324, 131);
            this.checkBoxBauwerk.Name = "checkBoxBauwerk";
            this.checkBoxBauwerk.Size = new System.Drawing.Size(15, 14);
            this.checkBoxBauwerk.TabIndex = 28;
            this.checkBoxBauwerk.UseVisualStyleBackColor = true;
            // 
            // checkBoxPipeOut
            // 
            this.checkBoxPipeOut.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxPipeOut.AutoSize = true;
            this.checkBoxPipeOut.Checked = true;
            this.checkBoxPipeOut.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxPipeOut.Enabled = false;
            this.checkBoxPipeOut.Location = new System.Drawing.Point(324, 75);
            this.checkBoxPipeOut.Name = "checkBoxPipeOut";
            this.checkBoxPipeOut.Size = new System.Drawing.Size(15, 14);
            this.checkBoxPipeOut.TabIndex = 27;
            this.checkBoxPipeOut.UseVisualStyleBackColor = true;
            // 
            // checkBoxPipeIn
            // 
            this.checkBoxPipeIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxPipeIn.AutoSize = true;
            this.checkBoxPipeIn.Checked = true;
            this.checkBoxPipeIn.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxPipeIn.Enabled = false;
            this.checkBoxPipeIn.Location = new System.Drawing.Point(324, 47);
            this.checkBoxPipeIn.Name = "checkBoxPipeIn";
            this.checkBoxPipeIn.Size = new System.Drawing.Size(15, 14);
            this.checkBoxPipeIn.TabIndex = 26;
            this.checkBoxPipeIn.UseVisualStyleBackColor = true;
            // 
            // comboBoxBauwerk
            // 
            this.comboBoxBauwerk.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxBauwerk.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBauwerk.FormattingEnabled = true;
            this.comboBoxBauwerk.Location = new System.Drawing.Point(88, 126);
            this.comboBoxBauwerk.Name = "comboBoxBauwerk";
            this.comboBoxBauwerk.Size = new System.Drawing.Size(201, 21);
            this.comboBoxBauwerk.TabIndex = 25;
            // 
            // labelBuilding
            // 
            this.labelBuilding.AutoSize = true;
            this.labelBuilding.Location = new System.Drawing.Point(10, 129);
            this.labelBuilding.Name = "labelBuilding";
            this.labelBuilding.Size = new System.Drawing.Size(49, 13);
            this.labelBuilding.TabIndex = 24;
            this.labelBuilding.Text = "Bauwerk";
            // 
            // comboBoxCoverT
            // 
            this.comboBoxCoverT.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxCoverT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCoverT.FormattingEnabled = true;
            this.comboBoxCoverT.Location = new System.Drawing.Point(88, 15);
            this.comboBoxCoverT.Name = "comboBoxCoverT";
            this.comboBoxCoverT.Size = new System.Drawing.Size(201, 21);
            this.comboBoxCoverT.TabIndex = 21;
            // 
            // comboBoxPipeOut
            // 
            this.comboBoxPipeOut.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxPipeOut.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPipeOut.FormattingEnabled = true;
            this.comboBoxPipeOut.Location = new System.Drawing.Point(88, 70);
            this.comboBoxPipeOut.Name = "comboBoxPipeOut";
            this.comboBoxPipeOut.Size = new System.Drawing.Size(201, 21);
            this.comboBoxPipeOut.TabIndex = 20;
            // 
            // comboBoxPipeIn
            // 
            this.comboBoxPipeIn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxPipeIn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPipeIn.FormattingEnabled = true;
            this.comboBoxPipeIn.Location = new System.Drawing.Point(88, 43);
            this.comboBoxPipeIn.Name = "comboBoxPipeIn";
            this.comboBoxPipeIn.Size = new System.Drawing.Size(201, 21);
            this.comboBoxPipeIn.TabIndex = 19;
            // 
            // labelShaftCover
            // 
            this.labelShaftCover.AutoSize = true;
            this.labelShaftCover.Location = new System.Drawing.Point(10, 18);
            this.labelShaftCover.Name = "labelShaftCover";
            this.labelShaftCover.Size = new System.Drawing.Size(62, 13);
            this.labelShaftCover.TabIndex = 18;
            this.labelShaftCover.Text = "Shaft cover";
            // 
            // labelPipeOut
            // 
            this.labelPipeOut.AutoSize = true;
            this.labelPipeOut.Location = new System.Drawing.Point(10, 73);
            this.labelPipeOut.Name = "labelPipeOut";
            this.labelPipeOut.Size = new System.Drawing.Size(46, 13);
            this.labelPipeOut.TabIndex = 17;
            this.labelPipeOut.Text = "Pipe out";
            // 
            // labelPipeIn
            // 
            this.labelPipeIn.AutoSize = true;
            this.labelPipeIn.Location = new System.Drawing.Point(10, 46);
            this.labelPipeIn.Name = "labelPipeIn";
            this.labelPipeIn.Size = new System.Drawing.Size(42, 13);
            this.labelPipeIn.TabIndex = 16;
            this.labelPipeIn.Text = "Pipe in ";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.buttonPAttributesSMP);
            this.tabPage2.Controls.Add(this.buttonPAttributesCover);
            this.tabPage2.Controls.Add(this.labelDiameter);
            this.tabPage2.Controls.Add(this.listBoxDiameters);
            this.tabPage2.Controls.Add(this.comboBoxSmp);
            this.tabPage2.Controls.Add(this.labelSMP);
            this.tabPage2.Controls.Add(this.comboBoxCoverS);
            this.tabPage2.Controls.Add(this.labelCover);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(403, 214);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Planung";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // buttonPAttributesSMP
            // 
            this.buttonPAttributesSMP.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonPAttributesSMP.Location = new System.Drawing.Point(324, 41);
            this.buttonPAttributesSMP.Name = "buttonPAttributesSMP";
            this.buttonPAttributesSMP.Size = new System.Drawing.Size(65, 23);
            this.buttonPAttributesSMP.TabIndex = 15;
            this.buttonPAttributesSMP.Text = "Attributes";
            this.buttonPAttributesSMP.UseVisualStyleBackColor = true;
            this.buttonPAttributesSMP.Visible = false;
            this.buttonPAttributesSMP.Click += new System.EventHandler(this.buttonAttributes_Click);
            // 
            // buttonPAttributesCover
            // 
            this.buttonPAttributesCover.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonPAttributesCover.Location = new System.Drawing.Point(324, 13);
            this.buttonPAttributesCover.Name = "buttonPAttributesCover";
            this.buttonPAttributesCover.Size = new System.Drawing.Size(65, 23);
            this.buttonPAttributesCover.TabIndex = 14;
            this.buttonPAttributesCover.Text = "Attributes";
            this.buttonPAttributesCover.UseVisualStyleBackColor = true;
            this.buttonPAttributesCover.Visible = false;
            this.buttonPAttributesCover.Click += new System.EventHandler(this.buttonAttributes_Click);
            // 
            // labelDiameter
            // 
            this.labelDiameter.AutoSize = true;
            this.labelDiameter.Location = new System.Drawing.Point(10, 97);
            this.labelDiameter.Name = "labelDiameter";
            this.labelDiameter.Size = new System.Drawing.Size(79, 13);
            this.labelDiameter.TabIndex = 13;
            this.labelDiameter.Text = "Diameters (mm)";
            // 
            // listBoxDiameters
            // 
            this.listBoxDiameters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.listBoxDiameters.FormattingEnabled = true;
            this.listBoxDiameters.Location = new System.Drawing.Point(13, 119);
            this.listBoxDiameters.Name = "listBoxDiameters";
            this.listBoxDiameters.Size = new System.Drawing.Size(76, 82);
            this.listBoxDiameters.TabIndex = 12;
            // 
            // comboBoxSmp
            // 
            this.comboBoxSmp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxSmp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSmp.FormattingEnabled = true;
            this.comboBoxSmp.Location = new System.Drawing.Point(88, 43);
            this.comboBoxSmp.Name = "comboBoxSmp";
            this.comboBoxSmp.Size = new System.Drawing.Size(201, 21);
            this.comboBoxSmp.TabIndex = 9;
            // 
            // labelSMP
            // 
            this.labelSMP.AutoSize = true;
            this.labelSMP.Location = new System.Drawing.Point(10, 46);
            this.labelSMP.Name = "labelSMP";
            this.labelSMP.Size = new System.Drawing.Size(58, 13);
            this.labelSMP.TabIndex = 8;
            this.labelSMP.Text = "SMP Shaft";
            // 
            // comboBoxCoverS
            // 
            this.comboBoxCoverS.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxCoverS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCoverS.FormattingEnabled = true;
            this.comboBoxCoverS.Location = new System.Drawing.Point(88, 15);
            this.comboBoxCoverS.Name = "comboBoxCoverS";
            this.comboBoxCoverS.Size = new System.Drawing.Size(201, 21);
            this.comboBoxCoverS.TabIndex = 7;
            // 
            // labelCover
            // 
            this.labelCover.AutoSize = true;
            this.labelCover.Location = new System.Drawing.Point(10, 18);
            this.labelCover.Name = "labelCover";
            this.labelCover.Size = new System.Drawing.Size(62, 13);
            this.labelCover.TabIndex = 6;
            this.labelCover.Text = "Shaft cover";
            // 
            // labelSchacht
            // 
            this.labelSchacht.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelSchacht.AutoSize = true;
            this.labelSchacht.Location = new System.Drawing.Point(26, 276);
            this.labelSchacht.Name = "labelSchacht";
            this.labelSchacht.Size = new System.Drawing.Size(65, 13);
            this.labelSchacht.TabIndex = 23;
            this.labelSchacht.Text = "Shaft create";
            // 
            // comboBoxShaftT
            // 
            this.comboBoxShaftT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.comboBoxShaftT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxShaftT.FormattingEnabled = true;
            this.comboBoxShaftT.Location = new System.Drawing.Point(104, 273);
            this.comboBoxShaftT.Name = "comboBoxShaftT";
            this.comboBoxShaftT.Size = new System.Drawing.Size(201, 21);
            this.comboBoxShaftT.TabIndex = 22;
            // 
            // buttonPAttributesShaft
            // 
            this.buttonPAttributesShaft.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonPAttributesShaft.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonPAttributesShaft.Location = new System.Drawing.Point(323, 272);
            this.buttonPAttributesShaft.Name = "buttonPAttributesShaft";
            this.buttonPAttributesShaft.Size = new System.Drawing.Size(96, 23);
            this.buttonPAttributesShaft.TabIndex = 16;
            this.buttonPAttributesShaft.Text = "Attributes";
            this.buttonPAttributesShaft.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip1.SetToolTip(this.buttonPAttributesShaft, "Details zu den Attributwerten");
            this.buttonPAttributesShaft.UseVisualStyleBackColor = true;
            this.buttonPAttributesShaft.Click += new System.EventHandler(this.buttonAttributes_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.BackgroundImage")));
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox1.Location = new System.Drawing.Point(15, 300);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(182, 80);
            this.pictureBox1.TabIndex = 25;
            this.pictureBox1.TabStop = false;
            // 
            // ShaftForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(436, 392);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.buttonDmpAlignment);
            this.Controls.Add(this.buttonPAttributesShaft);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.comboBoxShaftT);
            this.Controls.Add(this.labelSchacht);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShaftForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ShaftForm";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.CheckBox checkBoxBauwerk;
        private System.Windows.Forms.CheckBox checkBoxPipeOut;
        private System.Windows.Forms.CheckBox checkBoxPipeIn;
        private System.Windows.Forms.ComboBox comboBoxBauwerk;
        private System.Windows.Forms.Label labelBuilding;
        private System.Windows.Forms.Label labelSchacht;
        private System.Windows.Forms.ComboBox comboBoxShaftT;
        private System.Windows.Forms.ComboBox comboBoxCoverT;
        private System.Windows.Forms.ComboBox comboBoxPipeOut;
        private System.Windows.Forms.ComboBox comboBoxPipeIn;
        private System.Windows.Forms.Label labelShaftCover;
        private System.Windows.Forms.Label labelPipeOut;
        private System.Windows.Forms.Label labelPipeIn;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Label labelDiameter;
        private System.Windows.Forms.ListBox listBoxDiameters;
        private System.Windows.Forms.ComboBox comboBoxSmp;
        private System.Windows.Forms.Label labelSMP;
        private System.Windows.Forms.ComboBox comboBoxCoverS;
        private System.Windows.Forms.Label labelCover;
        private System.Windows.Forms.Button buttonPAttributesShaft;
        private System.Windows.Forms.Button buttonPAttributesSMP;
        private System.Windows.Forms.Button buttonPAttributesCover;
        private System.Windows.Forms.Button buttonDmpAlignment;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
