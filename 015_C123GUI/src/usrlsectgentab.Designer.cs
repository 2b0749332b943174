namespace C123GUI
{
	partial class UsrLSectGenTab
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		internal System.Windows.Forms.GroupBox GroupBox8;
		internal System.Windows.Forms.Label lblGradientRightPlusLength;
		internal System.Windows.Forms.Label lblGradientLeftPlusLength;
		internal System.Windows.Forms.TextBox txtGradientRightPlusLength;
		internal System.Windows.Forms.TextBox txtGradientLeftPlusLength;
		internal System.Windows.Forms.CheckBox chkGradientDrawRightCloser;
		internal System.Windows.Forms.CheckBox chkGradientDrawLeftCloser;
		internal System.Windows.Forms.Button btnGradientUpdateUserPoly;
		internal System.Windows.Forms.CheckBox chkGradientDraw;
		internal System.Windows.Forms.Label lblAssociatedAxis;
		internal System.Windows.Forms.TextBox txtScaleFactor;
		internal System.Windows.Forms.Label lblScaleFactor;
		internal System.Windows.Forms.Label lblScaleValue;
		internal System.Windows.Forms.Label lblRefHeight;
		internal UsrCtrlRefHeight usrRefHeight;
		internal System.Windows.Forms.TextBox txtAssociated;
		internal System.Windows.Forms.Label lblAssociated;
		internal System.Windows.Forms.TextBox txtDescription;
		internal System.Windows.Forms.Label lbDescription;
		internal UsrCtrlTableExtensions usrTableExtensions;
		internal UsrCtrlVisibiltyMargins usrVisibiltyMargins;
		internal C123ComboBox cmbScaleValue;
		internal System.Windows.Forms.TextBox txtHeightFactor;
		internal System.Windows.Forms.Label lblHeightFactor;
		internal System.Windows.Forms.CheckBox chkHasDescriptionAxis;
		internal System.Windows.Forms.TextBox txtAxisDescTextHeight;
		internal System.Windows.Forms.Label lblAxisTextHeight;
		internal System.Windows.Forms.ToolTip ttip;

		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.GroupBox8 = new System.Windows.Forms.GroupBox();
			this.lblGradientRightPlusLength = new System.Windows.Forms.Label();
			this.lblGradientLeftPlusLength = new System.Windows.Forms.Label();
			this.txtGradientRightPlusLength = new System.Windows.Forms.TextBox();
			this.txtGradientLeftPlusLength = new System.Windows.Forms.TextBox();
			this.chkGradientDrawRightCloser = new System.Windows.Forms.CheckBox();
			this.chkGradientDrawLeftCloser = new System.Windows.Forms.CheckBox();
			this.btnGradientUpdateUserPoly = new System.Windows.Forms.Button();
			this.chkGradientDraw = new System.Windows.Forms.CheckBox();
			this.lblAssociatedAxis = new System.Windows.Forms.Label();
			this.txtScaleFactor = new System.Windows.Forms.TextBox();
			this.lblScaleFactor = new System.Windows.Forms.Label();
			this.lblScaleValue = new System.Windows.Forms.Label();
			this.lblRefHeight = new System.Windows.Forms.Label();
			this.usrRefHeight = new UsrCtrlRefHeight();
			this.txtAssociated = new System.Windows.Forms.TextBox();
			this.lblAssociated = new System.Windows.Forms.Label();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.lbDescription = new System.Windows.Forms.Label();
			this.usrTableExtensions = new UsrCtrlTableExtensions();
			this.usrVisibiltyMargins = new UsrCtrlVisibiltyMargins();
			this.cmbScaleValue = new C123ComboBox();
			this.txtHeightFactor = new System.Windows.Forms.TextBox();
			this.lblHeightFactor = new System.Windows.Forms.Label();
			this.ttip = new System.Windows.Forms.ToolTip(this.components);
			this.chkHasDescriptionAxis = new System.Windows.Forms.CheckBox();
			this.txtAxisDescTextHeight = new System.Windows.Forms.TextBox();
			this.lblAxisTextHeight = new System.Windows.Forms.Label();
			this.GroupBox8.SuspendLayout();
			this.SuspendLayout();
			//
			// GroupBox8
			//
			this.GroupBox8.Controls.Add(this.lblGradientRightPlusLength);
			this.GroupBox8.Controls.Add(this.lblGradientLeftPlusLength);
			this.GroupBox8.Controls.Add(this.txtGradientRightPlusLength);
			this.GroupBox8.Controls.Add(this.txtGradientLeftPlusLength);
			this.GroupBox8.Controls.Add(this.chkGradientDrawRightCloser);
			this.GroupBox8.Controls.Add(this.chkGradientDrawLeftCloser);
			this.GroupBox8.Controls.Add(this.btnGradientUpdateUserPoly);
			this.GroupBox8.Controls.Add(this.chkGradientDraw);
			this.GroupBox8.Location = new System.Drawing.Point(6, 244);
			this.GroupBox8.Name = "GroupBox8";
			this.GroupBox8.Size = new System.Drawing.Size(402, 125);
			this.GroupBox8.TabIndex = 37;
			this.GroupBox8.TabStop = false;
			this.GroupBox8.Text = " Gradiente ";
			//
			// lblGradientRightPlusLength
			//
			this.lblGradientRightPlusLength.Location = new System.Drawing.Point(176, 90);
			this.lblGradientRightPlusLength.Name = "lblGradientRightPlusLength";
			this.lblGradientRightPlusLength.Size = new System.Drawing.Size(100, 20);
			this.lblGradientRightPlusLength.TabIndex = 7;
			this.lblGradientRightPlusLength.Text = "Überlänge rechts:";
			this.lblGradientRightPlusLength.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// lblGradientLeftPlusLength
			//
			this.lblGradientLeftPlusLength.Location = new System.Drawing.Point(176, 63);
			this.lblGradientLeftPlusLength.Name = "lblGradientLeftPlusLength";
			this.lblGradientLeftPlusLength.Size = new System.Drawing.Size(100, 20);
			this.lblGradientLeftPlusLength.TabIndex = 6;
			this.lblGradientLeftPlusLength.Text = "Überlänge links:";
			this.lblGradientLeftPlusLength.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// txtGradientRightPlusLength
			//
			this.txtGradientRightPlusLength.Location = new System.Drawing.Point(284, 90);
			this.txtGradientRightPlusLength.Name = "txtGradientRightPlusLength";
			this.txtGradientRightPlusLength.Size = new System.Drawing.Size(64, 20);
			this.txtGradientRightPlusLength.TabIndex = 5;
			this.txtGradientRightPlusLength.Text = "TextBox1";
			//
			// txtGradientLeftPlusLength
			//
			this.txtGradientLeftPlusLength.Location = new System.Drawing.Point(284, 63);
			this.txtGradientLeftPlusLength.Name = "txtGradientLeftPlusLength";
			this.txtGradientLeftPlusLength.Size = new System.Drawing.Size(64, 20);
			this.txtGradientLeftPlusLength.TabIndex = 4;
			this.txtGradientLeftPlusLength.Text = "TextBox1";
			//
			// chkGradientDrawRightCloser
			//
			this.chkGradientDrawRightCloser.Location = new System.Drawing.Point(22, 88);
			this.chkGradientDrawRightCloser.Name = "chkGradientDrawRightCloser";
			this.chkGradientDrawRightCloser.Size = new System.Drawing.Size(104, 24);
			this.chkGradientDrawRightCloser.TabIndex = 3;
			this.chkGradientDrawRightCloser.Text = "Abschluß rechts";
			//
			// chkGradientDrawLeftCloser
			//
			this.chkGradientDrawLeftCloser.Location = new System.Drawing.Point(22, 61);
			this.chkGradientDrawLeftCloser.Name = "chkGradientDrawLeftCloser";
			this.chkGradientDrawLeftCloser.Size = new System.Drawing.Size(104, 24);
			this.chkGradientDrawLeftCloser.TabIndex = 2;
			this.chkGradientDrawLeftCloser.Text = "Abschluß links";
			//
			// btnGradientUpdateUserPoly
			//
			this.btnGradientUpdateUserPoly.Location = new System.Drawing.Point(176, 22);
			this.btnGradientUpdateUserPoly.Name = "btnGradientUpdateUserPoly";
			this.btnGradientUpdateUserPoly.Size = new System.Drawing.Size(172, 23);
			this.btnGradientUpdateUserPoly.TabIndex = 1;
			this.btnGradientUpdateUserPoly.Text = "Anwenderpolylinie anpassen";
			this.btnGradientUpdateUserPoly.Click += new System.EventHandler(this.btnGradientUpdateUserPoly_Click);
			//
			// chkGradientDraw
			//
			this.chkGradientDraw.Location = new System.Drawing.Point(22, 24);
			this.chkGradientDraw.Name = "chkGradientDraw";
			this.chkGradientDraw.Size = new System.Drawing.Size(104, 24);
			this.chkGradientDraw.TabIndex = 0;
			this.chkGradientDraw.Text = "Anzeigen";
			this.chkGradientDraw.CheckedChanged += new System.EventHandler(this.chkGradientDraw_CheckedChanged);
			//
			// lblAssociatedAxis
			//
			this.lblAssociatedAxis.Location = new System.Drawing.Point(2, 29);
			this.lblAssociatedAxis.Name = "lblAssociatedAxis";
			this.lblAssociatedAxis.Size = new System.Drawing.Size(100, 20);
			this.lblAssociatedAxis.TabIndex = 102;
			this.lblAssociatedAxis.Text = "Achsbezug";
			this.lblAssociatedAxis.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// txtScaleFactor
			//
			this.txtScaleFactor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtScaleFactor.Location = new System.Drawing.Point(101, 81);
			this.txtScaleFactor.Name = "txtScaleFactor";
			this.txtScaleFactor.Size = new System.Drawing.Size(100, 20);
			this.txtScaleFactor.TabIndex = 99;
			this.txtScaleFactor.Text = "txtScaleFactor";
			this.ttip.SetToolTip(this.txtScaleFactor, "Legt den Skalierungsfaktor des Längenschnitts fest");
			//
			// lblScaleFactor
			//
			this.lblScaleFactor.BackColor = System.Drawing.SystemColors.Window;
			this.lblScaleFactor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblScaleFactor.Location = new System.Drawing.Point(2, 81);
			this.lblScaleFactor.Name = "lblScaleFactor";
			this.lblScaleFactor.Size = new System.Drawing.Size(100, 20);
			this.lblScaleFactor.TabIndex = 98;
			this.lblScaleFactor.Text = "Skalierung";
			this.lblScaleFactor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ttip.SetToolTip(this.lblScaleFactor, "Legt den Skalierungsfaktor des Längenschnitts fest");
			//
			// lblScaleValue
			//
			this.lblScaleValue.BackColor = System.Drawing.SystemColors.Window;
			this.lblScaleValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblScaleValue.Location = new System.Drawing.Point(213, 132);
			this.lblScaleValue.Name = "lblScaleValue";
			this.lblScaleValue.Size = new System.Drawing.Size(100, 21);
			this.lblScaleValue.TabIndex = 100;
			this.lblScaleValue.Text = "Maßstab";
			this.lblScaleValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ttip.SetToolTip(this.lblScaleValue, "Gibt den Maßstab des Querprofils an (wird nur für die Beschriftung herangezogen)");
			//
			// lblRefHeight
			//
			this.lblRefHeight.BackColor = System.Drawing.SystemColors.Window;
			this.lblRefHeight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblRefHeight.Location = new System.Drawing.Point(2, 132);
			this.lblRefHeight.Name = "lblRefHeight";
			this.lblRefHeight.Size = new System.Drawing.Size(100, 21);
			this.lblRefHeight.TabIndex = 97;
			this.lblRefHeight.Text = "Referenzhöhe";
			this.lblRefHeight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ttip.SetToolTip(this.lblRefHeight, "Legt die Referenzhöhe des Schnittes fest");
			//
			// usrRefHeight
			//
			this.usrRefHeight.Location = new System.Drawing.Point(101, 132);
			this.usrRefHeight.Name = "usrRefHeight";
			this.usrRefHeight.Size = new System.Drawing.Size(100, 21);
			this.usrRefHeight.TabIndex = 96;
			this.usrRefHeight.Text = "UsrCtrlRefHeight1";
			this.ttip.SetToolTip(this.usrRefHeight, "Legt die Referenzhöhe des Schnittes fest");
			//
			// txtAssociated
			//
			this.txtAssociated.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtAssociated.Location = new System.Drawing.Point(101, 49);
			this.txtAssociated.Name = "txtAssociated";
			this.txtAssociated.ReadOnly = true;
			this.txtAssociated.Size = new System.Drawing.Size(100, 20);
			this.txtAssociated.TabIndex = 95;
			this.txtAssociated.Text = "txtAssociated";
			this.ttip.SetToolTip(this.txtAssociated, "Gibt an, auf welche Achse sich der Längenschnitt bezieht");
			//
			// lblAssociated
			//
			this.lblAssociated.BackColor = System.Drawing.SystemColors.Window;
			this.lblAssociated.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblAssociated.Location = new System.Drawing.Point(2, 49);
			this.lblAssociated.Name = "lblAssociated";
			this.lblAssociated.Size = new System.Drawing.Size(100, 20);
			this.lblAssociated.TabIndex = 94;
			this.lblAssociated.Text = "Achse";
			this.lblAssociated.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ttip.SetToolTip(this.lblAssociated, "Gibt an, auf welche Achse sich der Längenschnitt bezieht");
			//
			// txtDescription
			//
			this.txtDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtDescription.Location = new System.Drawing.Point(101, 2);
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.Size = new System.Drawing.Size(100, 20);
			this.txtDescription.TabIndex = 93;
			this.txtDescription.Text = "txtDescription";
			this.ttip.SetToolTip(this.txtDescription, "Gibt die Bezeichnung des Längenschnitts an");
			//
			// lbDescription
			//
			this.lbDescription.BackColor = System.Drawing.SystemColors.Window;
			this.lbDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbDescription.Location = new System.Drawing.Point(2, 2);
			this.lbDescription.Name = "lbDescription";
			this.lbDescription.Size = new System.Drawing.Size(100, 20);
			this.lbDescription.TabIndex = 92;
			this.lbDescription.Text = "Bezeichnung";
			this.lbDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ttip.SetToolTip(this.lbDescription, "Gibt die Bezeichnung des Längenschnitts an");
			//
			// usrTableExtensions
			//
			this.usrTableExtensions.Location = new System.Drawing.Point(211, 160);
			this.usrTableExtensions.Name = "usrTableExtensions";
			this.usrTableExtensions.Size = new System.Drawing.Size(204, 64);
			this.usrTableExtensions.TabIndex = 91;
			//
			// usrVisibiltyMargins
			//
			this.usrVisibiltyMargins.Location = new System.Drawing.Point(0, 160);
			this.usrVisibiltyMargins.Name = "usrVisibiltyMargins";
			this.usrVisibiltyMargins.Size = new System.Drawing.Size(204, 64);
			this.usrVisibiltyMargins.TabIndex = 90;
			//
			// cmbScaleValue
			//
			this.cmbScaleValue.BackColor = System.Drawing.SystemColors.Window;
			this.cmbScaleValue.Enabled2 = true;
			this.cmbScaleValue.Items.AddRange(new object[] { "10", "50", "100", "200", "500", "1000", "2000", "5000", "10000" });
			this.cmbScaleValue.Location = new System.Drawing.Point(312, 132);
			this.cmbScaleValue.Name = "cmbScaleValue";
			this.cmbScaleValue.Size = new System.Drawing.Size(100, 21);
			this.cmbScaleValue.TabIndex = 101;
			this.cmbScaleValue.Text = "cmbScaleValue";
			this.ttip.SetToolTip(this.cmbScaleValue, "Gibt den Maßstab des Querprofils an (wird nur für die Beschriftung herangezogen)");
			//
			// txtHeightFactor
			//
			this.txtHeightFactor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtHeightFactor.Location = new System.Drawing.Point(101, 100);
			this.txtHeightFactor.Name = "txtHeightFactor";
			this.txtHeightFactor.Size = new System.Drawing.Size(100, 20);
			this.txtHeightFactor.TabIndex = 104;
			this.txtHeightFactor.Text = "txtHeightFactor";
			this.ttip.SetToolTip(this.txtHeightFactor, "Legt die Überhöhung des Längenschnitts fest");
			//
			// lblHeightFactor
			//
			this.lblHeightFactor.BackColor = System.Drawing.SystemColors.Window;
			this.lblHeightFactor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblHeightFactor.Location = new System.Drawing.Point(2, 100);
			this.lblHeightFactor.Name = "lblHeightFactor";
			this.lblHeightFactor.Size = new System.Drawing.Size(100, 20);
			this.lblHeightFactor.TabIndex = 103;
			this.lblHeightFactor.Text = "Überhöhung";
			this.lblHeightFactor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ttip.SetToolTip(this.lblHeightFactor, "Legt die Überhöhung des Längenschnitts fest");
			//
			// chkHasDescriptionAxis
			//
			this.chkHasDescriptionAxis.AutoSize = true;
			this.chkHasDescriptionAxis.Location = new System.Drawing.Point(213, 3);
			this.chkHasDescriptionAxis.Name = "chkHasDescriptionAxis";
			this.chkHasDescriptionAxis.Size = new System.Drawing.Size(52, 17);
			this.chkHasDescriptionAxis.TabIndex = 105;
			this.chkHasDescriptionAxis.Text = "Label";
			this.chkHasDescriptionAxis.UseVisualStyleBackColor = true;
			this.chkHasDescriptionAxis.CheckedChanged += new System.EventHandler(this.chkHasDescriptionAxis_CheckedChanged);
			//
			// txtAxisDescTextHeight
			//
			this.txtAxisDescTextHeight.Location = new System.Drawing.Point(280, 1);
			this.txtAxisDescTextHeight.Name = "txtAxisDescTextHeight";
			this.txtAxisDescTextHeight.Size = new System.Drawing.Size(26, 20);
			this.txtAxisDescTextHeight.TabIndex = 106;
			this.txtAxisDescTextHeight.Leave += new System.EventHandler(this.txtAxisDescTextHeight_Leave);
			//
			// lblAxisTextHeight
			//
			this.lblAxisTextHeight.AutoSize = true;
			this.lblAxisTextHeight.Location = new System.Drawing.Point(315, 4);
			this.lblAxisTextHeight.Name = "lblAxisTextHeight";
			this.lblAxisTextHeight.Size = new System.Drawing.Size(52, 13);
			this.lblAxisTextHeight.TabIndex = 107;
			this.lblAxisTextHeight.Text = "Texthöhe";
			//
			// UsrLSectGenTab
			//
			this.Controls.Add(this.lblAxisTextHeight);
			this.Controls.Add(this.txtAxisDescTextHeight);
			this.Controls.Add(this.chkHasDescriptionAxis);
			this.Controls.Add(this.txtHeightFactor);
			this.Controls.Add(this.lblHeightFactor);
			this.Controls.Add(this.lblAssociatedAxis);
			this.Controls.Add(this.txtScaleFactor);
			this.Controls.Add(this.lblScaleFactor);
			this.Controls.Add(this.lblScaleValue);
			this.Controls.Add(this.lblRefHeight);
			this.Controls.Add(this.usrRefHeight);
			this.Controls.Add(this.txtAssociated);
			this.Controls.Add(this.lblAssociated);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.lbDescription);
			this.Controls.Add(this.usrTableExtensions);
			this.Controls.Add(this.usrVisibiltyMargins);
			this.Controls.Add(this.cmbScaleValue);
			this.Controls.Add(this.GroupBox8);
			this.Name = "UsrLSectGenTab";
			this.Size = new System.Drawing.Size(418, 401);
			this.GroupBox8.ResumeLayout(false);
			this.GroupBox8.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
