namespace Alvolor.Hatches {
    partial class HatchesDialog {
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
            this.directionLBL = new System.Windows.Forms.Label();
            this.directionTB = new System.Windows.Forms.TextBox();
            this.directionBTN = new System.Windows.Forms.Button();
            this.okBTN = new System.Windows.Forms.Button();
            this.cancelBTN = new System.Windows.Forms.Button();
            this.distanceLBL = new System.Windows.Forms.Label();
            this.distanceTB = new System.Windows.Forms.TextBox();
            this.thicknessLBL = new System.Windows.Forms.Label();
            this.thicknessTB = new System.Windows.Forms.TextBox();
            this.minLengthLBL = new System.Windows.Forms.Label();
            this.minLengthTB = new System.Windows.Forms.TextBox();
            this.boundaryLBL = new System.Windows.Forms.Label();
            this.boundaryTB = new System.Windows.Forms.TextBox();
            this.angleLBL = new System.Windows.Forms.Label();
            this.angleTB = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // distanceLBL
            // 
            this.distanceLBL.AutoSize = true;
            this.distanceLBL.Location = new System.Drawing.Point( 12, 18 );
            this.distanceLBL.Name = "distanceLBL";
            this.distanceLBL.Text = "Abstand der Linien";
            // 
            // distanceTB
            // 
            this.distanceTB.Location = new System.Drawing.Point( 150, 15 );
            this.distanceTB.Name = "distanceTB";
            this.distanceTB.Size = new System.Drawing.Size( 70, 20 );
            this.distanceTB.TabIndex = 0;
            this.distanceTB.Text = "1.5";
            // 
            // thicknessLBL
            // 
            this.thicknessLBL.AutoSize = true;
            this.thicknessLBL.Location = new System.Drawing.Point( 12, 46 );
            this.thicknessLBL.Name = "thicknessLBL";
            this.thicknessLBL.Text = "Linienstärke";
            // 
            // thicknessTB
            // 
            this.thicknessTB.Location = new System.Drawing.Point( 150, 43 );
            this.thicknessTB.Name = "thicknessTB";
            this.thicknessTB.Size = new System.Drawing.Size( 70, 20 );
            this.thicknessTB.TabIndex = 1;
            this.thicknessTB.Text = "0.25";
            // 
            // minLengthLBL
            // 
            this.minLengthLBL.AutoSize = true;
            this.minLengthLBL.Location = new System.Drawing.Point( 12, 74 );
            this.minLengthLBL.Name = "minLengthLBL";
            this.minLengthLBL.Text = "Mindestlänge";
            // 
            // minLengthTB
            // 
            this.minLengthTB.Location = new System.Drawing.Point( 150, 71 );
            this.minLengthTB.Name = "minLengthTB";
            this.minLengthTB.Size = new System.Drawing.Size( 70, 20 );
            this.minLengthTB.TabIndex = 2;
            this.minLengthTB.Text = "1";
            // 
            // boundaryLBL
            // 
            this.boundaryLBL.AutoSize = true;
            this.boundaryLBL.Location = new System.Drawing.Point( 12, 102 );
            this.boundaryLBL.Name = "boundaryLBL";
            this.boundaryLBL.Text = "Abstand zum Rand";
            // 
            // boundaryTB
            // 
            this.boundaryTB.Location = new System.Drawing.Point( 150, 99 );
            this.boundaryTB.Name = "boundaryTB";
            this.boundaryTB.Size = new System.Drawing.Size( 70, 20 );
            this.boundaryTB.TabIndex = 3;
            this.boundaryTB.Text = "0.05";
            // 
            // angleLBL
            // 
            this.angleLBL.AutoSize = true;
            this.angleLBL.Location = new System.Drawing.Point( 12, 130 );
            this.angleLBL.Name = "angleLBL";
            this.angleLBL.Text = "Winkel [°]";
            // 
            // angleTB
            // 
            this.angleTB.Location = new System.Drawing.Point( 150, 127 );
            this.angleTB.Name = "angleTB";
            this.angleTB.Size = new System.Drawing.Size( 70, 20 );
            this.angleTB.TabIndex = 4;
            this.angleTB.Text = "150";
            // 
            // directionLBL
            // 
            this.directionLBL.AutoSize = true;
            this.directionLBL.Location = new System.Drawing.Point( 12, 158 );
            this.directionLBL.Name = "directionLBL";
            this.directionLBL.Text = "Richtung [°]";
            // 
            // directionTB
            // 
            this.directionTB.Location = new System.Drawing.Point( 150, 155 );
            this.directionTB.Name = "directionTB";
            this.directionTB.ReadOnly = true;
            this.directionTB.Size = new System.Drawing.Size( 70, 20 );
            this.directionTB.TabStop = false;
            this.directionTB.Text = "0.00";
            // 
            // directionBTN
            // 
            this.directionBTN.Location = new System.Drawing.Point( 230, 154 );
            this.directionBTN.Name = "directionBTN";
            this.directionBTN.Size = new System.Drawing.Size( 75, 23 );
            this.directionBTN.TabIndex = 5;
            this.directionBTN.Text = "Wählen";
            this.directionBTN.UseVisualStyleBackColor = true;
            this.directionBTN.Click += new System.EventHandler( this.directionBTN_Click );
            // 
            // okBTN
            // 
            this.okBTN.Location = new System.Drawing.Point( 149, 195 );
            this.okBTN.Name = "okBTN";
            this.okBTN.Size = new System.Drawing.Size( 75, 23 );
            this.okBTN.TabIndex = 6;
            this.okBTN.Text = "OK";
            this.okBTN.UseVisualStyleBackColor = true;
            this.okBTN.Click += new System.EventHandler( this.okBTN_Click );
            // 
            // cancelBTN
            // 
            this.cancelBTN.Location = new System.Drawing.Point( 230, 195 );
            this.cancelBTN.Name = "cancelBTN";
            this.cancelBTN.Size = new System.Drawing.Size( 75, 23 );
            this.cancelBTN.TabIndex = 7;
            this.cancelBTN.Text = "Abbruch";
            this.cancelBTN.UseVisualStyleBackColor = true;
            this.cancelBTN.Click += new System.EventHandler( this.cancelBTN_Click );
            // 
            // HatchesDialog
            // 
            this.AcceptButton = this.okBTN;
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelBTN;
            this.ClientSize = new System.Drawing.Size( 320, 230 );
            this.Controls.Add( this.distanceLBL );
            this.Controls.Add( this.distanceTB );
            this.Controls.Add( this.thicknessLBL );
            this.Controls.Add( this.thicknessTB );
            this.Controls.Add( this.minLengthLBL );
            this.Controls.Add( this.minLengthTB );
            this.Controls.Add( this.boundaryLBL );
            this.Controls.Add( this.boundaryTB );
            this.Controls.Add( this.angleLBL );
            this.Controls.Add( this.angleTB );
            this.Controls.Add( this.directionLBL );
            this.Controls.Add( this.directionTB );
            this.Controls.Add( this.directionBTN );
            this.Controls.Add( this.okBTN );
            this.Controls.Add( this.cancelBTN );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HatchesDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Sperrflächen";
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label distanceLBL;
        private System.Windows.Forms.TextBox distanceTB;
        private System.Windows.Forms.Label thicknessLBL;
        private System.Windows.Forms.TextBox thicknessTB;
        private System.Windows.Forms.Label minLengthLBL;
        private System.Windows.Forms.TextBox minLengthTB;
        private System.Windows.Forms.Label boundaryLBL;
        private System.Windows.Forms.TextBox boundaryTB;
        private System.Windows.Forms.Label angleLBL;
        private System.Windows.Forms.TextBox angleTB;
        private System.Windows.Forms.Label directionLBL;
        private System.Windows.Forms.TextBox directionTB;
        private System.Windows.Forms.Button directionBTN;
        private System.Windows.Forms.Button okBTN;
        private System.Windows.Forms.Button cancelBTN;
    }
}
