/*
 * Collects the settings for inserting a series of cross sections: start and end station, interval,
 * first index, and a name prefix and suffix. The constructor fills the text boxes. Every edit to
 * any of the six boxes re-parses all the numbers through GetFigures and rewrites a preview of how
 * many sections result and what the first and last names are. The station and interval boxes are
 * reformatted when focus leaves them. The pick buttons hide the dialog while a station is chosen
 * on the active axis. GetData returns the parsed values with the same fallbacks the preview uses.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WELBEBEX
{
	/// <summary>
	/// Summary description for CDlg123QS_Multiple.
	/// </summary>
	public class CDlg123QS_Multiple : System.Windows.Forms.Form
	{
		//============================================= HELP IDS
		private const short C123HELP_QSECT_DRAW_SURFACE	=	100;
		//============================================= end of HELP IDS
		
		//ComManager
		private ComManager	m_pComMgr;
		/// <summary>
		/// Main window passed to PickStation while this dialog is hidden; it is used only for
		/// picking.
		/// </summary>
		private	System.Windows.Forms.Form	m_pMainDlg;

		#region Controls
		internal System.Windows.Forms.Button btnHelp;
		internal System.Windows.Forms.Button btnCancel;
		internal System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Label lblControlMsg;
        private System.Windows.Forms.Label lblQSectDescription;
		private System.Windows.Forms.Button btnPickStart;
		private System.Windows.Forms.Button btnPickEnd;
		internal System.Windows.Forms.TextBox txtStartStation;
        internal System.Windows.Forms.Label lblStartStation;
        internal System.Windows.Forms.TextBox txtEndStation;
        internal System.Windows.Forms.Label lblEndStation;
        internal System.Windows.Forms.TextBox txtInterval;
        internal System.Windows.Forms.Label lblInterval;
        internal System.Windows.Forms.TextBox txtStartIndex;
        internal System.Windows.Forms.Label lblStartIndex;
        internal System.Windows.Forms.TextBox txtPrefix;
        internal System.Windows.Forms.Label lblPrefix;
        internal System.Windows.Forms.TextBox txtSuffix;
        internal System.Windows.Forms.Label lblSuffix;
        private System.Windows.Forms.ToolTip ToolTip;
		private System.ComponentModel.IContainer components;
		#endregion
		#region Construction and Destruction
		/// <summary>
		/// Numbers are written with ComManager.StationMask so they match the format the leave
		/// handlers produce. Each Text assignment already fires txtAny_TextChanged, so the message
		/// is recomputed several times while later boxes still hold their designer placeholder
		/// text, which GetFigures replaces with its fallbacks.
		/// </summary>
		public CDlg123QS_Multiple(System.Windows.Forms.Form pMainDlg, ComManager pComMgr, double dStartStation, double dEndStation, double dInterval, int iStartIndex, string sPrefix, string sSuffix)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_pMainDlg		= pMainDlg;
			m_pComMgr		= pComMgr;

			txtStartStation.Text	= dStartStation.ToString(ComManager.StationMask);
			txtEndStation.Text		= dEndStation.ToString(ComManager.StationMask);
			txtInterval.Text		= dInterval.ToString(ComManager.StationMask);
			txtStartIndex.Text		= iStartIndex.ToString();
			txtPrefix.Text			= sPrefix;
			txtSuffix.Text			= sSuffix;

            // Recomputes the preview once all six boxes hold the values passed in.
            UpdateControlMessage();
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WELBEBEX.CDlg123QS_Multiple));
			this.txtStartStation = new System.Windows.Forms.TextBox();
			this.lblStartStation = new System.Windows.Forms.Label();
			this.txtEndStation = new System.Windows.Forms.TextBox();
			this.lblEndStation = new System.Windows.Forms.Label();
			this.txtInterval = new System.Windows.Forms.TextBox();
			this.lblInterval = new System.Windows.Forms.Label();
			this.txtStartIndex = new System.Windows.Forms.TextBox();
			this.lblStartIndex = new System.Windows.Forms.Label();
			this.txtPrefix = new System.Windows.Forms.TextBox();
			this.lblPrefix = new System.Windows.Forms.Label();
			this.txtSuffix = new System.Windows.Forms.TextBox();
			this.lblSuffix = new System.Windows.Forms.Label();
			this.btnHelp = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.lblControlMsg = new System.Windows.Forms.Label();
			this.lblQSectDescription = new System.Windows.Forms.Label();
			this.btnPickStart = new System.Windows.Forms.Button();
			this.btnPickEnd = new System.Windows.Forms.Button();
			this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// txtStartStation
			// 
			this.txtStartStation.BackColor = System.Drawing.Color.White;
			this.txtStartStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtStartStation.Location = new System.Drawing.Point(111, 12);
			this.txtStartStation.Name = "txtStartStation";
			this.txtStartStation.TabIndex = 1;
			this.txtStartStation.Text = "txtStartStation";
			this.ToolTip.SetToolTip(this.txtStartStation, "Legt die Achsstation des ersten Querprofils fest");
			this.txtStartStation.TextChanged += new System.EventHandler(this.txtAny_TextChanged);
			this.txtStartStation.Leave += new System.EventHandler(this.txtStartStation_Leave);
			// 
			// lblStartStation
			// 
			this.lblStartStation.BackColor = System.Drawing.SystemColors.Window;
			this.lblStartStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblStartStation.Location = new System.Drawing.Point(12, 12);
			this.lblStartStation.Name = "lblStartStation";
			this.lblStartStation.Size = new System.Drawing.Size(100, 20);
			this.lblStartStation.TabIndex = 0;
			this.lblStartStation.Text = "Anfangsstation";
			this.lblStartStation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblStartStation, "Legt die Achsstation des ersten Querprofils fest");
			// 
			// txtEndStation
			// 
			this.txtEndStation.BackColor = System.Drawing.Color.White;
			this.txtEndStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtEndStation.Location = new System.Drawing.Point(111, 31);
			this.txtEndStation.Name = "txtEndStation";
			this.txtEndStation.TabIndex = 4;
			this.txtEndStation.Text = "txtEndStation";
			this.ToolTip.SetToolTip(this.txtEndStation, "Legt die Achsstation fest, bis zu der Querprofile erzeugt werden");
			this.txtEndStation.TextChanged += new System.EventHandler(this.txtAny_TextChanged);
			this.txtEndStation.Leave += new System.EventHandler(this.txtEndStation_Leave);
			// 
			// lblEndStation
			// 
			this.lblEndStation.BackColor = System.Drawing.SystemColors.Window;
			this.lblEndStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblEndStation.Location = new System.Drawing.Point(12, 31);
			this.lblEndStation.Name = "lblEndStation";
			this.lblEndStation.Size = new System.Drawing.Size(100, 20);
			this.lblEndStation.TabIndex = 3;
			this.lblEndStation.Text = "Endstation";
			this.lblEndStation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblEndStation, "Legt die Achsstation fest, bis zu der Querprofile erzeugt werden");
			// 
			// txtInterval
			// 
			this.txtInterval.BackColor = System.Drawing.Color.White;
			this.txtInterval.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtInterval.Location = new System.Drawing.Point(111, 57);
			this.txtInterval.Name = "txtInterval";
			this.txtInterval.TabIndex = 7;
			this.txtInterval.Text = "txtInterval";
			this.ToolTip.SetToolTip(this.txtInterval, "Legt das Intervall fest, in dem Querprofile erzeugt werden");
			this.txtInterval.TextChanged += new System.EventHandler(this.txtAny_TextChanged);
			this.txtInterval.Leave += new System.EventHandler(this.txtInterval_Leave);
			// 
			// lblInterval
			// 
			this.lblInterval.BackColor = System.Drawing.SystemColors.Window;
			this.lblInterval.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblInterval.Location = new System.Drawing.Point(12, 57);
			this.lblInterval.Name = "lblInterval";
			this.lblInterval.Size = new System.Drawing.Size(100, 20);
			this.lblInterval.TabIndex = 6;
			this.lblInterval.Text = "Intervall";
			this.lblInterval.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblInterval, "Legt das Intervall fest, in dem Querprofile erzeugt werden");
			// 
			// txtStartIndex
			// 
			this.txtStartIndex.BackColor = System.Drawing.Color.White;
			this.txtStartIndex.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtStartIndex.Location = new System.Drawing.Point(111, 152);
			this.txtStartIndex.Name = "txtStartIndex";
			this.txtStartIndex.TabIndex = 14;
			this.txtStartIndex.Text = "txtStartIndex";
			this.ToolTip.SetToolTip(this.txtStartIndex, "Legt den Index des ersten Querprofils fest");
			this.txtStartIndex.TextChanged += new System.EventHandler(this.txtAny_TextChanged);
			// 
			// lblStartIndex
			// 
			this.lblStartIndex.BackColor = System.Drawing.SystemColors.Window;
			this.lblStartIndex.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblStartIndex.Location = new System.Drawing.Point(12, 152);
			this.lblStartIndex.Name = "lblStartIndex";
			this.lblStartIndex.Size = new System.Drawing.Size(100, 20);
			this.lblStartIndex.TabIndex = 13;
			this.lblStartIndex.Text = "Start-Index";
			this.lblStartIndex.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblStartIndex, "Legt den Index des ersten Querprofils fest");
			// 
			// txtPrefix
			// 
			this.txtPrefix.BackColor = System.Drawing.Color.White;
			this.txtPrefix.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtPrefix.Location = new System.Drawing.Point(111, 107);
			this.txtPrefix.Name = "txtPrefix";
			this.txtPrefix.TabIndex = 10;
			this.txtPrefix.Text = "txtPrefix";
			this.ToolTip.SetToolTip(this.txtPrefix, "Gibt den Präfix der Querprofil-Bezeichnung an");
			this.txtPrefix.TextChanged += new System.EventHandler(this.txtAny_TextChanged);
			// 
			// lblPrefix
			// 
			this.lblPrefix.BackColor = System.Drawing.SystemColors.Window;
			this.lblPrefix.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblPrefix.Location = new System.Drawing.Point(12, 107);
			this.lblPrefix.Name = "lblPrefix";
			this.lblPrefix.Size = new System.Drawing.Size(100, 20);
			this.lblPrefix.TabIndex = 9;
			this.lblPrefix.Text = "Präfix";
			this.lblPrefix.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblPrefix, "Gibt den Präfix der Querprofil-Bezeichnung an");
			// 
			// txtSuffix
			// 
			this.txtSuffix.BackColor = System.Drawing.Color.White;
			this.txtSuffix.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtSuffix.Location = new System.Drawing.Point(111, 126);
			this.txtSuffix.Name = "txtSuffix";
			this.txtSuffix.TabIndex = 12;
			this.txtSuffix.Text = "txtSuffix";
			this.ToolTip.SetToolTip(this.txtSuffix, "Gibt den Suffix der Querprofil-Bezeichnung an");
			this.txtSuffix.TextChanged += new System.EventHandler(this.txtAny_TextChanged);
			// 
			// lblSuffix
			// 
			this.lblSuffix.BackColor = System.Drawing.SystemColors.Window;
			this.lblSuffix.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblSuffix.Location = new System.Drawing.Point(12, 126);
			this.lblSuffix.Name = "lblSuffix";
			this.lblSuffix.Size = new System.Drawing.Size(100, 20);
			this.lblSuffix.TabIndex = 11;
			this.lblSuffix.Text = "Suffix";
			this.lblSuffix.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblSuffix, "Gibt den Suffix der Querprofil-Bezeichnung an");
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(229, 220);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.TabIndex = 18;
			this.btnHelp.Text = "Hilfe";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(229, 188);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 17;
			this.btnCancel.Text = "Abbrechen";
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(229, 156);
			this.btnOk.Name = "btnOk";
			this.btnOk.TabIndex = 16;
			this.btnOk.Text = "Ok";
			// 
			// lblControlMsg
			// 
			this.lblControlMsg.BackColor = System.Drawing.SystemColors.Info;
			this.lblControlMsg.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblControlMsg.Location = new System.Drawing.Point(12, 185);
			this.lblControlMsg.Name = "lblControlMsg";
			this.lblControlMsg.Size = new System.Drawing.Size(200, 58);
			this.lblControlMsg.TabIndex = 15;
			this.lblControlMsg.Text = "lblControlMsg";
			this.lblControlMsg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblQSectDescription
			// 
			this.lblQSectDescription.Location = new System.Drawing.Point(14, 90);
			this.lblQSectDescription.Name = "lblQSectDescription";
			this.lblQSectDescription.Size = new System.Drawing.Size(193, 19);
			this.lblQSectDescription.TabIndex = 8;
			this.lblQSectDescription.Text = "Bezeichnung der Querprofile";
			// 
			// btnPickStart
			// 
			this.btnPickStart.Image = ((System.Drawing.Image)(resources.GetObject("btnPickStart.Image")));
			this.btnPickStart.Location = new System.Drawing.Point(218, 7);
			this.btnPickStart.Name = "btnPickStart";
			this.btnPickStart.Size = new System.Drawing.Size(26, 25);
			this.btnPickStart.TabIndex = 2;
			this.ToolTip.SetToolTip(this.btnPickStart, "Wählt die Anfangsstation in der Zeichnung");
			this.btnPickStart.Click += new System.EventHandler(this.btnPickStart_Click);
			// 
			// btnPickEnd
			// 
			this.btnPickEnd.Image = ((System.Drawing.Image)(resources.GetObject("btnPickEnd.Image")));
			this.btnPickEnd.Location = new System.Drawing.Point(218, 32);
			this.btnPickEnd.Name = "btnPickEnd";
			this.btnPickEnd.Size = new System.Drawing.Size(26, 25);
			this.btnPickEnd.TabIndex = 5;
			this.ToolTip.SetToolTip(this.btnPickEnd, "Wählt die Endstation in der Zeichnung");
			this.btnPickEnd.Click += new System.EventHandler(this.btnPickEnd_Click);
			// 
			// CDlg123QS_Multiple
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(316, 255);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnPickEnd,
																		  this.btnPickStart,
																		  this.lblControlMsg,
																		  this.btnHelp,
																		  this.btnCancel,
																		  this.btnOk,
																		  this.txtStartIndex,
																		  this.lblStartIndex,
																		  this.txtPrefix,
																		  this.lblPrefix,
																		  this.txtSuffix,
																		  this.lblSuffix,
																		  this.txtInterval,
																		  this.lblInterval,
																		  this.txtStartStation,
																		  this.lblStartStation,
																		  this.txtEndStation,
																		  this.lblEndStation,
																		  this.lblQSectDescription});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CDlg123QS_Multiple";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Querprofile mehrfach einfügen";
			this.ResumeLayout(false);

		}
		#endregion
		#region Get Methods 
		/// <summary>
		/// Prefix and suffix are returned exactly as typed. The numbers go through GetFigures, so
		/// an unparsable field yields its fallback instead of an error.
		/// </summary>
		public void GetData(out double dStartStation, out double dEndStation, out double dInterval, out int iStartIndex, out string sPrefix, out string sSuffix)
		{
			GetFigures(out dStartStation, out dEndStation, out dInterval, out iStartIndex);
			sPrefix = txtPrefix.Text;
			sSuffix = txtSuffix.Text;
		}
		/// <summary>
		/// Parses each box on its own with the current culture's number format. Any failure,
		/// including an empty box, falls back to start 0, end 1, interval 1 and index 1, so one bad
		/// field does not affect the others.
		/// </summary>
		private void GetFigures(out double dStartStation, out double dEndStation, out double dInterval, out int iStartIndex)
		{
			try
			{
				dStartStation = Convert.ToDouble(txtStartStation.Text);
			}
			catch
			{
				dStartStation = 0;
			}
			try
			{
				dEndStation = Convert.ToDouble(txtEndStation.Text);
			}
			catch
			{
				dEndStation = 1;
			}
			try
			{
				dInterval = Convert.ToDouble(txtInterval.Text);
			}
			catch
			{
				dInterval = 1;
			}
			try
			{
				iStartIndex = Convert.ToInt32(txtStartIndex.Text);
			}
			catch
			{
				iStartIndex = 1;
			}
		}
		#endregion
        /// <summary>
        /// Worked example: start 0, end 100, interval 20 gives floor(100 / 20) + 1 = 6 sections.
        /// With start index 1, prefix "QP" and an empty suffix, the names run from "QP1" to "QP6".
        /// </summary>
        private void UpdateControlMessage()
        {
            double dStartStation, dEndStation, dInterval;
            int iStartIndex;
            GetFigures(out dStartStation, out dEndStation, out dInterval, out iStartIndex);

            // Checked before counting so that a reversed range shows an error instead of a count.
            if (dEndStation < dStartStation)
            {
                lblControlMsg.Text = "Die Endstation muss größer als die Anfangsstation sein.";
            }
            else
            {
                // The +1 counts the start station itself. A remainder shorter than the interval is
                // dropped, so end 105 with start 0 and interval 20 still gives 6.
                int iStationCount = (int)Math.Floor((dEndStation - dStartStation) / dInterval) + 1;
                // Reached when the interval is negative and larger in size than the range, e.g.
                // start 0, end 5, interval -10 gives floor(-0.5) + 1 = 0.
                if (iStationCount == 0)
                {
                    lblControlMsg.Text = "Es können keine Querprofile einfügt werden.";
                }
                else
                {
                    // Indices are consecutive, so the last name uses start index + count - 1, e.g.
                    // 1 + 6 - 1 = 6.
                    int iLastIndex = iStartIndex + iStationCount - 1;
                    lblControlMsg.Text = "Es werden " + iStationCount.ToString() + " Querprofile einfügt. Die Bezeichnungen lauten "
                        + "von \"" + txtPrefix.Text + iStartIndex.ToString() + txtSuffix.Text + "\" bis \""
                        + txtPrefix.Text + iLastIndex.ToString() + txtSuffix.Text + "\".";
                }
            }
        }
        #region Screen event handlers
        /// <summary>
        /// Hooked to all six text boxes, so the preview follows every keystroke in any field.
        /// </summary>
        private void txtAny_TextChanged(object sender, System.EventArgs e)
        {
            UpdateControlMessage();
        }
        /// <summary>
        /// Rewrites the box in station format on leaving. An unparsable entry becomes 0, the same
        /// fallback GetFigures uses, so the shown value matches what GetData returns.
        /// </summary>
        private void txtStartStation_Leave(object sender, System.EventArgs e)
        {
            double dStartStation;
            try
            {
                dStartStation = Convert.ToDouble(txtStartStation.Text);
            }
            catch
            {
                dStartStation = 0;
            }
            txtStartStation.Text = dStartStation.ToString(ComManager.StationMask);
        }
        /// <summary>
        /// Same normalisation as the start station, with fallback 1 to match GetFigures.
        /// </summary>
        private void txtEndStation_Leave(object sender, System.EventArgs e)
        {
            double dEndStation;
            try
            {
                dEndStation = Convert.ToDouble(txtEndStation.Text);
            }
            catch
            {
                dEndStation = 1;
            }
            txtEndStation.Text = dEndStation.ToString(ComManager.StationMask);
        }
        /// <summary>
        /// Same normalisation for the interval, with fallback 1 to match GetFigures.
        /// </summary>
        private void txtInterval_Leave(object sender, System.EventArgs e)
        {
            double dInterval;
            try
            {
                dInterval = Convert.ToDouble(txtInterval.Text);
            }
            catch
            {
                dInterval = 1;
            }
            txtInterval.Text = dInterval.ToString(ComManager.StationMask);
        }
        /// <summary>
        /// The dialog is hidden during the pick so the drawing can be used. If PickStation returns
        /// false, the box keeps its old text. Setting the text fires TextChanged, which refreshes
        /// the preview.
        /// </summary>
        private void btnPickStart_Click(object sender, System.EventArgs e)
        {
            //pick station
            CRoadAxis pActiveAxis = m_pComMgr.GetActiveAxis();
            this.Hide();
            double dPickedStation;
            if (pActiveAxis.PickStation(m_pMainDlg, out dPickedStation))
                txtStartStation.Text = dPickedStation.ToString(ComManager.StationMask);
            Show();
        }
		/// <summary>
		/// Same hide, pick and show sequence as the start button, filling the end station.
		/// </summary>
		private void btnPickEnd_Click(object sender, System.EventArgs e)
		{
			//pick station
            CRoadAxis pActiveAxis = m_pComMgr.GetActiveAxis();
			this.Hide();
			double dPickedStation;
            if (pActiveAxis.PickStation(m_pMainDlg, out dPickedStation))
				txtEndStation.Text	= dPickedStation.ToString(ComManager.StationMask);
			Show();
		}
        /// <summary>
        /// Opens the application help at this dialog's help id.
        /// </summary>
        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            m_pComMgr.IApp.CallHelp(C123HELP_QSECT_DRAW_SURFACE);
        }
        #endregion
    }
}
