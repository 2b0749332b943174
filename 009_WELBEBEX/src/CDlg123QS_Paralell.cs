/*
 * Asks whether a line parallel to the terrain line should be drawn, and if so its vertical offset
 * and a two-character line code. The checkbox enables or disables the offset and code fields, both
 * in the constructor and on every change. The offset is normalised when focus leaves its box, with
 * unparsable or zero input replaced by -0.1. GetData runs that same normalisation before it parses
 * the offset.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WELBEBEX
{
	/// <summary>
	/// Summary description for CDlg123QS_Paralell.
	/// </summary>
	public class CDlg123QS_Paralell : System.Windows.Forms.Form
	{
		//============================================= HELP IDS
		private const short C123HELP_QSECT_DRAW_SURFACE	=	100;
		//============================================= end of HELP IDS

		//ComMngr
		private ComManager	m_pComMgr;

		#region Comtrols
		internal System.Windows.Forms.Button btnHelp;
		internal System.Windows.Forms.Button btnCancel;
		internal System.Windows.Forms.Button btnOk;
		internal System.Windows.Forms.TextBox txtOffset;
		internal System.Windows.Forms.Label lblOffset;
		internal System.Windows.Forms.TextBox txtBorderlineCode;
		internal System.Windows.Forms.Label lblBorderlineCode;
		private System.Windows.Forms.CheckBox chkDrawParalell;
		private System.Windows.Forms.ToolTip ToolTip;
		private System.ComponentModel.IContainer components;
		#endregion
		#region Construction and Destruction
		/// <summary>
		/// Enabling is set explicitly because, when bDrawParalell is false, Checked keeps its
		/// default value, CheckedChanged never fires, and the fields would stay enabled.
		/// </summary>
		public CDlg123QS_Paralell(ComManager pComMgr, bool bDrawParalell, double dDistance, string sBorderlineCode)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_pComMgr			= pComMgr;

			chkDrawParalell.Checked	= bDrawParalell;
			txtOffset.Text			= dDistance.ToString(ComManager.WidthMask);
			txtBorderlineCode.Text	= sBorderlineCode;

			lblOffset.Enabled				= bDrawParalell;
			txtOffset.Enabled				= bDrawParalell;
			lblBorderlineCode.Enabled		= bDrawParalell;
			txtBorderlineCode.Enabled		= bDrawParalell;
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WELBEBEX.CDlg123QS_Paralell));
			this.btnHelp = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.txtOffset = new System.Windows.Forms.TextBox();
			this.lblOffset = new System.Windows.Forms.Label();
			this.txtBorderlineCode = new System.Windows.Forms.TextBox();
			this.lblBorderlineCode = new System.Windows.Forms.Label();
			this.chkDrawParalell = new System.Windows.Forms.CheckBox();
			this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(248, 76);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.TabIndex = 7;
			this.btnHelp.Text = "Hilfe";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(248, 44);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Abbrechen";
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(248, 12);
			this.btnOk.Name = "btnOk";
			this.btnOk.TabIndex = 5;
			this.btnOk.Text = "Ok";
			// 
			// txtOffset
			// 
			this.txtOffset.BackColor = System.Drawing.Color.White;
			this.txtOffset.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtOffset.Location = new System.Drawing.Point(111, 42);
			this.txtOffset.Name = "txtOffset";
			this.txtOffset.TabIndex = 2;
			this.txtOffset.Text = "txtOffset";
			this.ToolTip.SetToolTip(this.txtOffset, "Gibt den vertikalen Abstand zur ursprünglichen Geländelinie an (+ nach oben, - na" +
				"ch unten)");
			this.txtOffset.Leave += new System.EventHandler(this.txtOffset_Leave);
			// 
			// lblOffset
			// 
			this.lblOffset.BackColor = System.Drawing.SystemColors.Window;
			this.lblOffset.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblOffset.Location = new System.Drawing.Point(12, 42);
			this.lblOffset.Name = "lblOffset";
			this.lblOffset.Size = new System.Drawing.Size(100, 20);
			this.lblOffset.TabIndex = 1;
			this.lblOffset.Text = "Abstand";
			this.lblOffset.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblOffset, "Gibt den vertikalen Abstand zur ursprünglichen Geländelinie an (+ nach oben, - na" +
				"ch unten)");
			// 
			// txtBorderlineCode
			// 
			this.txtBorderlineCode.BackColor = System.Drawing.Color.White;
			this.txtBorderlineCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtBorderlineCode.Location = new System.Drawing.Point(111, 68);
			this.txtBorderlineCode.Name = "txtBorderlineCode";
			this.txtBorderlineCode.TabIndex = 4;
			this.txtBorderlineCode.Text = "txtBorderlineCode";
			this.ToolTip.SetToolTip(this.txtBorderlineCode, "Gibt die Kennzahl der Geländelinie nach REB-VB 21.013 an");
			this.txtBorderlineCode.Leave += new System.EventHandler(this.txtBorderlineCode_Leave);
			// 
			// lblBorderlineCode
			// 
			this.lblBorderlineCode.BackColor = System.Drawing.SystemColors.Window;
			this.lblBorderlineCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblBorderlineCode.Location = new System.Drawing.Point(12, 68);
			this.lblBorderlineCode.Name = "lblBorderlineCode";
			this.lblBorderlineCode.Size = new System.Drawing.Size(100, 20);
			this.lblBorderlineCode.TabIndex = 3;
			this.lblBorderlineCode.Text = "REB Kennzahl";
			this.lblBorderlineCode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblBorderlineCode, "Gibt die Kennzahl der Geländelinie nach REB-VB 21.013 an");
			// 
			// chkDrawParalell
			// 
			this.chkDrawParalell.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkDrawParalell.Location = new System.Drawing.Point(17, 10);
			this.chkDrawParalell.Name = "chkDrawParalell";
			this.chkDrawParalell.Size = new System.Drawing.Size(149, 24);
			this.chkDrawParalell.TabIndex = 0;
			this.chkDrawParalell.Text = "Paralelle einfügen";
			this.ToolTip.SetToolTip(this.chkDrawParalell, "Gibt an, ob eine Paralelle (z.B. als Humusschicht) zur Geländelinie gezeichnet we" +
				"rden soll");
			this.chkDrawParalell.CheckedChanged += new System.EventHandler(this.chkDrawParalell_CheckedChanged);
			// 
			// CDlg123QS_Paralell
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(335, 112);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.chkDrawParalell,
																		  this.txtOffset,
																		  this.lblOffset,
																		  this.txtBorderlineCode,
																		  this.lblBorderlineCode,
																		  this.btnHelp,
																		  this.btnCancel,
																		  this.btnOk});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CDlg123QS_Paralell";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Paralelle zur Geländelinie";
			this.ResumeLayout(false);

		}
		#endregion
		#region Get Methods
		public void GetData(out bool bDrawParalell, out double dDistance, out string sBorderlineCode)
		{
			bDrawParalell		= chkDrawParalell.Checked;
			// Normalise the text through the leave handler, which may not have run when the
			// dialog was closed with the accept button.
			txtOffset_Leave(txtOffset, EventArgs.Empty);
			// Parses the text that txtOffset_Leave has just rewritten, so an empty or zero entry
			// yields the fallback offset rather than 0.
			dDistance			= Convert.ToDouble(txtOffset.Text);
			sBorderlineCode		= txtBorderlineCode.Text;
		}
		#endregion
		#region Screen event handlers
		/// <summary>
		/// Keeps the offset and code fields usable only while the checkbox is ticked.
		/// </summary>
		private void chkDrawParalell_CheckedChanged(object sender, System.EventArgs e)
		{
			lblOffset.Enabled			= chkDrawParalell.Checked;
			txtOffset.Enabled			= chkDrawParalell.Checked;
			lblBorderlineCode.Enabled	= chkDrawParalell.Checked;
			txtBorderlineCode.Enabled	= chkDrawParalell.Checked;
		}
		/// <summary>
		/// An entry such as "abc" and the entry "0" both become -0.1. A nonzero number is kept and
		/// only reformatted with ComManager.WidthMask.
		/// </summary>
		private void txtOffset_Leave(object sender, System.EventArgs e)
		{
			double dOffset;
			try
			{
				dOffset = Convert.ToDouble(txtOffset.Text);
			}
			catch
			{
				dOffset = -0.1;
			}
			// A zero offset is never kept; it becomes the same default as a parse failure.
			if (dOffset == 0)
				dOffset = -0.1;
			txtOffset.Text = dOffset.ToString(ComManager.WidthMask);
		}
		/// <summary>
		/// Truncates without any message instead of rejecting the entry, e.g. "123" becomes "12".
		/// </summary>
		private void txtBorderlineCode_Leave(object sender, System.EventArgs e)
		{
			//only 2 figures 
			if (txtBorderlineCode.Text.Length > 2)
				txtBorderlineCode.Text = txtBorderlineCode.Text.Substring(0, 2);
		}
        /// <summary>
        /// Uses the same help id as the multiple-insert dialog.
        /// </summary>
        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            m_pComMgr.IApp.CallHelp(C123HELP_QSECT_DRAW_SURFACE);
        }
		#endregion
    }
}
