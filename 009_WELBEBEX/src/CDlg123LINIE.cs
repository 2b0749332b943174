/*
 * Holds a dialog that collects a block, one of its attributes, line properties, connect options
 * and an optional range, and passes them to IDwg.InsertLineOnBlocks, plus a small list-item class
 * that pairs two indexes with display text. The constructor fills the block, layer and linetype
 * lists from the ComManager and preselects each from the values kept in the defaults store. Where
 * no saved value matches, it falls back to the first entry. Changing the block refills the
 * attribute list. Start runs the insert and shows the messages IDwg returns; Close writes the
 * current settings back, so the next opening starts from them.
 */
namespace WELBEBEX
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Text;


	//--------------------------------------------------------------------------------

	internal class CAreaListItem
	{
		private int m_iIndex;
		private int m_iSortIndex;
		private string m_sDescription;

		public CAreaListItem(int iIndex, int iSortIndex, string sDescription)
		{
			m_iIndex       = iIndex;
			m_iSortIndex   = iSortIndex;
			m_sDescription = sDescription;
		}

		public int Index
		{
			get { return m_iIndex; }
		}

		public int SortIndex
		{
			get { return m_iSortIndex; }
		}

		public String Description
		{
			get { return m_sDescription; }
			set { m_sDescription = value; }
		}

		/// <summary>
		/// Returns the description, which list controls show as the item's text.
		/// </summary>
		public override string ToString()
		{
			return m_sDescription;
		}
	}


	public class CDlg123LINIE : Form
	{
		/// <summary>
		/// Key path assigned to the defaults store; the value names below are read in the
		/// constructor and written in btnClose_Click.
		/// </summary>
		private const string C123_LINIE_REG_KEY = @"Software\talnorio\LinesOverBlocks";

		private const string C123_RN_BLOCK_NAME       = "Blockname";
		private const string C123_RN_ATTR_NAME        = "Attribute";
		private const string C123_RN_LAYER            = "Layer";
		private const string C123_RN_LINETYPE         = "Linetype";
		private const string C123_RN_LINE_OBJECT      = "LineObject";
		private const string C123_RN_NEW_AT_BREAK     = "NewAtBreak";
		private const string C123_RN_NEW_AT_ANGLE_BEND= "NewAtAngleBend";
		private const string C123_RN_ANGLE_BEND_DEG   = "AngleBendDegree";
		private const string C123_RN_RANGE_ALL        = "RangeAll";

		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox chkHandleBreaks;
		private System.Windows.Forms.CheckBox chkHandleAngleBend;
		private System.Windows.Forms.TextBox  txtAngleBend;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Button btnStart;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.Button btnDetails;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cmbAttributes;
		private System.Windows.Forms.ComboBox cmbBlocks;
		private System.Windows.Forms.Button btnAccept;
		private System.Windows.Forms.CheckBox chkRangeAll;
		private System.Windows.Forms.TextBox txtBeginRange;
		private System.Windows.Forms.GroupBox grpRange;
		internal System.Windows.Forms.Button btnPickBeginRange;
		internal System.Windows.Forms.Button btnPickEndRange;
		private System.Windows.Forms.TextBox txtEndRange;
		private System.Windows.Forms.GroupBox grpLineProperties;
		private System.Windows.Forms.GroupBox grpConnectOptions;
		private System.Windows.Forms.ComboBox cmbLineObject;
		private System.Windows.Forms.ComboBox cmbLayer;
		private System.Windows.Forms.ComboBox cmbLinetype;
		private System.Windows.Forms.Label lblStartHint;
		/// <summary>
		/// Source of every list shown in the dialog and of the IDwg calls for picking and
		/// inserting.
		/// </summary>
		private ComManager m_pComMgr;

		private System.Windows.Forms.Label lblEndRange;
		private System.Windows.Forms.Label lblBeginRange;
		private System.Windows.Forms.PictureBox pictureBox1;
		private C123Defaults m_Defaults;

	    /// <summary>
	    /// Required designer variable.
	    /// </summary>
	    private System.ComponentModel.Container components = null;

		public CDlg123LINIE(ComManager pComMgr)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			m_pComMgr = pComMgr;

			m_Defaults = new C123Defaults();
			m_Defaults.Key = C123_LINIE_REG_KEY;

			ArrayList alistBlocks = m_pComMgr.GetBlockNames();
			// With no blocks, the line, connect and range groups, Start and the source group are
			// disabled, leaving only Close usable.
			if (alistBlocks.Count == 0)
			{
				MessageBox.Show("Es befinden sich keine Blöcke in der Zeichnung");
				set_block_accepted(false);
				groupBox4.Enabled = false;
			}
			else
			{	// list blocks
				int idx;
				for(int i = 0; i < alistBlocks.Count; i++)
					cmbBlocks.Items.Add(alistBlocks[i]);

				// set selected block
				idx = cmbBlocks.FindString(m_Defaults.String(C123_RN_BLOCK_NAME));
				// FindString matches the first item that starts with the saved name, ignoring
				// case; -1 (no match) falls back to the first block.
				cmbBlocks.SelectedIndex = (idx < 0) ? 0 : idx;
				// The attribute list depends on the selected block, so it is filled before the
				// saved attribute is looked up.
				UpdateAttributes();
				idx = cmbAttributes.FindString(m_Defaults.String(C123_RN_ATTR_NAME));
				// An empty attribute list keeps -1, which clears the selection instead of pointing
				// at a missing item.
				cmbAttributes.SelectedIndex = (idx < 0 && cmbAttributes.Items.Count > 0) ? 0 : idx;

				// list layers
				alistBlocks = m_pComMgr.GetLayers();
				for(int i = 0; i < alistBlocks.Count; i++)
					cmbLayer.Items.Add(alistBlocks[i]);

				idx = cmbLayer.FindString(m_Defaults.String(C123_RN_LAYER));
				cmbLayer.SelectedIndex = (idx < 0) ? 0 : idx;

				// list linetypes
				alistBlocks = m_pComMgr.GetLinetypes();
				for(int i = 0; i < alistBlocks.Count; i++)
					cmbLinetype.Items.Add(alistBlocks[i]);

				idx = cmbLinetype.FindString(m_Defaults.String(C123_RN_LINETYPE));
				cmbLinetype.SelectedIndex = (idx < 0) ? 0 : idx;

				cmbLineObject.SelectedIndex           = m_Defaults.Int(C123_RN_LINE_OBJECT);
				chkHandleBreaks.Checked               = m_Defaults.Boolean(C123_RN_NEW_AT_BREAK);
				chkHandleAngleBend.Checked            = m_Defaults.Boolean(C123_RN_NEW_AT_ANGLE_BEND);
				// Shown with two decimals, for example a stored 15 appears as "15.00" using the
				// current culture's separator.
				txtAngleBend.Text                     = m_Defaults.Double(C123_RN_ANGLE_BEND_DEG).ToString("#0.00");
				// Called directly because setting Checked to the value it already has raises no
				// CheckedChanged, so the text box state would otherwise not follow the checkbox.
				chkHandleAngleBend_CheckedChanged(null, null);

				set_block_accepted(true);

				// The designer checks this box, so only a stored false raises CheckedChanged and
				// enables the range fields.
				chkRangeAll.Checked = m_Defaults.Boolean(C123_RN_RANGE_ALL);

				btnStart.Select();

				cmbBlocks.SelectedIndexChanged += new EventHandler(cmbBlocks_SelectedIndexChanged);
			}
		}

	    /// <summary>
	    /// Clean up any resources being used.
	    /// </summary>
	    protected override void Dispose( bool disposing )
	    {
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
	    }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CDlg123LINIE));
			this.grpLineProperties = new System.Windows.Forms.GroupBox();
			this.cmbLinetype = new System.Windows.Forms.ComboBox();
			this.cmbLayer = new System.Windows.Forms.ComboBox();
			this.cmbLineObject = new System.Windows.Forms.ComboBox();
			this.label9 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.grpConnectOptions = new System.Windows.Forms.GroupBox();
			this.label7 = new System.Windows.Forms.Label();
			this.txtAngleBend = new System.Windows.Forms.TextBox();
			this.chkHandleAngleBend = new System.Windows.Forms.CheckBox();
			this.chkHandleBreaks = new System.Windows.Forms.CheckBox();
			this.btnStart = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.grpRange = new System.Windows.Forms.GroupBox();
			this.btnPickEndRange = new System.Windows.Forms.Button();
			this.txtEndRange = new System.Windows.Forms.TextBox();
			this.btnPickBeginRange = new System.Windows.Forms.Button();
			this.chkRangeAll = new System.Windows.Forms.CheckBox();
			this.txtBeginRange = new System.Windows.Forms.TextBox();
			this.lblEndRange = new System.Windows.Forms.Label();
			this.lblBeginRange = new System.Windows.Forms.Label();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.btnAccept = new System.Windows.Forms.Button();
			this.btnDetails = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.cmbAttributes = new System.Windows.Forms.ComboBox();
			this.cmbBlocks = new System.Windows.Forms.ComboBox();
			this.lblStartHint = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.grpLineProperties.SuspendLayout();
			this.grpConnectOptions.SuspendLayout();
			this.grpRange.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpLineProperties
			// 
			this.grpLineProperties.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.cmbLinetype,
            this.cmbLayer,
            this.cmbLineObject,
            this.label9,
            this.label3,
            this.label4});
			this.grpLineProperties.Location = new System.Drawing.Point(8, 104);
			this.grpLineProperties.Name = "grpLineProperties";
			this.grpLineProperties.Size = new System.Drawing.Size(317, 97);
			this.grpLineProperties.TabIndex = 10;
			this.grpLineProperties.TabStop = false;
			this.grpLineProperties.Text = " Linieneigenschaften ";
			// 
			// cmbLinetype
			// 
			this.cmbLinetype.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLinetype.Location = new System.Drawing.Point(103, 44);
			this.cmbLinetype.Name = "cmbLinetype";
			this.cmbLinetype.Size = new System.Drawing.Size(121, 21);
			this.cmbLinetype.TabIndex = 19;
			// 
			// cmbLayer
			// 
			this.cmbLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLayer.Location = new System.Drawing.Point(103, 21);
			this.cmbLayer.Name = "cmbLayer";
			this.cmbLayer.Size = new System.Drawing.Size(121, 21);
			this.cmbLayer.TabIndex = 18;
			// 
			// cmbLineObject
			// 
			this.cmbLineObject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLineObject.Items.AddRange(new object[] {
            "Linie",
            "2D Polylinie",
            "3D Polylinie"});
			this.cmbLineObject.Location = new System.Drawing.Point(103, 66);
			this.cmbLineObject.Name = "cmbLineObject";
			this.cmbLineObject.Size = new System.Drawing.Size(121, 21);
			this.cmbLineObject.TabIndex = 17;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(17, 64);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(69, 23);
			this.label9.TabIndex = 15;
			this.label9.Text = "Linienobjekt:";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(17, 20);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(59, 23);
			this.label3.TabIndex = 0;
			this.label3.Text = "Layer:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(17, 42);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(59, 23);
			this.label4.TabIndex = 11;
			this.label4.Text = "Linientyp:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// grpConnectOptions
			// 
			this.grpConnectOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.label7,
            this.txtAngleBend,
            this.chkHandleAngleBend,
            this.chkHandleBreaks});
			this.grpConnectOptions.Enabled = false;
			this.grpConnectOptions.Location = new System.Drawing.Point(8, 211);
			this.grpConnectOptions.Name = "grpConnectOptions";
			this.grpConnectOptions.Size = new System.Drawing.Size(317, 86);
			this.grpConnectOptions.TabIndex = 15;
			this.grpConnectOptions.TabStop = false;
			this.grpConnectOptions.Text = " Verbindungsoptionen ";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(250, 49);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(50, 23);
			this.label7.TabIndex = 3;
			this.label7.Text = "Grad.";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtAngleBend
			// 
			this.txtAngleBend.Location = new System.Drawing.Point(207, 51);
			this.txtAngleBend.Name = "txtAngleBend";
			this.txtAngleBend.Size = new System.Drawing.Size(37, 20);
			this.txtAngleBend.TabIndex = 2;
			this.txtAngleBend.Text = "0";
			// 
			// chkHandleAngleBend
			// 
			this.chkHandleAngleBend.Location = new System.Drawing.Point(17, 49);
			this.chkHandleAngleBend.Name = "chkHandleAngleBend";
			this.chkHandleAngleBend.Size = new System.Drawing.Size(280, 24);
			this.chkHandleAngleBend.TabIndex = 1;
			this.chkHandleAngleBend.Text = "Neue Linie bei Winkeländerung ab";
			this.chkHandleAngleBend.CheckedChanged += new System.EventHandler(this.chkHandleAngleBend_CheckedChanged);
			// 
			// chkHandleBreaks
			// 
			this.chkHandleBreaks.Location = new System.Drawing.Point(17, 21);
			this.chkHandleBreaks.Name = "chkHandleBreaks";
			this.chkHandleBreaks.Size = new System.Drawing.Size(280, 24);
			this.chkHandleBreaks.TabIndex = 0;
			this.chkHandleBreaks.Text = "Neue Linie bei Unterbrechung der Nummerierung";
			// 
			// btnStart
			// 
			this.btnStart.Enabled = false;
			this.btnStart.Location = new System.Drawing.Point(335, 341);
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new System.Drawing.Size(80, 23);
			this.btnStart.TabIndex = 16;
			this.btnStart.Text = "Start";
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Location = new System.Drawing.Point(335, 371);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(80, 23);
			this.btnClose.TabIndex = 17;
			this.btnClose.Text = "Schließen";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// grpRange
			// 
			this.grpRange.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.btnPickEndRange,
            this.txtEndRange,
            this.btnPickBeginRange,
            this.chkRangeAll,
            this.txtBeginRange,
            this.lblEndRange,
            this.lblBeginRange});
			this.grpRange.Enabled = false;
			this.grpRange.Location = new System.Drawing.Point(8, 307);
			this.grpRange.Name = "grpRange";
			this.grpRange.Size = new System.Drawing.Size(315, 87);
			this.grpRange.TabIndex = 18;
			this.grpRange.TabStop = false;
			this.grpRange.Text = " Bereich ";
			// 
			// btnPickEndRange
			// 
			this.btnPickEndRange.Enabled = false;
			this.btnPickEndRange.Image = ((System.Drawing.Image)(resources.GetObject("btnPickEndRange.Image")));
			this.btnPickEndRange.Location = new System.Drawing.Point(262, 47);
			this.btnPickEndRange.Name = "btnPickEndRange";
			this.btnPickEndRange.Size = new System.Drawing.Size(26, 25);
			this.btnPickEndRange.TabIndex = 118;
			this.btnPickEndRange.Click += new System.EventHandler(this.btnPickEndRange_Click);
			// 
			// txtEndRange
			// 
			this.txtEndRange.Enabled = false;
			this.txtEndRange.Location = new System.Drawing.Point(197, 50);
			this.txtEndRange.Name = "txtEndRange";
			this.txtEndRange.Size = new System.Drawing.Size(58, 20);
			this.txtEndRange.TabIndex = 117;
			this.txtEndRange.Text = "";
			// 
			// btnPickBeginRange
			// 
			this.btnPickBeginRange.Enabled = false;
			this.btnPickBeginRange.Image = ((System.Drawing.Image)(resources.GetObject("btnPickBeginRange.Image")));
			this.btnPickBeginRange.Location = new System.Drawing.Point(262, 18);
			this.btnPickBeginRange.Name = "btnPickBeginRange";
			this.btnPickBeginRange.Size = new System.Drawing.Size(26, 25);
			this.btnPickBeginRange.TabIndex = 116;
			this.btnPickBeginRange.Click += new System.EventHandler(this.btnPickBeginRange_Click);
			// 
			// chkRangeAll
			// 
			this.chkRangeAll.Checked = true;
			this.chkRangeAll.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkRangeAll.Location = new System.Drawing.Point(17, 31);
			this.chkRangeAll.Name = "chkRangeAll";
			this.chkRangeAll.TabIndex = 19;
			this.chkRangeAll.Text = "Alles";
			this.chkRangeAll.CheckedChanged += new System.EventHandler(this.chkRangeAll_CheckedChanged);
			// 
			// txtBeginRange
			// 
			this.txtBeginRange.Enabled = false;
			this.txtBeginRange.Location = new System.Drawing.Point(197, 21);
			this.txtBeginRange.Name = "txtBeginRange";
			this.txtBeginRange.Size = new System.Drawing.Size(58, 20);
			this.txtBeginRange.TabIndex = 17;
			this.txtBeginRange.Text = "";
			// 
			// lblEndRange
			// 
			this.lblEndRange.Enabled = false;
			this.lblEndRange.Location = new System.Drawing.Point(133, 47);
			this.lblEndRange.Name = "lblEndRange";
			this.lblEndRange.Size = new System.Drawing.Size(50, 23);
			this.lblEndRange.TabIndex = 16;
			this.lblEndRange.Text = "Ende:";
			this.lblEndRange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblBeginRange
			// 
			this.lblBeginRange.Enabled = false;
			this.lblBeginRange.Location = new System.Drawing.Point(133, 19);
			this.lblBeginRange.Name = "lblBeginRange";
			this.lblBeginRange.Size = new System.Drawing.Size(50, 23);
			this.lblBeginRange.TabIndex = 15;
			this.lblBeginRange.Text = "Beginn:";
			this.lblBeginRange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.btnAccept,
            this.btnDetails,
            this.label2,
            this.label1,
            this.cmbAttributes,
            this.cmbBlocks});
			this.groupBox4.Location = new System.Drawing.Point(8, 8);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(317, 86);
			this.groupBox4.TabIndex = 19;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = " Quelle ";
			// 
			// btnAccept
			// 
			this.btnAccept.Location = new System.Drawing.Point(218, 48);
			this.btnAccept.Name = "btnAccept";
			this.btnAccept.Size = new System.Drawing.Size(80, 23);
			this.btnAccept.TabIndex = 15;
			this.btnAccept.Text = "Übernehmen";
			this.btnAccept.Visible = false;
			this.btnAccept.Click += new System.EventHandler(this.btnAccept_Click);
			// 
			// btnDetails
			// 
			this.btnDetails.Location = new System.Drawing.Point(218, 19);
			this.btnDetails.Name = "btnDetails";
			this.btnDetails.Size = new System.Drawing.Size(80, 23);
			this.btnDetails.TabIndex = 14;
			this.btnDetails.Text = "Details";
			this.btnDetails.Click += new System.EventHandler(this.btnDetails_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(17, 49);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(46, 21);
			this.label2.TabIndex = 12;
			this.label2.Text = "Attribut:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(17, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(46, 21);
			this.label1.TabIndex = 10;
			this.label1.Text = "Block:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbAttributes
			// 
			this.cmbAttributes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAttributes.Location = new System.Drawing.Point(70, 49);
			this.cmbAttributes.Name = "cmbAttributes";
			this.cmbAttributes.Size = new System.Drawing.Size(121, 21);
			this.cmbAttributes.TabIndex = 13;
			this.cmbAttributes.SelectedIndexChanged += new System.EventHandler(this.cmbAttributes_SelectedIndexChanged);
			// 
			// cmbBlocks
			// 
			this.cmbBlocks.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBlocks.Location = new System.Drawing.Point(70, 20);
			this.cmbBlocks.Name = "cmbBlocks";
			this.cmbBlocks.Size = new System.Drawing.Size(121, 21);
			this.cmbBlocks.TabIndex = 11;
			this.cmbBlocks.SelectedIndexChanged += new System.EventHandler(this.cmbBlocks_SelectedIndexChanged);
			// 
			// lblStartHint
			// 
			this.lblStartHint.BackColor = System.Drawing.Color.Yellow;
			this.lblStartHint.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblStartHint.Location = new System.Drawing.Point(334, 13);
			this.lblStartHint.Name = "lblStartHint";
			this.lblStartHint.Size = new System.Drawing.Size(81, 105);
			this.lblStartHint.TabIndex = 20;
			this.lblStartHint.Text = "Wählen Sie einen Block und ein Attribut und klicken dann auf \'Übernehmen\'.";
			this.lblStartHint.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblStartHint.Visible = false;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(334, 13);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(82, 190);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 21;
			this.pictureBox1.TabStop = false;
			// 
			// CDlg123LINIE
			// 
			this.AcceptButton = this.btnClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(425, 403);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.lblStartHint,
            this.groupBox4,
            this.grpRange,
            this.btnClose,
            this.btnStart,
            this.grpConnectOptions,
            this.grpLineProperties,
            this.pictureBox1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CDlg123LINIE";
			this.ShowInTaskbar = false;
			this.Text = "Linienverbindungen über Blöcke";
			this.grpLineProperties.ResumeLayout(false);
			this.grpConnectOptions.ResumeLayout(false);
			this.grpRange.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		
		private void UpdateAttributes()
		{
			cmbAttributes.Items.Clear();
			ArrayList list = m_pComMgr.GetAttributesOfBlock(cmbBlocks.Text);
			for(int i = 0; i < list.Count; i++)
				cmbAttributes.Items.Add(list[i]);
			// Selects the first attribute, or none (-1) when the block has no attributes.
			cmbAttributes.SelectedIndex = (list.Count > 0) ? 0 : -1;
		}

		private void cmbBlocks_SelectedIndexChanged(object sender, System.EventArgs e)
		{		
			UpdateAttributes();
		}

		private void cmbAttributes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		private void btnDetails_Click(object sender, System.EventArgs e)
		{
			Dlg123BLOCKPRUEF dlg = new Dlg123BLOCKPRUEF(m_pComMgr, cmbBlocks.Text, 
				cmbAttributes.Text);
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// Setting the block first refills the attributes through the change handler, so
				// the attribute is looked up afterwards; a name that is not found gives -1 and
				// clears the selection.
				cmbBlocks.SelectedIndex = cmbBlocks.FindStringExact(dlg.Blockname);
				cmbAttributes.SelectedIndex = cmbAttributes.FindStringExact(dlg.Attributename);
			}
		}

		/// <summary>
		/// Enables or disables all settings below the source group together with Start.
		/// </summary>
		private void set_block_accepted(bool value)
		{
			grpLineProperties.Enabled = value;
			grpConnectOptions.Enabled = value;
			grpRange.Enabled = value;
			btnStart.Enabled = value;
		}

		/// <summary>
		/// Swaps the yellow hint for the picture and unlocks the settings.
		/// </summary>
		private void btnAccept_Click(object sender, System.EventArgs e)
		{
			lblStartHint.Visible = false;
			pictureBox1.Visible = true;
			set_block_accepted(true);
		}

		private void chkHandleAngleBend_CheckedChanged(object sender, System.EventArgs e)
		{
			txtAngleBend.Enabled = chkHandleAngleBend.Checked;
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			// Save Defaults
			m_Defaults.SetString(C123_RN_BLOCK_NAME,        cmbBlocks.Text);
			m_Defaults.SetString(C123_RN_ATTR_NAME,         cmbAttributes.Text);
			m_Defaults.SetString(C123_RN_LAYER,             cmbLayer.Text);
			m_Defaults.SetString(C123_RN_LINETYPE,          cmbLinetype.Text);
			m_Defaults.SetInteger(C123_RN_LINE_OBJECT,      cmbLineObject.SelectedIndex);
			m_Defaults.SetBoolean(C123_RN_NEW_AT_BREAK,     chkHandleBreaks.Checked);
			m_Defaults.SetBoolean(C123_RN_NEW_AT_ANGLE_BEND,chkHandleAngleBend.Checked);
			double dAngleBendDeg;
			// Text that does not parse as a number in the current culture leaves the stored angle
			// unchanged.
			if (double.TryParse(txtAngleBend.Text, out dAngleBendDeg))
				m_Defaults.SetDouble(C123_RN_ANGLE_BEND_DEG, dAngleBendDeg);
			m_Defaults.SetBoolean(C123_RN_RANGE_ALL,        chkRangeAll.Checked);
		}

		private void chkRangeAll_CheckedChanged(object sender, System.EventArgs e)
		{
			// Begin and end fields are editable only while "Alles" is unchecked.
			bool value = !chkRangeAll.Checked;

			lblBeginRange.Enabled    = value;
			txtBeginRange.Enabled    = value;
			btnPickBeginRange.Enabled= value;
			lblEndRange.Enabled      = value;
			txtEndRange.Enabled      = value;
			btnPickEndRange.Enabled  = value;
		}

		private void PickRangeBlock(System.Windows.Forms.TextBox txtBox)
		{
			// The dialog is hidden so the user can pick in the drawing, then shown again.
			this.Hide();

			string BlockName = "";
			try
			{
				BlockName = this.m_pComMgr.IDwg.PickBlockAttribute(cmbBlocks.Text, 
					cmbAttributes.Text, 
                    this.Handle);
			}
			catch
			{
			}

			// Any failure while picking is swallowed and leaves the box empty.
			txtBox.Text = BlockName;

			this.Show();
		}

       		private void btnStart_Click(object sender, EventArgs e)
		{
        
			try
			{
				string Blockname = cmbBlocks.Text;
				string AttributName = cmbAttributes.Text;
				// The index follows the item order "Linie", "2D Polylinie", "3D Polylinie", giving
				// 0, 1 or 2.
				short  LineObject  = (short)cmbLineObject.SelectedIndex;
				string Layer = cmbLayer.Text;
				string Linetype = cmbLinetype.Text;
				// The checkbox states are passed as 1 for checked and 0 for unchecked.
				int NewAtBreak = chkHandleBreaks.Checked ? 1 : 0;
				int NewAtAngleBend = chkHandleAngleBend.Checked ? 1 : 0; 
				// Text that is not a number throws here, so nothing is inserted and the generic
				// error message is shown.
				double AngleBendDeg = Convert.ToDouble(txtAngleBend.Text);
				// "Alles" hands no range (the boxes keep what was entered before it was checked).
				string BeginRange = chkRangeAll.Checked ? "" : txtBeginRange.Text; 
				string EndRange = chkRangeAll.Checked ? "" : txtEndRange.Text;

				int iCreatedLines = 0;

				iCreatedLines = m_pComMgr.IDwg.InsertLineOnBlocks( 
					Blockname,
					AttributName,
					LineObject,
					Layer,
					Linetype,
					NewAtBreak,
					NewAtAngleBend,
					AngleBendDeg,
					BeginRange,
					EndRange);


 		        // The messages arrive as an untyped object and are read through Array, then joined
 		        // with newlines, for example two entries "a" and "b" give "a\nb".
 		        object messages = m_pComMgr.IDwg.GetLinesOverBlocksMessages();
		        Array messageArr = (Array)messages;

		        StringBuilder info = new StringBuilder();
		        for(int i = 0; i < messageArr.Length; i++)
		        {
		            if (i != 0) info.Append("\n");
		            info.Append(messageArr.GetValue(i));
		        }
                System.Windows.Forms.MessageBox.Show(info.ToString());
              
			}
			catch(Exception)
			{
				// Every exception from collecting the settings, inserting or reading messages ends
				// here with the same message.
				System.Windows.Forms.MessageBox.Show("Error occured!");
			}
        }
       
		private void btnPickBeginRange_Click(object sender, System.EventArgs e)
		{
			PickRangeBlock(txtBeginRange);
		}

		private void btnPickEndRange_Click(object sender, System.EventArgs e)
		{
			PickRangeBlock(txtEndRange);
		}
	}
}
