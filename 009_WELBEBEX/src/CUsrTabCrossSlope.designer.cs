namespace WELBEBEX
{
    using WELBEBEX.ExportImport.Core;

    partial class CUsrTabCrossSlope
    {
        
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CUsrTabCrossSlope));
            this.ttip = new System.Windows.Forms.ToolTip(this.components);
            this.btnPickCoords = new System.Windows.Forms.Button();
            this.txtStation = new System.Windows.Forms.TextBox();
            this.lblStation = new System.Windows.Forms.Label();
            this.txtValue = new System.Windows.Forms.TextBox();
            this.lblValue = new System.Windows.Forms.Label();
            this.chkLeftOnly = new System.Windows.Forms.CheckBox();
            this.chkRightOnly = new System.Windows.Forms.CheckBox();
            this.txtDeltaS = new System.Windows.Forms.TextBox();
            this.lblDeltaS = new System.Windows.Forms.Label();
            this.lstRightXSlope = new WELBEBEX.CUsrStationValueList();
            this.lstLeftXSlope = new WELBEBEX.CUsrStationValueList();
            this.lblSelection = new System.Windows.Forms.Label();
            this.lblEditLeftRight = new System.Windows.Forms.Label();
            this.lblDeltaS_Explain = new System.Windows.Forms.Label();
            this.buttonExport = new System.Windows.Forms.Button();
            this.buttonImport = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnPickCoords
            // 
            this.btnPickCoords.Image = ((System.Drawing.Image)(resources.GetObject("btnPickCoords.Image")));
            this.btnPickCoords.Location = new System.Drawing.Point(208, 321);
            this.btnPickCoords.Name = "btnPickCoords";
            this.btnPickCoords.Size = new System.Drawing.Size(26, 25);
            this.btnPickCoords.TabIndex = 115;
            this.ttip.SetToolTip(this.btnPickCoords, "Graphisch editieren");
            this.btnPickCoords.Click += new System.EventHandler(this.btnPickCoords_Click);
            // 
            // txtStation
            // 
            this.txtStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtStation.Location = new System.Drawing.Point(101, 321);
            this.txtStation.Name = "txtStation";
            this.txtStation.Size = new System.Drawing.Size(100, 20);
            this.txtStation.TabIndex = 111;
            this.txtStation.Text = "txtStation";
            this.ttip.SetToolTip(this.txtStation, "Gibt die Stationierung des gewählten Punkts an");
            this.txtStation.Leave += new System.EventHandler(this.txtStation_Leave);
            // 
            // lblStation
            // 
            this.lblStation.BackColor = System.Drawing.SystemColors.Window;
            this.lblStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblStation.Location = new System.Drawing.Point(2, 321);
            this.lblStation.Name = "lblStation";
            this.lblStation.Size = new System.Drawing.Size(100, 20);
            this.lblStation.TabIndex = 110;
            this.lblStation.Text = "Station";
            this.lblStation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ttip.SetToolTip(this.lblStation, "Gibt die Stationierung des gewählten Punkts an");
            // 
            // txtValue
            // 
            this.txtValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtValue.Location = new System.Drawing.Point(101, 340);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(100, 20);
            this.txtValue.TabIndex = 113;
            this.txtValue.Text = "txtValue";
            this.ttip.SetToolTip(this.txtValue, "Gibt die Querneigung an der Stelle des gewählten Punkts an");
            this.txtValue.Leave += new System.EventHandler(this.txtValue_Leave);
            // 
            // lblValue
            // 
            this.lblValue.BackColor = System.Drawing.SystemColors.Window;
            this.lblValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblValue.Location = new System.Drawing.Point(2, 340);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(100, 20);
            this.lblValue.TabIndex = 112;
            this.lblValue.Text = "Wert";
            this.lblValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ttip.SetToolTip(this.lblValue, "Gibt die Querneigung an der Stelle des gewählten Punkts an");
            // 
            // chkLeftOnly
            // 
            this.chkLeftOnly.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkLeftOnly.Location = new System.Drawing.Point(290, 321);
            this.chkLeftOnly.Name = "chkLeftOnly";
            this.chkLeftOnly.Size = new System.Drawing.Size(70, 24);
            this.chkLeftOnly.TabIndex = 117;
            this.chkLeftOnly.Text = "Links";
            this.chkLeftOnly.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ttip.SetToolTip(this.chkLeftOnly, "Exklusives Editieren der Querneigung Links aktivieren/aufheben");
            this.chkLeftOnly.CheckedChanged += new System.EventHandler(this.chkLeftOnly_CheckedChanged);
            // 
            // chkRightOnly
            // 
            this.chkRightOnly.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkRightOnly.Location = new System.Drawing.Point(360, 321);
            this.chkRightOnly.Name = "chkRightOnly";
            this.chkRightOnly.Size = new System.Drawing.Size(70, 24);
            this.chkRightOnly.TabIndex = 118;
            this.chkRightOnly.Text = "Rechts";
            this.chkRightOnly.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ttip.SetToolTip(this.chkRightOnly, "Exklusives Editieren der Querneigung Rechts aktivieren/aufheben");
            this.chkRightOnly.CheckedChanged += new System.EventHandler(this.chkOnlyRight_CheckedChanged);
            // 
            // txtDeltaS
            // 
            this.txtDeltaS.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtDeltaS.Location = new System.Drawing.Point(101, 368);
            this.txtDeltaS.Name = "txtDeltaS";
            this.txtDeltaS.Size = new System.Drawing.Size(100, 20);
            this.txtDeltaS.TabIndex = 121;
            this.txtDeltaS.Text = "txtDeltaS";
            this.ttip.SetToolTip(this.txtDeltaS, "Gibt die Querneigung an der Stelle des gewählten Punkts an");
            this.txtDeltaS.Enter += new System.EventHandler(this.txtDeltaS_Enter);
            this.txtDeltaS.Leave += new System.EventHandler(this.txtDeltaS_Leave);
            // 
            // lblDeltaS
            // 
            this.lblDeltaS.BackColor = System.Drawing.SystemColors.Window;
            this.lblDeltaS.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDeltaS.Location = new System.Drawing.Point(2, 368);
            this.lblDeltaS.Name = "lblDeltaS";
            this.lblDeltaS.Size = new System.Drawing.Size(100, 20);
            this.lblDeltaS.TabIndex = 120;
            this.lblDeltaS.Text = "delta s";
            this.lblDeltaS.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ttip.SetToolTip(this.lblDeltaS, "Gibt die Querneigung an der Stelle des gewählten Punkts an");
            // 
            // lstRightXSlope
            // 
            this.lstRightXSlope.ColumnCount = 2;
            this.lstRightXSlope.ColumnWidth0 = 80;
            this.lstRightXSlope.ColumnWidth1 = 80;
            this.lstRightXSlope.ColumnWidth2 = 0;
            this.lstRightXSlope.HeaderText1 = "Wert [%]";
            this.lstRightXSlope.HeaderText2 = "";
            this.lstRightXSlope.Location = new System.Drawing.Point(232, 2);
            this.lstRightXSlope.Name = "lstRightXSlope";
            this.lstRightXSlope.SelectedIndex = -1;
            this.lstRightXSlope.Size = new System.Drawing.Size(198, 284);
            this.lstRightXSlope.TabIndex = 109;
            this.lstRightXSlope.Title = "Rechts";
            this.lstRightXSlope.YOrderAddPolylineButton = 2;
            this.lstRightXSlope.YOrderAddVertexButton = 1;
            this.lstRightXSlope.YOrderPickFromDwgButton = 3;
            this.lstRightXSlope.YOrderRemoveVertexButton = 0;
            this.lstRightXSlope.SelectedIndexChanged += new System.EventHandler(this.lstRightWidth_SelectedIndexChanged);
            this.lstRightXSlope.AddButtonClick += new System.EventHandler(this.lstRightWidth_AddButtonClick);
            this.lstRightXSlope.RemoveButtonClick += new System.EventHandler(this.lstRightWidth_RemoveButtonClick);
            // 
            // lstLeftXSlope
            // 
            this.lstLeftXSlope.ColumnCount = 2;
            this.lstLeftXSlope.ColumnWidth0 = 80;
            this.lstLeftXSlope.ColumnWidth1 = 80;
            this.lstLeftXSlope.ColumnWidth2 = 0;
            this.lstLeftXSlope.HeaderText1 = "Wert [%]";
            this.lstLeftXSlope.HeaderText2 = "";
            this.lstLeftXSlope.Location = new System.Drawing.Point(2, 2);
            this.lstLeftXSlope.Name = "lstLeftXSlope";
            this.lstLeftXSlope.SelectedIndex = -1;
            this.lstLeftXSlope.Size = new System.Drawing.Size(198, 284);
            this.lstLeftXSlope.TabIndex = 108;
            this.lstLeftXSlope.Title = "Links";
            this.lstLeftXSlope.YOrderAddPolylineButton = 2;
            this.lstLeftXSlope.YOrderAddVertexButton = 1;
            this.lstLeftXSlope.YOrderPickFromDwgButton = 3;
            this.lstLeftXSlope.YOrderRemoveVertexButton = 0;
            this.lstLeftXSlope.SelectedIndexChanged += new System.EventHandler(this.lstLeftWidth_SelectedIndexChanged);
            this.lstLeftXSlope.AddButtonClick += new System.EventHandler(this.lstLeftWidth_AddButtonClick);
            this.lstLeftXSlope.RemoveButtonClick += new System.EventHandler(this.lstLeftWidth_RemoveButtonClick);
            // 
            // lblSelection
            // 
            this.lblSelection.Location = new System.Drawing.Point(2, 301);
            this.lblSelection.Name = "lblSelection";
            this.lblSelection.Size = new System.Drawing.Size(100, 20);
            this.lblSelection.TabIndex = 114;
            this.lblSelection.Text = "Auswahl";
            this.lblSelection.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblEditLeftRight
            // 
            this.lblEditLeftRight.Location = new System.Drawing.Point(290, 301);
            this.lblEditLeftRight.Name = "lblEditLeftRight";
            this.lblEditLeftRight.Size = new System.Drawing.Size(100, 20);
            this.lblEditLeftRight.TabIndex = 119;
            this.lblEditLeftRight.Text = "Bearbeiten:";
            this.lblEditLeftRight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDeltaS_Explain
            // 
            this.lblDeltaS_Explain.Location = new System.Drawing.Point(2, 390);
            this.lblDeltaS_Explain.Name = "lblDeltaS_Explain";
            this.lblDeltaS_Explain.Size = new System.Drawing.Size(264, 23);
            this.lblDeltaS_Explain.TabIndex = 122;
            this.lblDeltaS_Explain.Text = "Anrampungsneigung zur nächten Stelle [%]";
            // 
            // buttonExport
            // 
            this.buttonExport.Location = new System.Drawing.Point(290, 368);
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.Size = new System.Drawing.Size(70, 23);
            this.buttonExport.TabIndex = 123;
            this.buttonExport.Text = "Export";
            this.ttip.SetToolTip(this.buttonExport, "Speichert Querneigungen in Datei, *.SLP");
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            // 
            // buttonImport
            // 
            this.buttonImport.Location = new System.Drawing.Point(360, 368);
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.Size = new System.Drawing.Size(70, 23);
            this.buttonImport.TabIndex = 124;
            this.buttonImport.Text = "Import";
            this.ttip.SetToolTip(this.buttonImport, "Importiert Querneigungen aus Datei, *.SLP");
            this.buttonImport.UseVisualStyleBackColor = true;
            this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
            // 
            // CUsrTabCrossSlope
            // 
            this.Controls.Add(this.buttonImport);
            this.Controls.Add(this.buttonExport);
            this.Controls.Add(this.lblDeltaS_Explain);
            this.Controls.Add(this.txtDeltaS);
            this.Controls.Add(this.lblDeltaS);
            this.Controls.Add(this.lblEditLeftRight);
            this.Controls.Add(this.chkRightOnly);
            this.Controls.Add(this.chkLeftOnly);
            this.Controls.Add(this.btnPickCoords);
            this.Controls.Add(this.lblSelection);
            this.Controls.Add(this.txtStation);
            this.Controls.Add(this.lblStation);
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.lstRightXSlope);
            this.Controls.Add(this.lstLeftXSlope);
            this.Name = "CUsrTabCrossSlope";
            this.Size = new System.Drawing.Size(459, 449);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolTip ttip;
        internal System.Windows.Forms.Button btnPickCoords;
        internal System.Windows.Forms.TextBox txtStation;
        internal System.Windows.Forms.Label lblStation;
        internal System.Windows.Forms.TextBox txtValue;
        internal System.Windows.Forms.Label lblValue;
        private CUsrStationValueList lstLeftXSlope;
        private System.Windows.Forms.Label lblSelection;
        private CUsrStationValueList lstRightXSlope;
        private System.Windows.Forms.CheckBox chkLeftOnly;
        private System.Windows.Forms.Label lblEditLeftRight;
        private System.Windows.Forms.CheckBox chkRightOnly;
        internal System.Windows.Forms.TextBox txtDeltaS;
        internal System.Windows.Forms.Label lblDeltaS;
        private System.Windows.Forms.Label lblDeltaS_Explain;
        private System.Windows.Forms.Button buttonExport;
        private System.Windows.Forms.Button buttonImport;
    }
}
