namespace Klotoida.Axis.Views
{
    partial class ConvertLandXMLDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConvertLandXMLDialog));
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonSelectFile = new System.Windows.Forms.Button();
            this.checkBoxDrawAxes = new System.Windows.Forms.CheckBox();
            this.checkBoxExport21 = new System.Windows.Forms.CheckBox();
            this.checkBoxExport40 = new System.Windows.Forms.CheckBox();
            this.buttonConvertLandXML = new System.Windows.Forms.Button();
            this.textBoxFilePath = new System.Windows.Forms.TextBox();
            this.listBoxInfo = new System.Windows.Forms.ListBox();
            this.buttonOpenExportDir = new System.Windows.Forms.Button();
            this.buttonOpenSourceDir = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(583, 357);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 0;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonSelectFile
            // 
            this.buttonSelectFile.Location = new System.Drawing.Point(12, 61);
            this.buttonSelectFile.Name = "buttonSelectFile";
            this.buttonSelectFile.Size = new System.Drawing.Size(117, 23);
            this.buttonSelectFile.TabIndex = 1;
            this.buttonSelectFile.Text = "Select LandXML";
            this.buttonSelectFile.UseVisualStyleBackColor = true;
            this.buttonSelectFile.Click += new System.EventHandler(this.buttonSelectFile_Click);
            // 
            // checkBoxDrawAxes
            // 
            this.checkBoxDrawAxes.AutoSize = true;
            this.checkBoxDrawAxes.Location = new System.Drawing.Point(107, 108);
            this.checkBoxDrawAxes.Name = "checkBoxDrawAxes";
            this.checkBoxDrawAxes.Size = new System.Drawing.Size(76, 17);
            this.checkBoxDrawAxes.TabIndex = 3;
            this.checkBoxDrawAxes.Text = "Draw axes";
            this.checkBoxDrawAxes.UseVisualStyleBackColor = true;
            // 
            // checkBoxExport21
            // 
            this.checkBoxExport21.AutoSize = true;
            this.checkBoxExport21.Checked = true;
            this.checkBoxExport21.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxExport21.Location = new System.Drawing.Point(12, 131);
            this.checkBoxExport21.Name = "checkBoxExport21";
            this.checkBoxExport21.Size = new System.Drawing.Size(79, 17);
            this.checkBoxExport21.TabIndex = 2;
            this.checkBoxExport21.Text = "Export D21";
            this.checkBoxExport21.UseVisualStyleBackColor = true;
            this.checkBoxExport21.CheckedChanged += new System.EventHandler(this.checkBoxExport21_CheckedChanged);
            // 
            // checkBoxExport40
            // 
            this.checkBoxExport40.AutoSize = true;
            this.checkBoxExport40.Checked = true;
            this.checkBoxExport40.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxExport40.Location = new System.Drawing.Point(12, 108);
            this.checkBoxExport40.Name = "checkBoxExport40";
            this.checkBoxExport40.Size = new System.Drawing.Size(79, 17);
            this.checkBoxExport40.TabIndex = 1;
            this.checkBoxExport40.Text = "Export D40";
            this.checkBoxExport40.UseVisualStyleBackColor = true;
            this.checkBoxExport40.CheckedChanged += new System.EventHandler(this.checkBoxExport40_CheckedChanged);
            // 
            // buttonConvertLandXML
            // 
            this.buttonConvertLandXML.Location = new System.Drawing.Point(210, 125);
            this.buttonConvertLandXML.Name = "buttonConvertLandXML";
            this.buttonConvertLandXML.Size = new System.Drawing.Size(89, 23);
            this.buttonConvertLandXML.TabIndex = 0;
            this.buttonConvertLandXML.Text = "Convert";
            this.buttonConvertLandXML.UseVisualStyleBackColor = true;
            this.buttonConvertLandXML.Click += new System.EventHandler(this.buttonConvertLandXML_Click);
            // 
            // textBoxFilePath
            // 
            this.textBoxFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxFilePath.Location = new System.Drawing.Point(12, 35);
            this.textBoxFilePath.Name = "textBoxFilePath";
            this.textBoxFilePath.ReadOnly = true;
            this.textBoxFilePath.Size = new System.Drawing.Size(646, 20);
            this.textBoxFilePath.TabIndex = 18;
            // 
            // listBoxInfo
            // 
            this.listBoxInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxInfo.FormattingEnabled = true;
            this.listBoxInfo.Location = new System.Drawing.Point(12, 170);
            this.listBoxInfo.Name = "listBoxInfo";
            this.listBoxInfo.Size = new System.Drawing.Size(646, 160);
            this.listBoxInfo.TabIndex = 19;
            // 
            // buttonOpenExportDir
            // 
            this.buttonOpenExportDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOpenExportDir.Location = new System.Drawing.Point(526, 127);
            this.buttonOpenExportDir.Name = "buttonOpenExportDir";
            this.buttonOpenExportDir.Size = new System.Drawing.Size(132, 23);
            this.buttonOpenExportDir.TabIndex = 20;
            this.buttonOpenExportDir.Text = "Export directory";
            this.buttonOpenExportDir.UseVisualStyleBackColor = true;
            this.buttonOpenExportDir.Click += new System.EventHandler(this.buttonOpenFolder_Click);
            // 
            // buttonOpenSourceDir
            // 
            this.buttonOpenSourceDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOpenSourceDir.Location = new System.Drawing.Point(526, 61);
            this.buttonOpenSourceDir.Name = "buttonOpenSourceDir";
            this.buttonOpenSourceDir.Size = new System.Drawing.Size(132, 23);
            this.buttonOpenSourceDir.TabIndex = 21;
            this.buttonOpenSourceDir.Text = "Show in directory";
            this.buttonOpenSourceDir.UseVisualStyleBackColor = true;
            this.buttonOpenSourceDir.Click += new System.EventHandler(this.buttonOpenSourceDir_Click);
            // 
            // ConvertLandXMLDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(670, 392);
            this.Controls.Add(this.buttonOpenSourceDir);
            this.Controls.Add(this.buttonOpenExportDir);
            this.Controls.Add(this.listBoxInfo);
            this.Controls.Add(this.buttonConvertLandXML);
            this.Controls.Add(this.checkBoxDrawAxes);
            this.Controls.Add(this.textBoxFilePath);
            this.Controls.Add(this.checkBoxExport21);
            this.Controls.Add(this.checkBoxExport40);
            this.Controls.Add(this.buttonSelectFile);
            this.Controls.Add(this.buttonClose);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ConvertLandXMLDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ConvertLandXML2DA";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonSelectFile;
        private System.Windows.Forms.CheckBox checkBoxDrawAxes;
        private System.Windows.Forms.CheckBox checkBoxExport21;
        private System.Windows.Forms.CheckBox checkBoxExport40;
        private System.Windows.Forms.Button buttonConvertLandXML;
        private System.Windows.Forms.TextBox textBoxFilePath;
        private System.Windows.Forms.ListBox listBoxInfo;
        private System.Windows.Forms.Button buttonOpenExportDir;
        private System.Windows.Forms.Button buttonOpenSourceDir;
    }
}
