/*
 * Implements the "Axis Options" dialog, which lists road axes in a listbox and edits the active
 * axis through three tabs, each hosting a user control. Whenever the user switches axis, tab or
 * browse position, the inputs of the last open tab are first stored to the active axis through the
 * ComManager, and then the tab is redrawn from the newly active axis. The m_bIsUpdating flag is
 * raised while code changes the list selection itself, so the change handlers return early instead
 * of saving and reloading. CAxesListItem is the listbox entry for one axis, ordered by sort index,
 * and CSourceItem pairs a described kote position with an optional interval.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;

namespace WELBEBEX
{
	
	/// <summary>
	/// A source item for the listbox: a description for display, the
	/// kote position as type, an optional interval and a checked state.
	/// </summary>
	public class CSourceItem
	{
		//---- Member Data ----

		#region Member Data

		string _strDescr;
		/// <summary>
		/// Holds the KotePositions value cast to int; Type reports it and HasInterval compares
		/// against it.
		/// </summary>
		int _iType;
		double _dInterval;
		string _strInterval;
		bool _bChecked;

		#endregion

		//---- Constructor / Destructor ----

		#region Constructor / Destructor

		public CSourceItem(string strDescr, KotePositions kote)
		{
			_strDescr = strDescr;
			_iType = (int)kote;
			_bChecked = false;
			_strInterval = "";
			// Kote is set from the same argument, so Kote and Type always describe the same
			// position.
			Kote = kote;
		}

		#endregion
		//---- Helper functions ----

		#region Helper functions

		public bool HasInterval
		{
			get
			{
				// Only the kLL and kR positions carry an interval; ConvertInterval skips every
				// other item.
				return (_iType == (int)KotePositions.kLL || 
					_iType == (int)KotePositions.kR);
			}
		}

		public int Type
		{
			get
			{
				return _iType;
			}
		}

		public double Interval
		{
			get
			{
				return _dInterval;
			}
			set
			{
				_dInterval = value;
				// The interval text is rewritten with three decimals, so 2.5 becomes "2.500";
				// setting IntervalString goes the other way only when ConvertInterval is called.
				_strInterval = _dInterval.ToString("#0.000");
			}
		}

		public string IntervalString
		{
			get
			{
				return _strInterval;
			}
			set
			{
				_strInterval = value;
			}
		}

		public bool Checked
		{
			get
			{
				return _bChecked;
			}
			set
			{
				_bChecked = value;
			}
		}

		public KotePositions Kote
		{
			get;
			private set;
		}

		// overridden for listbox display
		public override string ToString()
		{
			return _strDescr;
		}

		/// <summary>
		/// Parses IntervalString into the interval with System.Convert and the current culture. If
		/// parsing fails, for example on the initial empty text, it returns false and the previous
		/// numeric value stays unchanged.
		/// </summary>
		public bool ConvertInterval()
		{
			if (!HasInterval)
				return true;
			try
			{
				_dInterval = System.Convert.ToDouble(_strInterval);
				return true;
			}
			catch
			{
				return false;
			}
		}

		#endregion

	}

	/// <summary>
	/// A dialog class for the "Axis Options".
	/// Implements three tabs (content is in the user controls):
	///		General
	///		CrossSlopes
	///		Widths
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class CDlg123AXOPT : System.Windows.Forms.Form
	{
		//---- Constants ----

		#region Constants

		// the dialog position, stored in process defaults
		private const string AX_OPT_FORM_POS_X	= "AxisOptPosX";
		/// <summary>
		/// Both keys are read in RestoreLocation on Load and written in StoreLocation on Closing.
		/// </summary>
		private const string AX_OPT_FORM_POS_Y	= "AxisOptPosY";
		/// <summary>
		/// Help context number passed to CallHelp by the Help button.
		/// </summary>
		private const short C123HELP_AXIS_OPT = 63;

		#endregion

		#region Member Data (IDE)
		// the caption of the axes list
		internal System.Windows.Forms.Label lblListCaption;
		// the large buttons on the right
		internal System.Windows.Forms.Button btnUpdate;
		internal System.Windows.Forms.Button btnPrevSection;
		internal System.Windows.Forms.Button btnNextSection;
		internal System.Windows.Forms.Button btnZoom;
		// the dialog buttons at the bottom form
		internal System.Windows.Forms.Button btnHelp;
		internal System.Windows.Forms.Button btnCancel;
		internal System.Windows.Forms.Button btnOk;
		internal System.Windows.Forms.ListBox lstAxes;

		#endregion

		// the container for our components
		private System.ComponentModel.IContainer components = null;

		// the tab control
		private System.Windows.Forms.TabControl tabMain;
		private System.Windows.Forms.TabPage tabGeneral;

		// the ComManager gives us access to all needed functions
		private ComManager	m_pComMgr;

		// our current main data object
		private CRoadAxis	m_pAxis;

		// dialog management stuff
		private System.Windows.Forms.TabPage tabXSlope;
		private System.Windows.Forms.TabPage tabWidth;
		/// <summary>
		/// True while code changes the list selection, refills the list or deletes an axis, so
		/// lstAxes and tabMain handlers return without saving or redisplaying.
		/// </summary>
		private bool			m_bIsUpdating;

		// the user controls (one per tab)
		private CUsrTabGeneral usrGeneral;
		private CUsrTabWidths usrWidths;
		private CUsrTabCrossSlope usrCrossSlopes;
		private System.Windows.Forms.ToolTip ToolTip;
		private System.Windows.Forms.Button button1;
		/// <summary>
		/// Tracks which tab's control holds the unsaved inputs, because tabMain.SelectedTab already
		/// points at the new tab when its change event fires.
		/// </summary>
		private TabPage m_pLastOpenTab;
		internal Button btnDelete;

		#region Constructor / Destructor

		public CDlg123AXOPT(ComManager pComMgr)
		{
			// don't update anything yet
			m_bIsUpdating = true;

			InitializeComponent();
			m_pComMgr = pComMgr;
			// the list and the form itself rely on the index of the
			// active axis, so update that first
			short	iAxisIndex = m_pComMgr.IDwg.GetCurrentRoadAxisIndex();
			// The list is filled before the user controls are initialized, and it leaves the
			// drawing's current axis active for them.
			FillAxesListbox(iAxisIndex);
			
            usrGeneral.Initialize(m_pComMgr);
            usrCrossSlopes.Initialize(m_pComMgr);
			usrWidths.Initialize(m_pComMgr);

			// Matches tabMain.SelectedIndex 0, so the first display goes to the General control.
			m_pLastOpenTab = tabGeneral;
			UpdateSelectedTab();
			UpdateDialogText();


			m_bIsUpdating = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CDlg123AXOPT));
            this.lblListCaption = new System.Windows.Forms.Label();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.btnPrevSection = new System.Windows.Forms.Button();
            this.btnNextSection = new System.Windows.Forms.Button();
            this.btnZoom = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.lstAxes = new System.Windows.Forms.ListBox();
            this.tabMain = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.tabXSlope = new System.Windows.Forms.TabPage();
            this.tabWidth = new System.Windows.Forms.TabPage();
            this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnDelete = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.usrGeneral = new WELBEBEX.CUsrTabGeneral();
            this.usrCrossSlopes = new WELBEBEX.CUsrTabCrossSlope();
            this.usrWidths = new WELBEBEX.CUsrTabWidths();
            this.tabMain.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.tabXSlope.SuspendLayout();
            this.tabWidth.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblListCaption
            // 
            this.lblListCaption.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblListCaption.Location = new System.Drawing.Point(494, 18);
            this.lblListCaption.Name = "lblListCaption";
            this.lblListCaption.Size = new System.Drawing.Size(100, 23);
            this.lblListCaption.TabIndex = 27;
            this.lblListCaption.Text = "Achsen";
            this.lblListCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnUpdate
            // 
            this.btnUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUpdate.Image = ((System.Drawing.Image)(resources.GetObject("btnUpdate.Image")));
            this.btnUpdate.Location = new System.Drawing.Point(503, 181);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(26, 25);
            this.btnUpdate.TabIndex = 20;
            this.ToolTip.SetToolTip(this.btnUpdate, "Aktualisiert die gewählte Achse");
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // btnPrevSection
            // 
            this.btnPrevSection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrevSection.Image = ((System.Drawing.Image)(resources.GetObject("btnPrevSection.Image")));
            this.btnPrevSection.Location = new System.Drawing.Point(565, 181);
            this.btnPrevSection.Name = "btnPrevSection";
            this.btnPrevSection.Size = new System.Drawing.Size(26, 25);
            this.btnPrevSection.TabIndex = 22;
            this.ToolTip.SetToolTip(this.btnPrevSection, "Setzt die vorhergehende Achse aktuell");
            this.btnPrevSection.Click += new System.EventHandler(this.btnPrevSection_Click);
            // 
            // btnNextSection
            // 
            this.btnNextSection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNextSection.Image = ((System.Drawing.Image)(resources.GetObject("btnNextSection.Image")));
            this.btnNextSection.Location = new System.Drawing.Point(596, 181);
            this.btnNextSection.Name = "btnNextSection";
            this.btnNextSection.Size = new System.Drawing.Size(26, 25);
            this.btnNextSection.TabIndex = 23;
            this.ToolTip.SetToolTip(this.btnNextSection, "Setzt die nachfolgende Achse aktuell");
            this.btnNextSection.Click += new System.EventHandler(this.btnNextSection_Click);
            // 
            // btnZoom
            // 
            this.btnZoom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnZoom.Image = ((System.Drawing.Image)(resources.GetObject("btnZoom.Image")));
            this.btnZoom.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
            this.btnZoom.Location = new System.Drawing.Point(534, 181);
            this.btnZoom.Name = "btnZoom";
            this.btnZoom.Size = new System.Drawing.Size(26, 25);
            this.btnZoom.TabIndex = 21;
            this.ToolTip.SetToolTip(this.btnZoom, "Zoomt zur aktuellen Achse");
            this.btnZoom.Click += new System.EventHandler(this.btnZoom_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(547, 465);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 26;
            this.btnHelp.Text = "Hilfe";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(547, 433);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 25;
            this.btnCancel.Text = "Abbrechen";
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(547, 401);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 24;
            this.btnOk.Text = "Ok";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // lstAxes
            // 
            this.lstAxes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lstAxes.Location = new System.Drawing.Point(494, 41);
            this.lstAxes.Name = "lstAxes";
            this.lstAxes.Size = new System.Drawing.Size(128, 134);
            this.lstAxes.TabIndex = 19;
            this.lstAxes.SelectedIndexChanged += new System.EventHandler(this.lstAxes_SelectedIndexChanged);
            // 
            // tabMain
            // 
            this.tabMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabMain.Controls.Add(this.tabGeneral);
            this.tabMain.Controls.Add(this.tabXSlope);
            this.tabMain.Controls.Add(this.tabWidth);
            this.tabMain.Location = new System.Drawing.Point(3, 3);
            this.tabMain.Name = "tabMain";
            this.tabMain.SelectedIndex = 0;
            this.tabMain.Size = new System.Drawing.Size(481, 490);
            this.tabMain.TabIndex = 28;
            this.tabMain.SelectedIndexChanged += new System.EventHandler(this.tabMain_SelectedIndexChanged);
            // 
            // tabGeneral
            // 
            this.tabGeneral.Controls.Add(this.usrGeneral);
            this.tabGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Size = new System.Drawing.Size(473, 464);
            this.tabGeneral.TabIndex = 0;
            this.tabGeneral.Text = "Allgemein";
            // 
            // tabXSlope
            // 
            this.tabXSlope.Controls.Add(this.usrCrossSlopes);
            this.tabXSlope.Location = new System.Drawing.Point(4, 22);
            this.tabXSlope.Name = "tabXSlope";
            this.tabXSlope.Size = new System.Drawing.Size(473, 464);
            this.tabXSlope.TabIndex = 2;
            this.tabXSlope.Text = "Querneigung";
            // 
            // tabWidth
            // 
            this.tabWidth.Controls.Add(this.usrWidths);
            this.tabWidth.Location = new System.Drawing.Point(4, 22);
            this.tabWidth.Name = "tabWidth";
            this.tabWidth.Size = new System.Drawing.Size(473, 464);
            this.tabWidth.TabIndex = 3;
            this.tabWidth.Text = "Fahrbahnbreiten";
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.Image = ((System.Drawing.Image)(resources.GetObject("btnDelete.Image")));
            this.btnDelete.Location = new System.Drawing.Point(596, 212);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(26, 25);
            this.btnDelete.TabIndex = 30;
            this.ToolTip.SetToolTip(this.btnDelete, "Löscht die Achse und alle zugeordneten Längenschnitte und Querprofile");
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(524, 296);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 29;
            this.button1.Text = "button1";
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // usrGeneral
            // 
            this.usrGeneral.Location = new System.Drawing.Point(6, 11);
            this.usrGeneral.Name = "usrGeneral";
            this.usrGeneral.Size = new System.Drawing.Size(387, 340);
            this.usrGeneral.TabIndex = 1;
            // 
            // usrCrossSlopes
            // 
            this.usrCrossSlopes.Location = new System.Drawing.Point(6, 6);
            this.usrCrossSlopes.Name = "usrCrossSlopes";
            this.usrCrossSlopes.Size = new System.Drawing.Size(459, 449);
            this.usrCrossSlopes.TabIndex = 0;
            this.usrCrossSlopes.Load += new System.EventHandler(this.usrCrossSlopes_Load);
            // 
            // usrWidths
            // 
            this.usrWidths.Location = new System.Drawing.Point(6, 6);
            this.usrWidths.Name = "usrWidths";
            this.usrWidths.Size = new System.Drawing.Size(459, 449);
            this.usrWidths.TabIndex = 0;
            // 
            // CDlg123AXOPT
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(628, 494);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.tabMain);
            this.Controls.Add(this.lblListCaption);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.btnPrevSection);
            this.Controls.Add(this.btnNextSection);
            this.Controls.Add(this.btnZoom);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lstAxes);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CDlg123AXOPT";
            this.ShowInTaskbar = false;
            this.Text = "Achse Optionen";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CDlg123AXOPT_Closing);
            this.Load += new System.EventHandler(this.CDlg123AXOPT_Load);
            this.tabMain.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.tabXSlope.ResumeLayout(false);
            this.tabWidth.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion

		#region Management functions

		/// <summary>
		/// fill the axes listbox with the list items of the axis list
		/// </summary>
		/// <param name="iSelIndex">index of the selected item on enter</param>
		/// <remarks>
		/// This creates and switches to all axes once!
		/// </remarks>
		private void FillAxesListbox(int iSelIndex)
		{
			// Activates each axis in turn to read its sort index and description, then inserts it
			// after every entry with an equal or lower sort index, which keeps the list ascending
			// with ties in arrival order. Example: with sort indices 1,3,3,5 already listed, a new
			// 3 counts three entries and is inserted at position 3, giving 1,3,3,3,5. Axes for
			// which SetActiveAxis returns null are not listed.
			lstAxes.Items.Clear();
			ArrayList	axisDataIndices = m_pComMgr.AxisIndices;
			for (int i = 0; i < axisDataIndices.Count; ++i)
			{
				int iAxIndex = (int)axisDataIndices[i];
				m_pAxis = m_pComMgr.SetActiveAxis((short)iAxIndex);
				if (m_pAxis != null)
				{
					int iAxSortIndex = m_pAxis.SortIndex;
					CAxesListItem item = new CAxesListItem(
						(short)iAxIndex, iAxSortIndex, m_pAxis.Description);
					// get the position to insert at
					CAxesListItem prevItem = null;
					int iListItemCount = 0;
					foreach (CAxesListItem currItem in lstAxes.Items)
					{
						System.Diagnostics.Debug.Assert(prevItem == null || 
							prevItem.SortIndex <= currItem.SortIndex);
						prevItem = currItem;

						if (currItem.SortIndex > iAxSortIndex)
							break;
						++iListItemCount;
					}
					lstAxes.Items.Insert(iListItemCount, item);
				}
			}
			// select the axis with the given axis data index (aka name)
			short iItemIndex = 0;
			// Looks for the entry by axis data index, not list position; if none matches, for
			// example with -1, nothing is selected and the debug assertion below fires.
			foreach (CAxesListItem item in lstAxes.Items)
			{
				if (item.AxisDataIndex == iSelIndex)
				{
					lstAxes.SelectedIndex = (int)iItemIndex;
					break;
				}
				++iItemIndex;
			}
			// this should always work
			if (lstAxes.SelectedItems.Count != 1)
			{
				Debug.Assert(false);
			}
			// now setting the current axis data (all member of m_pAxis will
			// have configured values afterwards)
			m_pAxis = m_pComMgr.SetActiveAxis((short)iSelIndex);
			Debug.Assert(m_pAxis != null);
		}

		/// <summary>
		/// set the selected axis as active axis
		/// </summary>
		private void MakeSelectedAxisActive()
		{
			// Requires a selected entry, and reloads m_pAxis so later tab stores and displays go
			// to that axis.
			CAxesListItem	item = (CAxesListItem)lstAxes.SelectedItem;
			m_pAxis = m_pComMgr.SetActiveAxis(item.AxisDataIndex);
			Debug.Assert(m_pAxis != null);
		}

		/// <summary>
		/// If a user changes info in a dialog, the data has to
		/// be written back. Calling this stores the inputs of the
		/// last open tab.
		/// </summary>
		private void SaveLastSelectedTab()
		{

			// first-get dialog data of the dialog
			if (m_pLastOpenTab == tabGeneral)
			{
				// A changed description can change both the text and the order of entries, so the
				// list is refilled around the active axis with the flag raised. This keeps the
				// refill's own selection change from calling back into this method.
				usrGeneral.StoreData();
				if (usrGeneral.DescriptionChanged)
				{
					m_bIsUpdating = true;
					// refill the list if the changed axis is in it
					foreach (CAxesListItem item in lstAxes.Items)
					{
						// The list is only refilled when the active axis appears in it; the
						// previous selection is kept by its axis data index.
						if (item.AxisDataIndex == m_pAxis.Index)
						{
							int iIndex = -1;
							CAxesListItem itemOld = (CAxesListItem)lstAxes.SelectedItem;
							if (itemOld != null)
								iIndex = itemOld.AxisDataIndex;
							FillAxesListbox(iIndex);
							break;
						}
					}
					UpdateDialogText();
					m_bIsUpdating = false;
				}
			}
			else if (m_pLastOpenTab == tabXSlope)
			{
				// StoreData writes to the active axis, so this must run before any call that
				// changes m_pAxis.
				usrCrossSlopes.StoreData();
			}
			else if (m_pLastOpenTab == tabWidth)
			{
				usrWidths.StoreData();
			}


		}

		/// <summary>
		/// update the tab data. Probably should be called after every
		/// value update in the dialog
		/// </summary>
		private void UpdateSelectedTab()
		{
			// Shows the active axis's values in the control of the last open tab only; the other
			// tabs are refreshed when they are entered.
			if (m_pLastOpenTab == tabGeneral)
			{
				usrGeneral.DisplayData();
			}
			else if (m_pLastOpenTab == tabXSlope)
			{
				usrCrossSlopes.DisplayData();
			}
			else if (m_pLastOpenTab == tabWidth)
			{
				usrWidths.DisplayData();
			}
		}

		/// <summary>
		/// also needs to be updated whenever the name is changed
		/// </summary>
		private void UpdateDialogText()
		{
			if (m_pAxis != null)
			{
				this.Text = "Achse Optionen - " + m_pAxis.Description;
			}
			else
			{
				this.Text = "Achse Optionen";
			}
		}

		/// <summary>
		/// helper for browse forward and backward buttons
		/// </summary>
		private void BrowseAxes(bool bNext)
		{
			m_bIsUpdating = true;

			// Wraps around at both ends: with 4 entries, Next from index 3 goes to 0 and Previous
			// from 0 goes to 3.
			int iIndex = lstAxes.SelectedIndex;
			if (bNext)
			{
				if (iIndex == lstAxes.Items.Count - 1)
				{
					iIndex = 0;
				}
				else
				{
					iIndex++;
				}
			}
			else
			{
				if (iIndex == 0)
				{
					iIndex = lstAxes.Items.Count - 1;
				}
				else
				{
					iIndex--;
				}
			}
			// The raised flag stops the list handler from saving and reloading; the button
			// handlers save before and redisplay after.
			lstAxes.SelectedIndex = iIndex;
			MakeSelectedAxisActive();

			m_bIsUpdating = false;
		}

		/// <summary>
		/// store dialog location into process defaults
		/// </summary>
		private void StoreLocation()
		{
			m_pComMgr.Defaults.SetInteger(AX_OPT_FORM_POS_X, DesktopLocation.X);
			m_pComMgr.Defaults.SetInteger(AX_OPT_FORM_POS_Y, DesktopLocation.Y);
		}

		/// <summary>
		/// restore dialog location from process defaults
		/// </summary>
		private void RestoreLocation()
		{
            int iSavedPos = m_pComMgr.Defaults.Int(AX_OPT_FORM_POS_X);
			int iSavedPos2 = m_pComMgr.Defaults.Int(AX_OPT_FORM_POS_Y);
			SetDesktopLocation(iSavedPos, iSavedPos2);
		}
		#endregion

        #region event handlers

        private void lstAxes_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The order matters: saving the old tab comes before switching axis, so inputs are not
            // written to the newly selected axis.
            if (m_bIsUpdating) return;
            SaveLastSelectedTab();
			// switch to the selected axis
			MakeSelectedAxisActive();
			UpdateSelectedTab();
			UpdateDialogText();
		}

		private void btnUpdate_Click(object sender, System.EventArgs e)
		{
			SaveLastSelectedTab();
			// Saving first lets the axis update use the inputs still in the open tab.
			m_pAxis.Update();
		}

		private void btnZoom_Click(object sender, System.EventArgs e)
		{
			m_pAxis.ZoomExtents();
		}

		private void btnPrevSection_Click(object sender, System.EventArgs e)
		{
			SaveLastSelectedTab();
			BrowseAxes(false);
			UpdateSelectedTab();
		}

		private void btnNextSection_Click(object sender, System.EventArgs e)
		{
			SaveLastSelectedTab();
			BrowseAxes(true);
			UpdateSelectedTab();
		}

        private void tabMain_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (m_bIsUpdating) return;
			// remember what tab we were in last in
			// separate, as we cannot get to that from the control
			// after the tab has already been switched
			SaveLastSelectedTab();
			// The new tab becomes the target for the next save and is displayed from the active
			// axis.
			m_pLastOpenTab = tabMain.SelectedTab;
			UpdateSelectedTab();
        }

        private void btnOk_Click(object sender, System.EventArgs e)
		{
			// The button's DialogResult closes the dialog; this only stores the open tab's inputs.
			SaveLastSelectedTab();
		}

		private void CDlg123AXOPT_Load(object sender, System.EventArgs e)
		{
			RestoreLocation();
		}

		private void CDlg123AXOPT_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			StoreLocation();
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			m_pComMgr.IApp.CallHelp(C123HELP_AXIS_OPT);
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			double dStation, dRoadLeft, dRoadRight;
			short iSegmentIndex;

			m_pComMgr.IRoadAxis.PickCrossSlopeStation(this.Handle, 
				out dStation, out dRoadLeft, out dRoadRight, out iSegmentIndex,
				(short)0, 0.0, 0.0);
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			// don't change stuff when the axes are re-read
			m_bIsUpdating = true;
			// If this was the only listed entry, the dialog closes with a message; otherwise the
			// axes array is rebuilt and the list is refilled around the drawing's current axis.
			m_pComMgr.IRoadAxis.Erase();
			// close the dialog when no axis exists anymore
			if (lstAxes.Items.Count == 1)
			{
				MessageBox.Show("Alle Achsen wurden gelöscht! Der Dialog wird geschlossen.");
				Close();
				this.DialogResult = DialogResult.OK;
			}
			else // refill axes
			{
				m_pComMgr.BuildRoadAxesArray();
				short	iAxisIndex = m_pComMgr.IDwg.GetCurrentRoadAxisIndex();
                FillAxesListbox(iAxisIndex);
                UpdateSelectedTab();
                UpdateDialogText();
                m_bIsUpdating = false;
            }
        }

        #endregion

        private void usrCrossSlopes_Load(object sender, System.EventArgs e)
        {

        }
	}

	/// <summary>
	/// this is a data structure only existing in the listbox,
	/// stores the index (useful) and the description string (display)
	/// of every axis in the listbox.
	/// </summary>
	class CAxesListItem
	{
		// member data
		private short		m_iAxDataIndex;
		private int			m_iSortIndex;
		private string		m_sDescription;

		/// <summary>
		/// stores the index (useful), the sort index and the
		/// description string (display)
		/// </summary>
		public CAxesListItem(short iIndex, int iSortIndex, string sDescription)
		{
			// AxisDataIndex is the value passed to SetActiveAxis and compared with m_pAxis.Index,
			// SortIndex orders the list, and Description is the displayed text.
			m_iAxDataIndex = iIndex;
			m_iSortIndex = iSortIndex;
			m_sDescription = sDescription;
		}

		public short AxisDataIndex
		{
			get
			{
				return m_iAxDataIndex;
			}
		}
		public int SortIndex
		{
			get
			{
				return m_iSortIndex;
			}
		}

		public string Description
		{
			get
			{
				return m_sDescription;
			}
			set
			{
				m_sDescription = value;
			}
		}

		/// <summary>
		/// display as name, not the useful index
		/// </summary>
		public override string ToString()
		{
			// The ListBox displays each entry through ToString, so changing Description here
			// changes what the user sees.
			return m_sDescription;
		}
	}
}
