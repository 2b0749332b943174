namespace Alvolor {
    partial class RoadWidthDialog {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( RoadWidthDialog ) );
            this.textbSmallRoad = new System.Windows.Forms.TextBox();
            this.okBTN_SI = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.angleCB_SI = new System.Windows.Forms.ComboBox();
            this.angleTB_SI = new System.Windows.Forms.TextBox();
            this.secundaryRoadBTN_SI = new System.Windows.Forms.Button();
            this.mainRoadBTN_SI = new System.Windows.Forms.Button();
            this.cancelBTN_SI = new System.Windows.Forms.Button();
            this.roadWidthGB_SI = new System.Windows.Forms.GroupBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.angleCB_BI = new System.Windows.Forms.ComboBox();
            this.angleTB_BI = new System.Windows.Forms.TextBox();
            this.cancelBTN_BI = new System.Windows.Forms.Button();
            this.secondaryRoadBTN_BI = new System.Windows.Forms.Button();
            this.mainRoadBTN_BI = new System.Windows.Forms.Button();
            this.triangleIslandGB_BI = new System.Windows.Forms.GroupBox();
            this.fixedTriangleTB_BI = new System.Windows.Forms.TextBox();
            this.fixedTriangleRB_BI = new System.Windows.Forms.RadioButton();
            this.calculateTriangleRB_BI = new System.Windows.Forms.RadioButton();
            this.displayTriangleCB_BI = new System.Windows.Forms.CheckBox();
            this.hatchesGB_BI = new System.Windows.Forms.GroupBox();
            this.editHatchesBTN_BI = new System.Windows.Forms.Button();
            this.displayHatchesCB_BI = new System.Windows.Forms.CheckBox();
            this.roadWidthGB_BI = new System.Windows.Forms.GroupBox();
            this.textbBigOffTop = new System.Windows.Forms.TextBox();
            this.textbBigRoadTop = new System.Windows.Forms.TextBox();
            this.textbBigRoadMid = new System.Windows.Forms.TextBox();
            this.textbBigOffBot = new System.Windows.Forms.TextBox();
            this.textbBigRoadBot = new System.Windows.Forms.TextBox();
            this.okBTN_BI = new System.Windows.Forms.Button();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.secondaryRoadBTN_CI = new System.Windows.Forms.Button();
            this.circleBTN_CI = new System.Windows.Forms.Button();
            this.cancelBTN_CI = new System.Windows.Forms.Button();
            this.okBTN_CI = new System.Windows.Forms.Button();
            this.hatchesGB_CI = new System.Windows.Forms.GroupBox();
            this.editHatchesBTN_CI = new System.Windows.Forms.Button();
            this.displayHatchesCB_CI = new System.Windows.Forms.CheckBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.roadWidthGB_SI.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.triangleIslandGB_BI.SuspendLayout();
            this.hatchesGB_BI.SuspendLayout();
            this.roadWidthGB_BI.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.hatchesGB_CI.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.pictureBox4 ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.pictureBox2 ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.pictureBox1 ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.pictureBox3 ) ).BeginInit();
            this.SuspendLayout();
            // 
            // textbSmallRoad
            // 
            this.textbSmallRoad.Location = new System.Drawing.Point( 15, 32 );
            this.textbSmallRoad.Name = "textbSmallRoad";
            this.textbSmallRoad.Size = new System.Drawing.Size( 70, 20 );
            this.textbSmallRoad.TabIndex = 1;
            this.textbSmallRoad.Text = "3.5";
            // 
            // okBTN_SI
            // 
            this.okBTN_SI.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.okBTN_SI.Location = new System.Drawing.Point( 591, 479 );
            this.okBTN_SI.Name = "okBTN_SI";
            this.okBTN_SI.Size = new System.Drawing.Size( 75, 23 );
            this.okBTN_SI.TabIndex = 2;
            this.okBTN_SI.Text = "OK";
            this.okBTN_SI.UseVisualStyleBackColor = true;
            this.okBTN_SI.Click += new System.EventHandler( this.okBTN_SI_Click );
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.tabControl1.Controls.Add( this.tabPage1 );
            this.tabControl1.Controls.Add( this.tabPage2 );
            this.tabControl1.Controls.Add( this.tabPage3 );
            this.tabControl1.Location = new System.Drawing.Point( 12, 12 );
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size( 770, 544 );
            this.tabControl1.TabIndex = 3;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add( this.pictureBox4 );
            this.tabPage1.Controls.Add( this.angleCB_SI );
            this.tabPage1.Controls.Add( this.angleTB_SI );
            this.tabPage1.Controls.Add( this.secundaryRoadBTN_SI );
            this.tabPage1.Controls.Add( this.mainRoadBTN_SI );
            this.tabPage1.Controls.Add( this.cancelBTN_SI );
            this.tabPage1.Controls.Add( this.roadWidthGB_SI );
            this.tabPage1.Controls.Add( this.pictureBox2 );
            this.tabPage1.Controls.Add( this.okBTN_SI );
            this.tabPage1.Location = new System.Drawing.Point( 4, 22 );
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding( 3 );
            this.tabPage1.Size = new System.Drawing.Size( 762, 518 );
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Kleiner Tropfen";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // angleCB_SI
            // 
            this.angleCB_SI.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.angleCB_SI.FormattingEnabled = true;
            this.angleCB_SI.Items.AddRange( new object[] {
            "Gon",
            "Degree",
            "Radian"} );
            this.angleCB_SI.Location = new System.Drawing.Point( 654, 387 );
            this.angleCB_SI.Name = "angleCB_SI";
            this.angleCB_SI.Size = new System.Drawing.Size( 81, 21 );
            this.angleCB_SI.TabIndex = 10;
            this.angleCB_SI.SelectedIndexChanged += new System.EventHandler( this.angleCB_SI_SelectedIndexChanged );
            // 
            // angleTB_SI
            // 
            this.angleTB_SI.Location = new System.Drawing.Point( 587, 387 );
            this.angleTB_SI.Name = "angleTB_SI";
            this.angleTB_SI.ReadOnly = true;
            this.angleTB_SI.Size = new System.Drawing.Size( 61, 20 );
            this.angleTB_SI.TabIndex = 9;
            this.angleTB_SI.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // secundaryRoadBTN_SI
            // 
            this.secundaryRoadBTN_SI.BackColor = System.Drawing.Color.Blue;
            this.secundaryRoadBTN_SI.ForeColor = System.Drawing.Color.White;
            this.secundaryRoadBTN_SI.Location = new System.Drawing.Point( 523, 193 );
            this.secundaryRoadBTN_SI.Name = "secundaryRoadBTN_SI";
            this.secundaryRoadBTN_SI.Size = new System.Drawing.Size( 42, 23 );
            this.secundaryRoadBTN_SI.TabIndex = 8;
            this.secundaryRoadBTN_SI.Text = "NA";
            this.secundaryRoadBTN_SI.UseVisualStyleBackColor = false;
            this.secundaryRoadBTN_SI.Click += new System.EventHandler( this.secundaryRoadBTN_SI_Click );
            // 
            // mainRoadBTN_SI
            // 
            this.mainRoadBTN_SI.BackColor = System.Drawing.Color.Blue;
            this.mainRoadBTN_SI.ForeColor = System.Drawing.SystemColors.Window;
            this.mainRoadBTN_SI.Location = new System.Drawing.Point( 600, 55 );
            this.mainRoadBTN_SI.Name = "mainRoadBTN_SI";
            this.mainRoadBTN_SI.Size = new System.Drawing.Size( 42, 23 );
            this.mainRoadBTN_SI.TabIndex = 7;
            this.mainRoadBTN_SI.Text = "HA";
            this.mainRoadBTN_SI.UseVisualStyleBackColor = false;
            this.mainRoadBTN_SI.Click += new System.EventHandler( this.mainRoadBTN_SI_Click );
            // 
            // cancelBTN_SI
            // 
            this.cancelBTN_SI.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.cancelBTN_SI.Location = new System.Drawing.Point( 672, 479 );
            this.cancelBTN_SI.Name = "cancelBTN_SI";
            this.cancelBTN_SI.Size = new System.Drawing.Size( 75, 23 );
            this.cancelBTN_SI.TabIndex = 6;
            this.cancelBTN_SI.Text = "Abbruch";
            this.cancelBTN_SI.UseVisualStyleBackColor = true;
            this.cancelBTN_SI.Click += new System.EventHandler( this.cancelBTN_SI_Click );
            // 
            // roadWidthGB_SI
            // 
            this.roadWidthGB_SI.Controls.Add( this.textbSmallRoad );
            this.roadWidthGB_SI.Location = new System.Drawing.Point( 16, 15 );
            this.roadWidthGB_SI.Name = "roadWidthGB_SI";
            this.roadWidthGB_SI.Size = new System.Drawing.Size( 155, 78 );
            this.roadWidthGB_SI.TabIndex = 4;
            this.roadWidthGB_SI.TabStop = false;
            this.roadWidthGB_SI.Text = "Fahrbahn Breite";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add( this.angleCB_BI );
            this.tabPage2.Controls.Add( this.angleTB_BI );
            this.tabPage2.Controls.Add( this.cancelBTN_BI );
            this.tabPage2.Controls.Add( this.secondaryRoadBTN_BI );
            this.tabPage2.Controls.Add( this.mainRoadBTN_BI );
            this.tabPage2.Controls.Add( this.triangleIslandGB_BI );
            this.tabPage2.Controls.Add( this.hatchesGB_BI );
            this.tabPage2.Controls.Add( this.roadWidthGB_BI );
            this.tabPage2.Controls.Add( this.okBTN_BI );
            this.tabPage2.Controls.Add( this.pictureBox1 );
            this.tabPage2.Location = new System.Drawing.Point( 4, 22 );
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding( 3 );
            this.tabPage2.Size = new System.Drawing.Size( 762, 518 );
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Großer Tropfen";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // angleCB_BI
            // 
            this.angleCB_BI.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.angleCB_BI.FormattingEnabled = true;
            this.angleCB_BI.Items.AddRange( new object[] {
            "Gon",
            "Degree",
            "Radian"} );
            this.angleCB_BI.Location = new System.Drawing.Point( 654, 387 );
            this.angleCB_BI.Name = "angleCB_BI";
            this.angleCB_BI.Size = new System.Drawing.Size( 81, 21 );
            this.angleCB_BI.TabIndex = 20;
            this.angleCB_BI.SelectedIndexChanged += new System.EventHandler( this.angleCB_BI_SelectedIndexChanged );
            // 
            // angleTB_BI
            // 
            this.angleTB_BI.Location = new System.Drawing.Point( 587, 387 );
            this.angleTB_BI.Name = "angleTB_BI";
            this.angleTB_BI.ReadOnly = true;
            this.angleTB_BI.Size = new System.Drawing.Size( 61, 20 );
            this.angleTB_BI.TabIndex = 19;
            this.angleTB_BI.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // cancelBTN_BI
            // 
            this.cancelBTN_BI.Location = new System.Drawing.Point( 672, 479 );
            this.cancelBTN_BI.Name = "cancelBTN_BI";
            this.cancelBTN_BI.Size = new System.Drawing.Size( 75, 23 );
            this.cancelBTN_BI.TabIndex = 18;
            this.cancelBTN_BI.Text = "Abbruch";
            this.cancelBTN_BI.UseVisualStyleBackColor = true;
            this.cancelBTN_BI.Click += new System.EventHandler( this.cancelBTN_BI_Click );
            // 
            // secondaryRoadBTN_BI
            // 
            this.secondaryRoadBTN_BI.BackColor = System.Drawing.Color.Blue;
            this.secondaryRoadBTN_BI.ForeColor = System.Drawing.Color.White;
            this.secondaryRoadBTN_BI.Location = new System.Drawing.Point( 549, 234 );
            this.secondaryRoadBTN_BI.Name = "secondaryRoadBTN_BI";
            this.secondaryRoadBTN_BI.Size = new System.Drawing.Size( 42, 23 );
            this.secondaryRoadBTN_BI.TabIndex = 17;
            this.secondaryRoadBTN_BI.Text = "NA";
            this.secondaryRoadBTN_BI.UseVisualStyleBackColor = false;
            this.secondaryRoadBTN_BI.Click += new System.EventHandler( this.secondaryRoadBTN_BI_Click );
            // 
            // mainRoadBTN_BI
            // 
            this.mainRoadBTN_BI.BackColor = System.Drawing.Color.Blue;
            this.mainRoadBTN_BI.ForeColor = System.Drawing.Color.White;
            this.mainRoadBTN_BI.Location = new System.Drawing.Point( 521, 44 );
            this.mainRoadBTN_BI.Name = "mainRoadBTN_BI";
            this.mainRoadBTN_BI.Size = new System.Drawing.Size( 42, 23 );
            this.mainRoadBTN_BI.TabIndex = 16;
            this.mainRoadBTN_BI.Text = "HA";
            this.mainRoadBTN_BI.UseVisualStyleBackColor = false;
            this.mainRoadBTN_BI.Click += new System.EventHandler( this.mainRoadBTN_BI_Click );
            // 
            // triangleIslandGB_BI
            // 
            this.triangleIslandGB_BI.Controls.Add( this.fixedTriangleTB_BI );
            this.triangleIslandGB_BI.Controls.Add( this.fixedTriangleRB_BI );
            this.triangleIslandGB_BI.Controls.Add( this.calculateTriangleRB_BI );
            this.triangleIslandGB_BI.Controls.Add( this.displayTriangleCB_BI );
            this.triangleIslandGB_BI.Location = new System.Drawing.Point( 16, 295 );
            this.triangleIslandGB_BI.Name = "triangleIslandGB_BI";
            this.triangleIslandGB_BI.Size = new System.Drawing.Size( 155, 123 );
            this.triangleIslandGB_BI.TabIndex = 15;
            this.triangleIslandGB_BI.TabStop = false;
            this.triangleIslandGB_BI.Text = "Dreiecks Insel";
            // 
            // fixedTriangleTB_BI
            // 
            this.fixedTriangleTB_BI.Location = new System.Drawing.Point( 120, 89 );
            this.fixedTriangleTB_BI.Name = "fixedTriangleTB_BI";
            this.fixedTriangleTB_BI.Size = new System.Drawing.Size( 29, 20 );
            this.fixedTriangleTB_BI.TabIndex = 6;
            this.fixedTriangleTB_BI.Text = "10";
            // 
            // fixedTriangleRB_BI
            // 
            this.fixedTriangleRB_BI.AutoSize = true;
            this.fixedTriangleRB_BI.Location = new System.Drawing.Point( 16, 90 );
            this.fixedTriangleRB_BI.Name = "fixedTriangleRB_BI";
            this.fixedTriangleRB_BI.Size = new System.Drawing.Size( 107, 17 );
            this.fixedTriangleRB_BI.TabIndex = 5;
            this.fixedTriangleRB_BI.TabStop = true;
            this.fixedTriangleRB_BI.Text = "Fixe Kantenlänge";
            this.fixedTriangleRB_BI.UseVisualStyleBackColor = true;
            // 
            // calculateTriangleRB_BI
            // 
            this.calculateTriangleRB_BI.AutoSize = true;
            this.calculateTriangleRB_BI.Location = new System.Drawing.Point( 16, 67 );
            this.calculateTriangleRB_BI.Name = "calculateTriangleRB_BI";
            this.calculateTriangleRB_BI.Size = new System.Drawing.Size( 77, 17 );
            this.calculateTriangleRB_BI.TabIndex = 4;
            this.calculateTriangleRB_BI.TabStop = true;
            this.calculateTriangleRB_BI.Text = "Berechnen";
            this.calculateTriangleRB_BI.UseVisualStyleBackColor = true;
            // 
            // displayTriangleCB_BI
            // 
            this.displayTriangleCB_BI.AutoSize = true;
            this.displayTriangleCB_BI.Location = new System.Drawing.Point( 16, 29 );
            this.displayTriangleCB_BI.Name = "displayTriangleCB_BI";
            this.displayTriangleCB_BI.Size = new System.Drawing.Size( 70, 17 );
            this.displayTriangleCB_BI.TabIndex = 3;
            this.displayTriangleCB_BI.Text = "Anzeigen";
            this.displayTriangleCB_BI.UseVisualStyleBackColor = true;
            // 
            // hatchesGB_BI
            // 
            this.hatchesGB_BI.Controls.Add( this.editHatchesBTN_BI );
            this.hatchesGB_BI.Controls.Add( this.displayHatchesCB_BI );
            this.hatchesGB_BI.Location = new System.Drawing.Point( 16, 207 );
            this.hatchesGB_BI.Name = "hatchesGB_BI";
            this.hatchesGB_BI.Size = new System.Drawing.Size( 155, 72 );
            this.hatchesGB_BI.TabIndex = 14;
            this.hatchesGB_BI.TabStop = false;
            this.hatchesGB_BI.Text = "Sperrflächen";
            // 
            // editHatchesBTN_BI
            // 
            this.editHatchesBTN_BI.Location = new System.Drawing.Point( 98, 29 );
            this.editHatchesBTN_BI.Name = "editHatchesBTN_BI";
            this.editHatchesBTN_BI.Size = new System.Drawing.Size( 42, 23 );
            this.editHatchesBTN_BI.TabIndex = 3;
            this.editHatchesBTN_BI.Text = "Edit";
            this.editHatchesBTN_BI.UseVisualStyleBackColor = true;
            this.editHatchesBTN_BI.Click += new System.EventHandler( this.editHatchesBTN_BI_Click );
            // 
            // displayHatchesCB_BI
            // 
            this.displayHatchesCB_BI.AutoSize = true;
            this.displayHatchesCB_BI.Location = new System.Drawing.Point( 16, 33 );
            this.displayHatchesCB_BI.Name = "displayHatchesCB_BI";
            this.displayHatchesCB_BI.Size = new System.Drawing.Size( 70, 17 );
            this.displayHatchesCB_BI.TabIndex = 2;
            this.displayHatchesCB_BI.Text = "Anzeigen";
            this.displayHatchesCB_BI.UseVisualStyleBackColor = true;
            // 
            // roadWidthGB_BI
            // 
            this.roadWidthGB_BI.Controls.Add( this.textbBigOffTop );
            this.roadWidthGB_BI.Controls.Add( this.textbBigRoadTop );
            this.roadWidthGB_BI.Controls.Add( this.textbBigRoadMid );
            this.roadWidthGB_BI.Controls.Add( this.textbBigOffBot );
            this.roadWidthGB_BI.Controls.Add( this.textbBigRoadBot );
            this.roadWidthGB_BI.Location = new System.Drawing.Point( 16, 15 );
            this.roadWidthGB_BI.Name = "roadWidthGB_BI";
            this.roadWidthGB_BI.Size = new System.Drawing.Size( 155, 176 );
            this.roadWidthGB_BI.TabIndex = 13;
            this.roadWidthGB_BI.TabStop = false;
            this.roadWidthGB_BI.Text = "Fahrbahn Breite";
            // 
            // textbBigOffTop
            // 
            this.textbBigOffTop.Location = new System.Drawing.Point( 16, 31 );
            this.textbBigOffTop.Name = "textbBigOffTop";
            this.textbBigOffTop.Size = new System.Drawing.Size( 70, 20 );
            this.textbBigOffTop.TabIndex = 1;
            this.textbBigOffTop.Text = "0.5";
            // 
            // textbBigRoadTop
            // 
            this.textbBigRoadTop.Location = new System.Drawing.Point( 70, 57 );
            this.textbBigRoadTop.Name = "textbBigRoadTop";
            this.textbBigRoadTop.Size = new System.Drawing.Size( 70, 20 );
            this.textbBigRoadTop.TabIndex = 3;
            this.textbBigRoadTop.Text = "3.5";
            // 
            // textbBigRoadMid
            // 
            this.textbBigRoadMid.Location = new System.Drawing.Point( 70, 83 );
            this.textbBigRoadMid.Name = "textbBigRoadMid";
            this.textbBigRoadMid.Size = new System.Drawing.Size( 70, 20 );
            this.textbBigRoadMid.TabIndex = 5;
            this.textbBigRoadMid.Text = "3.25";
            // 
            // textbBigOffBot
            // 
            this.textbBigOffBot.Location = new System.Drawing.Point( 16, 135 );
            this.textbBigOffBot.Name = "textbBigOffBot";
            this.textbBigOffBot.Size = new System.Drawing.Size( 70, 20 );
            this.textbBigOffBot.TabIndex = 9;
            this.textbBigOffBot.Text = "0.5";
            // 
            // textbBigRoadBot
            // 
            this.textbBigRoadBot.Location = new System.Drawing.Point( 70, 109 );
            this.textbBigRoadBot.Name = "textbBigRoadBot";
            this.textbBigRoadBot.Size = new System.Drawing.Size( 70, 20 );
            this.textbBigRoadBot.TabIndex = 7;
            this.textbBigRoadBot.Text = "3.5";
            // 
            // okBTN_BI
            // 
            this.okBTN_BI.Location = new System.Drawing.Point( 591, 479 );
            this.okBTN_BI.Name = "okBTN_BI";
            this.okBTN_BI.Size = new System.Drawing.Size( 75, 23 );
            this.okBTN_BI.TabIndex = 10;
            this.okBTN_BI.Text = "OK";
            this.okBTN_BI.UseVisualStyleBackColor = true;
            this.okBTN_BI.Click += new System.EventHandler( this.okBTN_BI_Click );
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add( this.secondaryRoadBTN_CI );
            this.tabPage3.Controls.Add( this.circleBTN_CI );
            this.tabPage3.Controls.Add( this.cancelBTN_CI );
            this.tabPage3.Controls.Add( this.okBTN_CI );
            this.tabPage3.Controls.Add( this.hatchesGB_CI );
            this.tabPage3.Controls.Add( this.pictureBox3 );
            this.tabPage3.Location = new System.Drawing.Point( 4, 22 );
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size( 762, 518 );
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Kreisverkehr";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // secondaryRoadBTN_CI
            // 
            this.secondaryRoadBTN_CI.BackColor = System.Drawing.Color.Blue;
            this.secondaryRoadBTN_CI.ForeColor = System.Drawing.Color.White;
            this.secondaryRoadBTN_CI.Location = new System.Drawing.Point( 514, 168 );
            this.secondaryRoadBTN_CI.Name = "secondaryRoadBTN_CI";
            this.secondaryRoadBTN_CI.Size = new System.Drawing.Size( 42, 23 );
            this.secondaryRoadBTN_CI.TabIndex = 22;
            this.secondaryRoadBTN_CI.Text = "NA";
            this.secondaryRoadBTN_CI.UseVisualStyleBackColor = false;
            this.secondaryRoadBTN_CI.Click += new System.EventHandler( this.secondaryRoadBTN_CI_Click );
            // 
            // circleBTN_CI
            // 
            this.circleBTN_CI.BackColor = System.Drawing.Color.Blue;
            this.circleBTN_CI.ForeColor = System.Drawing.Color.White;
            this.circleBTN_CI.Location = new System.Drawing.Point( 514, 369 );
            this.circleBTN_CI.Name = "circleBTN_CI";
            this.circleBTN_CI.Size = new System.Drawing.Size( 71, 23 );
            this.circleBTN_CI.TabIndex = 21;
            this.circleBTN_CI.Text = "Kreis Rand";
            this.circleBTN_CI.UseVisualStyleBackColor = false;
            this.circleBTN_CI.Click += new System.EventHandler( this.circleBTN_CI_Click );
            // 
            // cancelBTN_CI
            // 
            this.cancelBTN_CI.Location = new System.Drawing.Point( 672, 479 );
            this.cancelBTN_CI.Name = "cancelBTN_CI";
            this.cancelBTN_CI.Size = new System.Drawing.Size( 75, 23 );
            this.cancelBTN_CI.TabIndex = 20;
            this.cancelBTN_CI.Text = "Abbruch";
            this.cancelBTN_CI.UseVisualStyleBackColor = true;
            this.cancelBTN_CI.Click += new System.EventHandler( this.cancelBTN_CI_Click );
            // 
            // okBTN_CI
            // 
            this.okBTN_CI.Location = new System.Drawing.Point( 591, 479 );
            this.okBTN_CI.Name = "okBTN_CI";
            this.okBTN_CI.Size = new System.Drawing.Size( 75, 23 );
            this.okBTN_CI.TabIndex = 19;
            this.okBTN_CI.Text = "OK";
            this.okBTN_CI.UseVisualStyleBackColor = true;
            this.okBTN_CI.Click += new System.EventHandler( this.okBTN_CI_Click );
            // 
            // hatchesGB_CI
            // 
            this.hatchesGB_CI.Controls.Add( this.editHatchesBTN_CI );
            this.hatchesGB_CI.Controls.Add( this.displayHatchesCB_CI );
            this.hatchesGB_CI.Location = new System.Drawing.Point( 16, 15 );
            this.hatchesGB_CI.Name = "hatchesGB_CI";
            this.hatchesGB_CI.Size = new System.Drawing.Size( 155, 80 );
            this.hatchesGB_CI.TabIndex = 7;
            this.hatchesGB_CI.TabStop = false;
            this.hatchesGB_CI.Text = "Sperrflächen";
            // 
            // editHatchesBTN_CI
            // 
            this.editHatchesBTN_CI.Location = new System.Drawing.Point( 96, 30 );
            this.editHatchesBTN_CI.Name = "editHatchesBTN_CI";
            this.editHatchesBTN_CI.Size = new System.Drawing.Size( 42, 23 );
            this.editHatchesBTN_CI.TabIndex = 1;
            this.editHatchesBTN_CI.Text = "Edit";
            this.editHatchesBTN_CI.UseVisualStyleBackColor = true;
            this.editHatchesBTN_CI.Click += new System.EventHandler( this.editHatchesBTN_CI_Click );
            // 
            // displayHatchesCB_CI
            // 
            this.displayHatchesCB_CI.AutoSize = true;
            this.displayHatchesCB_CI.Location = new System.Drawing.Point( 15, 34 );
            this.displayHatchesCB_CI.Name = "displayHatchesCB_CI";
            this.displayHatchesCB_CI.Size = new System.Drawing.Size( 70, 17 );
            this.displayHatchesCB_CI.TabIndex = 0;
            this.displayHatchesCB_CI.Text = "Anzeigen";
            this.displayHatchesCB_CI.UseVisualStyleBackColor = true;
            // 
            // pictureBox4
            // 
            this.pictureBox4.BackgroundImage = global::Alvolor.Properties.Resources._talnorio_logo;
            this.pictureBox4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBox4.Location = new System.Drawing.Point( 16, 356 );
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size( 70, 77 );
            this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox4.TabIndex = 11;
            this.pictureBox4.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.pictureBox2.BackgroundImage = global::Alvolor.Properties.Resources.form_small;
            this.pictureBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox2.Location = new System.Drawing.Point( 185, 15 );
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size( 562, 418 );
            this.pictureBox2.TabIndex = 3;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = global::Alvolor.Properties.Resources.form_big;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox1.Location = new System.Drawing.Point( 185, 15 );
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size( 562, 418 );
            this.pictureBox1.TabIndex = 11;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.pictureBox3.BackgroundImage = global::Alvolor.Properties.Resources.form_circle;
            this.pictureBox3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox3.Location = new System.Drawing.Point( 185, 15 );
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size( 562, 418 );
            this.pictureBox3.TabIndex = 6;
            this.pictureBox3.TabStop = false;
            // 
            // RoadWidthDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 794, 568 );
            this.Controls.Add( this.tabControl1 );
            this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
            this.Name = "RoadWidthDialog";
            this.Text = "Plangleiche Knoten";
            this.tabControl1.ResumeLayout( false );
            this.tabPage1.ResumeLayout( false );
            this.tabPage1.PerformLayout();
            this.roadWidthGB_SI.ResumeLayout( false );
            this.roadWidthGB_SI.PerformLayout();
            this.tabPage2.ResumeLayout( false );
            this.tabPage2.PerformLayout();
            this.triangleIslandGB_BI.ResumeLayout( false );
            this.triangleIslandGB_BI.PerformLayout();
            this.hatchesGB_BI.ResumeLayout( false );
            this.hatchesGB_BI.PerformLayout();
            this.roadWidthGB_BI.ResumeLayout( false );
            this.roadWidthGB_BI.PerformLayout();
            this.tabPage3.ResumeLayout( false );
            this.hatchesGB_CI.ResumeLayout( false );
            this.hatchesGB_CI.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.pictureBox4 ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.pictureBox2 ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.pictureBox1 ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.pictureBox3 ) ).EndInit();
            this.ResumeLayout( false );

        }

        #endregion

        private System.Windows.Forms.TextBox textbSmallRoad;
        private System.Windows.Forms.Button okBTN_SI;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button okBTN_BI;
        private System.Windows.Forms.TextBox textbBigOffBot;
        private System.Windows.Forms.TextBox textbBigRoadBot;
        private System.Windows.Forms.TextBox textbBigRoadMid;
        private System.Windows.Forms.TextBox textbBigRoadTop;
        private System.Windows.Forms.TextBox textbBigOffTop;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.Button secundaryRoadBTN_SI;
        private System.Windows.Forms.Button mainRoadBTN_SI;
        private System.Windows.Forms.Button cancelBTN_SI;
        private System.Windows.Forms.GroupBox roadWidthGB_SI;
        private System.Windows.Forms.ComboBox angleCB_SI;
        private System.Windows.Forms.TextBox angleTB_SI;
        private System.Windows.Forms.GroupBox roadWidthGB_BI;
        private System.Windows.Forms.ComboBox angleCB_BI;
        private System.Windows.Forms.TextBox angleTB_BI;
        private System.Windows.Forms.Button cancelBTN_BI;
        private System.Windows.Forms.Button secondaryRoadBTN_BI;
        private System.Windows.Forms.Button mainRoadBTN_BI;
        private System.Windows.Forms.GroupBox triangleIslandGB_BI;
        private System.Windows.Forms.TextBox fixedTriangleTB_BI;
        private System.Windows.Forms.RadioButton fixedTriangleRB_BI;
        private System.Windows.Forms.RadioButton calculateTriangleRB_BI;
        private System.Windows.Forms.CheckBox displayTriangleCB_BI;
        private System.Windows.Forms.GroupBox hatchesGB_BI;
        private System.Windows.Forms.Button editHatchesBTN_BI;
        private System.Windows.Forms.CheckBox displayHatchesCB_BI;
        private System.Windows.Forms.Button cancelBTN_CI;
        private System.Windows.Forms.Button okBTN_CI;
        private System.Windows.Forms.GroupBox hatchesGB_CI;
        private System.Windows.Forms.Button editHatchesBTN_CI;
        private System.Windows.Forms.CheckBox displayHatchesCB_CI;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Button secondaryRoadBTN_CI;
        private System.Windows.Forms.Button circleBTN_CI;
        private System.Windows.Forms.PictureBox pictureBox4;
    }
}
