/*
 * Collects the settings for placing a block with attribute values (kotes) along a road axis,
 * stores them as defaults between sessions and hands them to the axis-kote interface behind
 * ComManager. The passed coordinate array decides the mode: exactly three values mean one
 * insertion point, so the multiple-insertion group is hidden. A fixed list of attribute functions
 * is edited one at a time through shared editor controls, with StoreAttribute saving the editors
 * into the active function before another one is shown. On Ok, defaults are saved and the input is
 * validated, then the interface is configured and run; the returned count advances the stored
 * numbering start value.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using CC = WELBEBEX;

namespace WELBEBEX
{
	/// <summary>
	/// Zusammenfassung für Dlg123KOTE.
	/// </summary>
	public class Dlg123AXKOTE : System.Windows.Forms.Form
	{
		/// <summary>
		/// Registry key under which this dialog's defaults and the attribute functions are kept;
		/// the value names below are read and written under it.
		/// </summary>
		public const string C123_AXIS_KOTE_REG_KEY = @"Software\talnorio\AxisKote";
		private const string REG_STR_BLOCK = "LastBlock";
		private const string REG_STR_OFFSET_TYPE = "OffsetType";
		private const string REG_STR_ALIGNED_ROTATION = "AlignedRotation";
		private const string REG_STR_ROTATION_PLUS_INDEX = "Rotation";
		private const string REG_STR_POLYLINE_INTERVAL = "PolyInterval";
		private const string REG_STR_STATION_INTERVAL = "StationInterval";
		private const string REG_STR_LOAD_BLOCK_FILE_FIR = "AxisKote";
		private const string REG_STR_DONOT_ALIGN_TO_ROAD_HEIGHT = "DoNotAlignToRoadHeight"; 
		/// <summary>
		/// Placeholder entry shown in the block, attribute and offset-type combos; a block combo
		/// showing this text counts as "no block loaded".
		/// </summary>
		private const string STR_NO_SELECTION = "<kein>";
		private const Int16 C123HELP_AXIS_KOTE = 69;

		private System.Windows.Forms.ComboBox	cmbAxis;
		private System.Windows.Forms.Label		lblAxis;
		private System.Windows.Forms.GroupBox	groupBox1;
		private System.Windows.Forms.ComboBox	cmbOffsetType;
		private System.Windows.Forms.GroupBox	groupBox2;
		private System.Windows.Forms.Label		lblOffset1;
		private System.Windows.Forms.TextBox	txtOffset1;
		private System.Windows.Forms.TextBox	txtOffset2;
		private System.Windows.Forms.Label		lblOffset2;
		private System.Windows.Forms.TextBox	txtOffset3;
		private System.Windows.Forms.Label		lblOffset3;
		private System.Windows.Forms.Button		btnLoadBlock;
		private System.Windows.Forms.ListBox	lstAttributeFunctions;
		private System.Windows.Forms.ComboBox	cmbAlignRotation;
		private System.Windows.Forms.GroupBox	groupBox3;
		private System.Windows.Forms.CheckedListBox clbSource;
		private System.Windows.Forms.CheckBox	chkAlignRotation;
		private System.Windows.Forms.TextBox	txtInterval;
		private System.Windows.Forms.Label		lblInterval;
		private System.Windows.Forms.Button		btnOk;
		private System.Windows.Forms.Button		btnCancel;
		private System.Windows.Forms.ComboBox	cmbBlocks;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button		btnHelp;
		private System.Windows.Forms.Label		lblOffset3Suffix;
		private System.Windows.Forms.Label		label1;
		private System.Windows.Forms.TextBox	txtStartStation;
		internal System.Windows.Forms.Button	btnPickStartStation;
		internal System.Windows.Forms.Button	btnPickEndStation;
		private System.Windows.Forms.TextBox	txtEndStation;
		private System.Windows.Forms.Label		label2;
		private System.Windows.Forms.CheckBox	chkAlignToRoadHeight;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.ListBox	listBoxAssignedAttributes;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.Label		labelErrorPlaceholder;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.Panel		panelAttribut;
		private System.Windows.Forms.Panel		panelPrefix;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
		private System.Windows.Forms.Panel		panelSuffix;
		private System.Windows.Forms.Panel		panelPrecision;
		private System.Windows.Forms.Panel		panelValue;
		private System.Windows.Forms.ComboBox	cmbAttributes;
		private System.Windows.Forms.Label		lblAttributes;
		private System.Windows.Forms.Label		lblPrefix;
		private System.Windows.Forms.TextBox	txtPrefix;
		private System.Windows.Forms.Label		lblSuffix;
		private System.Windows.Forms.TextBox	txtSuffix;
		private System.Windows.Forms.Label		lblPrecision;
		private System.Windows.Forms.ComboBox	cmbPrecision;
		private System.Windows.Forms.Label		lblValue;
		private System.Windows.Forms.TextBox	txtValue;

		private ComManager			_pComMgr;
		/// <summary>
		/// Insertion geometry handed to SetGeometry; a length of 3 switches the dialog to
		/// single-point mode.
		/// </summary>
		private double[]			_arCoords;
		/// <summary>
		/// Attribute function whose settings are currently shown in the editor controls; null until
		/// the first list selection, so StoreAttribute has nothing to save yet.
		/// </summary>
		private CAxisKoteAttribute	_pActiveAttr;
		/// <summary>
		/// Source item whose interval is currently shown in txtInterval; its text is written back
		/// when another item is selected.
		/// </summary>
		private CSourceItem			_pActiveSource;
		private C123Defaults		_Defaults;
		/// <summary>
		/// All attribute functions in display order; each is loaded from and written to the
		/// registry by itself.
		/// </summary>
		private ArrayList			_arAttributes;
		/// <summary>
		/// Offsets parsed by ValidateUserInput and used later by btnOk_Click, so validation must
		/// run first.
		/// </summary>
		private double				_dOffset1;
		private double				_dOffset2;
		private double				_dOffset3;



		public Dlg123AXKOTE (ComManager pComMgr, double[] arCoords)
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();

			_pComMgr = pComMgr;
			_arCoords = arCoords;
			_Defaults = new C123Defaults();
			_Defaults.Key = C123_AXIS_KOTE_REG_KEY;
			InitializeAttributes();
			_pActiveAttr = null;
			_pActiveSource = null;
			// The form shrinks by 150 pixels because the 146-pixel multiple-insertion group is
			// hidden in Dlg123AXKOTE_Load when there is only one point.
			if (SinglePoint)
			{
				this.Height -= 150;  // SinglePointMode: GroupBox entfernt, Form verkleinern
			}
		}

		/// <summary>
		/// Builds the fixed list of attribute functions (internal name, display text, type number)
		/// and restores each one's last settings from the registry.
		/// </summary>
		private void InitializeAttributes()
		{
			_arAttributes = new ArrayList();
			_arAttributes.Add(	new CAxisKoteAttribute(	"Numbering",	
														"Nummerierung",	0));
			_arAttributes.Add(	new CAxisKoteAttribute(	"Descr0",	
														"Festtext 1",	1));
			_arAttributes.Add(	new CAxisKoteAttribute(	"Descr1",	
														"Festtext 2",	1));
			_arAttributes.Add(	new CAxisKoteAttribute(	"Descr2",	
														"Festtext 3",	1));
			_arAttributes.Add(	new CAxisKoteAttribute(	"XCoord",		
														"X-Koordinate",	2));
			_arAttributes.Add(	new CAxisKoteAttribute(	"YCoord",		
														"Y-Koordinate",	3));
			_arAttributes.Add(	new CAxisKoteAttribute(	"Height",	
														"Höhe der Fahrbahn",4));
			_arAttributes.Add(	new CAxisKoteAttribute(	"Station",  "Station",		5));
			_arAttributes.Add(	new CAxisKoteAttribute(	"KoteHeight", 
														"Höhe der Kote",			9));
			_arAttributes.Add(	new CAxisKoteAttribute(	"AxisDist", "Achsabstand",	6));
			_arAttributes.Add(	new CAxisKoteAttribute(	"DAxisHeight", 
														"Delta Versatz",			7));
			_arAttributes.Add(	new CAxisKoteAttribute(	"DAxisKoteHeight", 
														"Delta Z Achse",			10));
			_arAttributes.Add(	new CAxisKoteAttribute(	"WidthDistance", 
														"Abstand XY Rand",			11));
			_arAttributes.Add(	new CAxisKoteAttribute(	"WidthDeltaZ", 
														"Delta Z Rand",				12));

			foreach (CAxisKoteAttribute pAttr in _arAttributes)
			{
				pAttr.ReadFromRegistry();
			}
		}

		/// <summary>
		/// True when the coordinate array holds exactly three values, i.e. one point; all other
		/// lengths use the multiple-insertion path.
		/// </summary>
		private bool SinglePoint
		{
			get
			{
				return _arCoords.Length == 3; 
			}
		}
		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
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

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dlg123AXKOTE));
			this.cmbAxis = new System.Windows.Forms.ComboBox();
			this.lblAxis = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.lblOffset3Suffix = new System.Windows.Forms.Label();
			this.cmbAlignRotation = new System.Windows.Forms.ComboBox();
			this.txtOffset3 = new System.Windows.Forms.TextBox();
			this.lblOffset3 = new System.Windows.Forms.Label();
			this.txtOffset2 = new System.Windows.Forms.TextBox();
			this.lblOffset2 = new System.Windows.Forms.Label();
			this.txtOffset1 = new System.Windows.Forms.TextBox();
			this.lblOffset1 = new System.Windows.Forms.Label();
			this.cmbOffsetType = new System.Windows.Forms.ComboBox();
			this.chkAlignRotation = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.flowLayoutPanel1 = new FlowLayoutPanel();
			this.panelAttribut = new Panel();
			this.lblAttributes = new Label();
			this.cmbAttributes= new System.Windows.Forms.ComboBox();
			this.panelPrefix = new Panel();
			this.lblPrefix = new Label();
			this.txtPrefix = new System.Windows.Forms.TextBox();
			this.panelSuffix = new Panel();
			this.lblSuffix = new Label();
			this.txtSuffix = new System.Windows.Forms.TextBox();
			this.panelPrecision = new Panel();
			this.lblPrecision = new Label();
			this.cmbPrecision = new System.Windows.Forms.ComboBox();
			this.panelValue = new Panel();
			this.lblValue = new Label();
			this.txtValue = new System.Windows.Forms.TextBox();
			this.flowLayoutPanel2 = new FlowLayoutPanel();
			this.listBoxAssignedAttributes = new System.Windows.Forms.ListBox();
			this.chkAlignToRoadHeight = new System.Windows.Forms.CheckBox();
			this.lstAttributeFunctions = new System.Windows.Forms.ListBox();
			this.btnLoadBlock = new System.Windows.Forms.Button();
			this.cmbBlocks = new System.Windows.Forms.ComboBox();
			this.labelErrorPlaceholder = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.txtInterval = new System.Windows.Forms.TextBox();
			this.lblInterval = new System.Windows.Forms.Label();
			this.clbSource = new System.Windows.Forms.CheckedListBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.btnHelp = new System.Windows.Forms.Button();
			this.txtStartStation = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnPickStartStation = new System.Windows.Forms.Button();
			this.btnPickEndStation = new System.Windows.Forms.Button();
			this.txtEndStation = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.panelAttribut.SuspendLayout();
			this.panelPrefix.SuspendLayout();
			this.panelSuffix.SuspendLayout();
			this.panelPrecision.SuspendLayout();
			this.panelValue.SuspendLayout();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// cmbAxis
			// 
			this.cmbAxis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAxis.Location = new System.Drawing.Point(61, 12);
			this.cmbAxis.Name = "cmbAxis";
			this.cmbAxis.Size = new System.Drawing.Size(355, 21);
			this.cmbAxis.TabIndex = 1;
			this.cmbAxis.SelectedIndexChanged += new System.EventHandler(this.cmbAxis_SelectedIndexChanged);
			// 
			// lblAxis
			// 
			this.lblAxis.Location = new System.Drawing.Point(8, 12);
			this.lblAxis.Name = "lblAxis";
			this.lblAxis.Size = new System.Drawing.Size(56, 21);
			this.lblAxis.TabIndex = 0;
			this.lblAxis.Text = "Achse:";
			this.lblAxis.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.lblOffset3Suffix);
			this.groupBox1.Controls.Add(this.cmbAlignRotation);
			this.groupBox1.Controls.Add(this.txtOffset3);
			this.groupBox1.Controls.Add(this.lblOffset3);
			this.groupBox1.Controls.Add(this.txtOffset2);
			this.groupBox1.Controls.Add(this.lblOffset2);
			this.groupBox1.Controls.Add(this.txtOffset1);
			this.groupBox1.Controls.Add(this.lblOffset1);
			this.groupBox1.Controls.Add(this.cmbOffsetType);
			this.groupBox1.Controls.Add(this.chkAlignRotation);
			this.groupBox1.Location = new System.Drawing.Point(8, 346);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(406, 137);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = " Versatz ";
			// 
			// lblOffset3Suffix
			// 
			this.lblOffset3Suffix.Location = new System.Drawing.Point(372, 72);
			this.lblOffset3Suffix.Name = "lblOffset3Suffix";
			this.lblOffset3Suffix.Size = new System.Drawing.Size(24, 20);
			this.lblOffset3Suffix.TabIndex = 9;
			this.lblOffset3Suffix.Text = "[%]";
			this.lblOffset3Suffix.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbAlignRotation
			// 
			this.cmbAlignRotation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAlignRotation.Items.AddRange(new object[] {
			"-",
			"+90°",
			"+180°",
			"+270°"});
			this.cmbAlignRotation.Location = new System.Drawing.Point(216, 104);
			this.cmbAlignRotation.Name = "cmbAlignRotation";
			this.cmbAlignRotation.Size = new System.Drawing.Size(64, 21);
			this.cmbAlignRotation.TabIndex = 8;
			// 
			// txtOffset3
			// 
			this.txtOffset3.Location = new System.Drawing.Point(304, 72);
			this.txtOffset3.Name = "txtOffset3";
			this.txtOffset3.Size = new System.Drawing.Size(64, 20);
			this.txtOffset3.TabIndex = 6;
			this.txtOffset3.Text = "txtOffset3";
			// 
			// lblOffset3
			// 
			this.lblOffset3.Location = new System.Drawing.Point(216, 72);
			this.lblOffset3.Name = "lblOffset3";
			this.lblOffset3.Size = new System.Drawing.Size(80, 20);
			this.lblOffset3.TabIndex = 5;
			this.lblOffset3.Text = "lblOffset3";
			this.lblOffset3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtOffset2
			// 
			this.txtOffset2.Location = new System.Drawing.Point(304, 48);
			this.txtOffset2.Name = "txtOffset2";
			this.txtOffset2.Size = new System.Drawing.Size(64, 20);
			this.txtOffset2.TabIndex = 4;
			this.txtOffset2.Text = "txtOffset2";
			// 
			// lblOffset2
			// 
			this.lblOffset2.Location = new System.Drawing.Point(216, 48);
			this.lblOffset2.Name = "lblOffset2";
			this.lblOffset2.Size = new System.Drawing.Size(80, 20);
			this.lblOffset2.TabIndex = 3;
			this.lblOffset2.Text = "lblOffset2";
			this.lblOffset2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtOffset1
			// 
			this.txtOffset1.Location = new System.Drawing.Point(304, 24);
			this.txtOffset1.Name = "txtOffset1";
			this.txtOffset1.Size = new System.Drawing.Size(64, 20);
			this.txtOffset1.TabIndex = 2;
			this.txtOffset1.Text = "txtOffset1";
			// 
			// lblOffset1
			// 
			this.lblOffset1.Location = new System.Drawing.Point(216, 24);
			this.lblOffset1.Name = "lblOffset1";
			this.lblOffset1.Size = new System.Drawing.Size(80, 20);
			this.lblOffset1.TabIndex = 1;
			this.lblOffset1.Text = "lblOffset1";
			this.lblOffset1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbOffsetType
			// 
			this.cmbOffsetType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbOffsetType.Items.AddRange(new object[] {
			STR_NO_SELECTION,
			"Delta X, Y, Z",
			"Delta Station, Abstand, Z",
			"Delta Station, Abstand; Neigung"});
			this.cmbOffsetType.Location = new System.Drawing.Point(16, 24);
			this.cmbOffsetType.Name = "cmbOffsetType";
			this.cmbOffsetType.Size = new System.Drawing.Size(184, 21);
			this.cmbOffsetType.TabIndex = 0;
			this.cmbOffsetType.SelectedIndexChanged += new System.EventHandler(this.cmbOffsetType_SelectedIndexChanged);
			// 
			// chkAlignRotation
			// 
			this.chkAlignRotation.Location = new System.Drawing.Point(16, 104);
			this.chkAlignRotation.Name = "chkAlignRotation";
			this.chkAlignRotation.Size = new System.Drawing.Size(184, 21);
			this.chkAlignRotation.TabIndex = 7;
			this.chkAlignRotation.Text = "Drehung nach Achse ausrichten";
			this.chkAlignRotation.CheckedChanged += new System.EventHandler(this.chkAlignRotation_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this.flowLayoutPanel1);
			this.groupBox2.Controls.Add(this.listBoxAssignedAttributes);
			this.groupBox2.Controls.Add(this.chkAlignToRoadHeight);
			this.groupBox2.Controls.Add(this.lstAttributeFunctions);
			this.groupBox2.Controls.Add(this.btnLoadBlock);
			this.groupBox2.Controls.Add(this.cmbBlocks);
			this.groupBox2.Controls.Add(this.labelErrorPlaceholder);
			this.groupBox2.Location = new System.Drawing.Point(8, 72);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(481, 268);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = " Block ";
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel1.Controls.Add(this.panelAttribut);
			this.flowLayoutPanel1.Controls.Add(this.panelPrefix);
			this.flowLayoutPanel1.Controls.Add(this.panelSuffix);
			this.flowLayoutPanel1.Controls.Add(this.panelPrecision);
			this.flowLayoutPanel1.Controls.Add(this.panelValue);
			this.flowLayoutPanel1.Controls.Add(this.flowLayoutPanel2);
			this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(255, 56);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(213, 137);
			this.flowLayoutPanel1.TabIndex = 121;
			// 
			// panelAttribut
			// 
			this.panelAttribut.AutoSize = true;
			this.panelAttribut.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelAttribut.Controls.Add(this.lblAttributes);
			this.panelAttribut.Controls.Add(this.cmbAttributes);
			this.panelAttribut.Location = new System.Drawing.Point(0, 5);
			this.panelAttribut.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
			this.panelAttribut.Name = "panelAttribut";
			this.panelAttribut.Size = new System.Drawing.Size(201, 21);
			this.panelAttribut.TabIndex = 2;
			// 
			// lblAttributes
			// 
			this.lblAttributes.Location = new System.Drawing.Point(3, 0);
			this.lblAttributes.Margin = new System.Windows.Forms.Padding(0);
			this.lblAttributes.Name = "lblAttributes";
			this.lblAttributes.Size = new System.Drawing.Size(61, 21);
			this.lblAttributes.TabIndex = 3;
			this.lblAttributes.Text = "Attribut:";
			this.lblAttributes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbAttributes
			// 
			this.cmbAttributes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAttributes.Location = new System.Drawing.Point(80, 0);
			this.cmbAttributes.Margin = new System.Windows.Forms.Padding(0);
			this.cmbAttributes.Name = "cmbAttributes";
			this.cmbAttributes.Size = new System.Drawing.Size(121, 21);
			this.cmbAttributes.TabIndex = 4;
			// 
			// panelPrefix
			// 
			this.panelPrefix.AutoSize = true;
			this.panelPrefix.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelPrefix.Controls.Add(this.lblPrefix);
			this.panelPrefix.Controls.Add(this.txtPrefix);
			this.panelPrefix.Location = new System.Drawing.Point(0, 31);
			this.panelPrefix.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
			this.panelPrefix.MinimumSize = new System.Drawing.Size(100, 20);
			this.panelPrefix.Name = "panelPrefix";
			this.panelPrefix.Size = new System.Drawing.Size(180, 21);
			this.panelPrefix.TabIndex = 6;
			// 
			// lblPrefix
			// 
			this.lblPrefix.Location = new System.Drawing.Point(3, 0);
			this.lblPrefix.Margin = new System.Windows.Forms.Padding(0);
			this.lblPrefix.Name = "lblPrefix";
			this.lblPrefix.Size = new System.Drawing.Size(61, 21);
			this.lblPrefix.TabIndex = 5;
			this.lblPrefix.Text = "Prefix:";
			this.lblPrefix.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtPrefix
			// 
			this.txtPrefix.Location = new System.Drawing.Point(80, 0);
			this.txtPrefix.Margin = new System.Windows.Forms.Padding(0);
			this.txtPrefix.Name = "txtPrefix";
			this.txtPrefix.Size = new System.Drawing.Size(100, 20);
			this.txtPrefix.TabIndex = 6;
			this.txtPrefix.Text = "txtPrefix";
			// 
			// panelSuffix
			// 
			this.panelSuffix.AutoSize = true;
			this.panelSuffix.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelSuffix.Controls.Add(this.lblSuffix);
			this.panelSuffix.Controls.Add(this.txtSuffix);
			this.panelSuffix.Location = new System.Drawing.Point(0, 57);
			this.panelSuffix.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
			this.panelSuffix.MinimumSize = new System.Drawing.Size(100, 20);
			this.panelSuffix.Name = "panelSuffix";
			this.panelSuffix.Size = new System.Drawing.Size(180, 21);
			this.panelSuffix.TabIndex = 8;
			// 
			// lblSuffix
			// 
			this.lblSuffix.Location = new System.Drawing.Point(3, 0);
			this.lblSuffix.Margin = new System.Windows.Forms.Padding(0);
			this.lblSuffix.Name = "lblSuffix";
			this.lblSuffix.Size = new System.Drawing.Size(61, 21);
			this.lblSuffix.TabIndex = 7;
			this.lblSuffix.Text = "Suffix:";
			this.lblSuffix.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtSuffix
			// 
			this.txtSuffix.Location = new System.Drawing.Point(80, 0);
			this.txtSuffix.Margin = new System.Windows.Forms.Padding(0);
			this.txtSuffix.Name = "txtSuffix";
			this.txtSuffix.Size = new System.Drawing.Size(100, 20);
			this.txtSuffix.TabIndex = 8;
			this.txtSuffix.Text = "txtSuffix";
			// 
			// panelPrecision
			// 
			this.panelPrecision.AutoSize = true;
			this.panelPrecision.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelPrecision.Controls.Add(this.lblPrecision);
			this.panelPrecision.Controls.Add(this.cmbPrecision);
			this.panelPrecision.Location = new System.Drawing.Point(0, 83);
			this.panelPrecision.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
			this.panelPrecision.MinimumSize = new System.Drawing.Size(100, 20);
			this.panelPrecision.Name = "panelPrecision";
			this.panelPrecision.Size = new System.Drawing.Size(201, 21);
			this.panelPrecision.TabIndex = 9;
			// 
			// lblPrecision
			// 
			this.lblPrecision.Location = new System.Drawing.Point(3, 0);
			this.lblPrecision.Margin = new System.Windows.Forms.Padding(0);
			this.lblPrecision.Name = "lblPrecision";
			this.lblPrecision.Size = new System.Drawing.Size(74, 21);
			this.lblPrecision.TabIndex = 9;
			this.lblPrecision.Text = "Genauigkeit:";
			this.lblPrecision.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbPrecision
			// 
			this.cmbPrecision.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPrecision.Items.AddRange(new object[] {
			"0",
			"0.0",
			"0.00",
			"0.000",
			"0.0000",
			"0.00000",
			"0.000000"});
			this.cmbPrecision.Location = new System.Drawing.Point(80, 0);
			this.cmbPrecision.Margin = new System.Windows.Forms.Padding(0);
			this.cmbPrecision.Name = "cmbPrecision";
			this.cmbPrecision.Size = new System.Drawing.Size(121, 21);
			this.cmbPrecision.TabIndex = 10;
			//  
			// panelValue
			//  
			this.panelValue.AutoSize = true;
			this.panelValue.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelValue.Controls.Add(this.lblValue);
			this.panelValue.Controls.Add(this.txtValue);
			this.panelValue.Location = new System.Drawing.Point(0, 109);
			this.panelValue.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
			this.panelValue.MinimumSize = new System.Drawing.Size(100, 20);
			this.panelValue.Name = "panelValue";
			this.panelValue.Size = new System.Drawing.Size(180, 21);
			this.panelValue.TabIndex = 10;
			// 
			// lblValue
			// 
			this.lblValue.Location = new System.Drawing.Point(3, 0);
			this.lblValue.Margin = new System.Windows.Forms.Padding(0);
			this.lblValue.Name = "lblValue";
			this.lblValue.Size = new System.Drawing.Size(74, 21);
			this.lblValue.TabIndex = 11;
			this.lblValue.Text = "Wert:";
			this.lblValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtValue
			// 
			this.txtValue.Location = new System.Drawing.Point(80, 0);
			this.txtValue.Margin = new System.Windows.Forms.Padding(0);
			this.txtValue.Name = "txtValue";
			this.txtValue.Size = new System.Drawing.Size(100, 20);
			this.txtValue.TabIndex = 12;
			this.txtValue.Text = "txtValue";
			// 
			// flowLayoutPanel2
			// 
			this.flowLayoutPanel2.AutoSize = true;
			this.flowLayoutPanel2.Location = new System.Drawing.Point(3, 133);
			this.flowLayoutPanel2.Name = "flowLayoutPanel2";
			this.flowLayoutPanel2.Size = new System.Drawing.Size(0, 0);
			this.flowLayoutPanel2.TabIndex = 3;
			
			// 
			// listBoxAssignedAttributes
			// 
			this.listBoxAssignedAttributes.Anchor = ((System.Windows.Forms.AnchorStyles)
				(System.Windows.Forms.AnchorStyles.Top | 
				System.Windows.Forms.AnchorStyles.Bottom | 
				System.Windows.Forms.AnchorStyles.Left));
			this.listBoxAssignedAttributes.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.listBoxAssignedAttributes.Items.AddRange(new object[] {
			"Nummerierung",
			"Festtext",
			"Festtext",
			"Festtext",
			"X-Koordinate",
			"Y-Koordinate",
			"Höhe der Fahrbahn",
			"Station",
			"Höhe der Kote",
			"Achsabstand",
			"Delta Versatz",
			"Delta Achshöhe",
			"Width",
			"Width delta Z"});
			this.listBoxAssignedAttributes.Location = new System.Drawing.Point(134, 56);
			this.listBoxAssignedAttributes.Name = "listBoxAssignedAttributes";
			this.listBoxAssignedAttributes.Size = new System.Drawing.Size(106, 186);
			this.listBoxAssignedAttributes.TabIndex = 14;

			// 
			// chkAlignToRoadHeight
			// 
			this.chkAlignToRoadHeight.Location = new System.Drawing.Point(278, 205);
			this.chkAlignToRoadHeight.Name = "chkAlignToRoadHeight";
			this.chkAlignToRoadHeight.Size = new System.Drawing.Size(199, 24);
			this.chkAlignToRoadHeight.TabIndex = 13;
			this.chkAlignToRoadHeight.Text = "Höhe an Fahrbahnhöhe ausrichten";

			// 
			// lstAttributeFunctions
			// 
			this.lstAttributeFunctions.Anchor = ((System.Windows.Forms.AnchorStyles)
				(System.Windows.Forms.AnchorStyles.Top | 
				System.Windows.Forms.AnchorStyles.Bottom | 
				System.Windows.Forms.AnchorStyles.Left));
			this.lstAttributeFunctions.Items.AddRange(new object[] {
			"Nummerierung",
			"Festtext",
			"Festtext",
			"Festtext",
			"X-Koordinate",
			"Y-Koordinate",
			"Höhe der Fahrbahn",
			"Station",
			"Höhe der Kote",
			"Achsabstand",
			"Delta Versatz",
			"Delta Achshöhe",
			"Width distance",
			"Width delta Z"});
			this.lstAttributeFunctions.Location = new System.Drawing.Point(16, 56);
			this.lstAttributeFunctions.Name = "lstAttributeFunctions";
			this.lstAttributeFunctions.Size = new System.Drawing.Size(112, 186);
			this.lstAttributeFunctions.TabIndex = 2;
			this.lstAttributeFunctions.SelectedIndexChanged += new System.EventHandler(this.lstAttributeFunctions_SelectedIndexChanged);
			// 
			// btnLoadBlock
			// 
			this.btnLoadBlock.Location = new System.Drawing.Point(160, 23);
			this.btnLoadBlock.Name = "btnLoadBlock";
			this.btnLoadBlock.Size = new System.Drawing.Size(23, 23);
			this.btnLoadBlock.TabIndex = 1;
			this.btnLoadBlock.Text = "...";
			this.btnLoadBlock.Click += new System.EventHandler(this.btnLoadBlock_Click);
			// 
			// cmbBlocks
			// 
			this.cmbBlocks.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBlocks.Location = new System.Drawing.Point(16, 24);
			this.cmbBlocks.Name = "cmbBlocks";
			this.cmbBlocks.Size = new System.Drawing.Size(136, 21);
			this.cmbBlocks.TabIndex = 0;
			this.cmbBlocks.SelectedIndexChanged += new System.EventHandler(this.cmbBlocks_SelectedIndexChanged);
			// 
			// labelErrorPlaceholder
			// 
			this.labelErrorPlaceholder.AutoSize = true;
			this.labelErrorPlaceholder.Location = new System.Drawing.Point(224, 215);
			this.labelErrorPlaceholder.Name = "labelErrorPlaceholder";
			this.labelErrorPlaceholder.Size = new System.Drawing.Size(16, 13);
			this.labelErrorPlaceholder.TabIndex = 15;
			this.labelErrorPlaceholder.Text = "   ";
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox3.Controls.Add(this.txtInterval);
			this.groupBox3.Controls.Add(this.lblInterval);
			this.groupBox3.Controls.Add(this.clbSource);
			this.groupBox3.Location = new System.Drawing.Point(8, 489);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(406, 146);
			this.groupBox3.TabIndex = 4;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = " Mehrfaches Einfügen ";
			// 
			// txtInterval
			// 
			this.txtInterval.Location = new System.Drawing.Point(320, 112);
			this.txtInterval.Name = "txtInterval";
			this.txtInterval.Size = new System.Drawing.Size(64, 20);
			this.txtInterval.TabIndex = 2;
			this.txtInterval.Text = "txtInterval";
			// 
			// lblInterval
			// 
			this.lblInterval.Location = new System.Drawing.Point(264, 112);
			this.lblInterval.Name = "lblInterval";
			this.lblInterval.Size = new System.Drawing.Size(48, 20);
			this.lblInterval.TabIndex = 1;
			this.lblInterval.Text = "Intervall:";
			this.lblInterval.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// clbSource
			// 
			this.clbSource.Items.AddRange(new object[] {
			"An Punkten der Linie/Polylinie",
			"An Intervall auf der Linie/Polylinie",
			"An Stationsintervall",
			"An Achshauptpunkten",
			"An Querprofilen",
			"An Gradientenhauptpunkten",
			"An manueller Stationierung"});
			this.clbSource.Location = new System.Drawing.Point(16, 24);
			this.clbSource.Name = "clbSource";
			this.clbSource.Size = new System.Drawing.Size(232, 109);
			this.clbSource.TabIndex = 0;
			this.clbSource.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbSource_ItemCheck);
			this.clbSource.SelectedIndexChanged += new System.EventHandler(this.clbSource_SelectedIndexChanged);
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.Location = new System.Drawing.Point(497, 547);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 5;
			this.btnOk.Text = "Ok";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(497, 579);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Abbrechen";
			// 
			// openFileDialog
			// 
			this.openFileDialog.DefaultExt = "*.dwg";
			this.openFileDialog.Filter = "AutoCAD-Zeichnungen|*.dwg|Alle Dateien|*.*";
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(497, 611);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(75, 23);
			this.btnHelp.TabIndex = 7;
			this.btnHelp.Text = "Hilfe";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// txtStartStation
			// 
			this.txtStartStation.Location = new System.Drawing.Point(130, 42);
			this.txtStartStation.Name = "txtStartStation";
			this.txtStartStation.Size = new System.Drawing.Size(64, 20);
			this.txtStartStation.TabIndex = 9;
			this.txtStartStation.Text = "txtStartStation";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(62, 42);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(65, 21);
			this.label1.TabIndex = 8;
			this.label1.Text = "Station von:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnPickStartStation
			// 
			this.btnPickStartStation.Image = ((System.Drawing.Image)(resources.GetObject("btnPickStartStation.Image")));
			this.btnPickStartStation.Location = new System.Drawing.Point(202, 40);
			this.btnPickStartStation.Name = "btnPickStartStation";
			this.btnPickStartStation.Size = new System.Drawing.Size(26, 25);
			this.btnPickStartStation.TabIndex = 116;
			this.btnPickStartStation.Click += new System.EventHandler(this.btnPickStartStation_Click);
			// 
			// btnPickEndStation
			// 
			this.btnPickEndStation.Image = ((System.Drawing.Image)(resources.GetObject("btnPickEndStation.Image")));
			this.btnPickEndStation.Location = new System.Drawing.Point(388, 40);
			this.btnPickEndStation.Name = "btnPickEndStation";
			this.btnPickEndStation.Size = new System.Drawing.Size(26, 25);
			this.btnPickEndStation.TabIndex = 119;
			this.btnPickEndStation.Click += new System.EventHandler(this.btnPickEndStation_Click);
			// 
			// txtEndStation
			// 
			this.txtEndStation.Location = new System.Drawing.Point(316, 42);
			this.txtEndStation.Name = "txtEndStation";
			this.txtEndStation.Size = new System.Drawing.Size(64, 20);
			this.txtEndStation.TabIndex = 118;
			this.txtEndStation.Text = "txtEndStation";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(248, 42);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(65, 21);
			this.label2.TabIndex = 117;
			this.label2.Text = "Station bis:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(496, 11);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(78, 289);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 120;
			this.pictureBox1.TabStop = false;
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// Dlg123AXKOTE
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(579, 643);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.btnPickEndStation);
			this.Controls.Add(this.txtEndStation);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.btnPickStartStation);
			this.Controls.Add(this.txtStartStation);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.cmbAxis);
			this.Controls.Add(this.lblAxis);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Dlg123AXKOTE";
			this.ShowInTaskbar = false;
			this.Text = "Dlg123AXKOTE";
			this.Load += new System.EventHandler(this.Dlg123AXKOTE_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.panelAttribut.ResumeLayout(false);
			this.panelPrefix.ResumeLayout(false);
			this.panelPrefix.PerformLayout();
			this.panelSuffix.ResumeLayout(false);
			this.panelSuffix.PerformLayout();
			this.panelPrecision.ResumeLayout(false);
			this.panelValue.ResumeLayout(false);
			this.panelValue.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Order matters: setting cmbAxis.SelectedIndex fires cmbAxis_SelectedIndexChanged, which
		/// fills the station fields; filling the block combo fires cmbBlocks_SelectedIndexChanged,
		/// which fills cmbAttributes; only then can selecting the first function look up its saved
		/// attribute name.
		/// </summary>
		private void Dlg123AXKOTE_Load(object sender, System.EventArgs e)
		{
			cmbAxis.SelectedIndex = CRoadAxis.FillCollection(_pComMgr, 
															 cmbAxis.Items);
			FillBlockComboBox(_Defaults.String(REG_STR_BLOCK));
			FillAttributeFunctionsList();
			// Raises lstAttributeFunctions_SelectedIndexChanged; _pActiveAttr is still null, so
			// StoreAttribute saves nothing and only the editors are loaded.
			lstAttributeFunctions.SelectedIndex = 0;
			HandleNoBlockLoaded();
			Text = SinglePoint ? "Achskote einfügen" : "Achskoten einfügen";
			groupBox3.Visible = !SinglePoint;

			chkAlignToRoadHeight.Checked = !_Defaults.Boolean(REG_STR_DONOT_ALIGN_TO_ROAD_HEIGHT);
			// Fires cmbOffsetType_SelectedIndexChanged, which sets the offset labels and enabled
			// states.
			cmbOffsetType.SelectedIndex = _Defaults.Int(REG_STR_OFFSET_TYPE);
			txtOffset1.Text = 0D.ToString("#0.000");
			txtOffset2.Text = 0D.ToString("#0.000");
			txtOffset3.Text = 0D.ToString("#0.000");

			chkAlignRotation.Checked = _Defaults.Boolean(REG_STR_ALIGNED_ROTATION);
			// Called directly because assigning Checked the value it already has raises no event,
			// leaving the rotation combo's enabled state unset.
			chkAlignRotation_CheckedChanged(null, null);
			cmbAlignRotation.SelectedIndex = _Defaults.Int(REG_STR_ROTATION_PLUS_INDEX);

			FillSourceListBox();
			txtInterval.Text = "";
			lblInterval.Enabled = false;
			txtInterval.Enabled = false;
		}

		/// <summary>
		/// Lets the user pick a drawing file, loads its block definition and selects that block.
		/// </summary>
		private void btnLoadBlock_Click(object sender, System.EventArgs e)
		{
			// The defaults object is switched to the shared file-dialog key for the last directory
			// and must be switched back at the end, or later reads and writes would use the wrong
			// key.
			_Defaults.Key = ComManager.C123_FILE_DLG_REG_KEY;
			openFileDialog.InitialDirectory = _Defaults.String(REG_STR_LOAD_BLOCK_FILE_FIR);
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				string strBlockName;
				if (_pComMgr.LoadBlockDefinition(openFileDialog.FileName, 
												 out strBlockName))
				{
					FillBlockComboBox(strBlockName);
					_pActiveAttr = null;
					// _pActiveAttr is cleared first so StoreAttribute does not write the old
					// editor contents; the handler then reloads the editors against the new
					// block's attribute list.
					lstAttributeFunctions_SelectedIndexChanged(sender,e);
				}
				_Defaults.SetString(REG_STR_LOAD_BLOCK_FILE_FIR, 
									System.IO.Path.GetDirectoryName(openFileDialog.FileName));
			}
			_Defaults.Key = C123_AXIS_KOTE_REG_KEY;
		}

		/// <summary>
		/// Refills the attribute combo with the selected block's attributes, with the placeholder
		/// at index 0 meaning "not assigned".
		/// </summary>
		private void cmbBlocks_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ArrayList arAttributes = _pComMgr.GetAttributesOfBlock(cmbBlocks.SelectedItem.ToString());
			HandleNoBlockLoaded();
			cmbAttributes.Items.Clear();
			cmbAttributes.Items.Add(STR_NO_SELECTION);
			for (Int32 i=0; i<arAttributes.Count; i++)
			{
				cmbAttributes.Items.Add(arAttributes[i]);
			}
		}
		/// <summary>
		/// Enables the attribute editors only when a real block is selected rather than the
		/// placeholder.
		/// </summary>
		private void HandleNoBlockLoaded()
		{
			bool bBlockDefined = cmbBlocks.Text != STR_NO_SELECTION;
			cmbAttributes.Enabled = bBlockDefined;
			txtValue.Enabled = bBlockDefined;
			txtPrefix.Enabled = bBlockDefined;
			txtSuffix.Enabled = bBlockDefined;
			cmbPrecision.Enabled = bBlockDefined;
		}
		/// <summary>
		/// Rebuilds the block list and selects the given name; if it is missing from the drawing
		/// but a name was given, it tries loading that block and appends it. Example: saved name
		/// "K1" absent, load succeeds, list ["A","B"] becomes ["A","B","K1"] with index 2 selected.
		/// With nothing found, index 0 is selected, which is the placeholder when the list is
		/// otherwise empty.
		/// </summary>
		private void FillBlockComboBox(string strNewSelectedBlock)
		{
			cmbBlocks.Items.Clear();
			ArrayList arBlocks = _pComMgr.GetBlockNames();
			Int32 iNewSelectedIndex = -1;
			for (Int32 i=0; i<arBlocks.Count; i++)
			{
				int iIndex = cmbBlocks.Items.Add(arBlocks[i]);
				if (strNewSelectedBlock != null &&
					(string)arBlocks[i]==strNewSelectedBlock)
				{
					iNewSelectedIndex = iIndex;
				}
			}
			if (strNewSelectedBlock.Length>0 && iNewSelectedIndex==-1)
			{	// Block war nicht geladen, aber in Registry gespeichet
				if (_pComMgr.LoadBlockDefinition(strNewSelectedBlock))
				{	// Block konnte geladen werden
					iNewSelectedIndex = cmbBlocks.Items.Add(strNewSelectedBlock);
				}
			}
			if (cmbBlocks.Items.Count == 0)
			{
				cmbBlocks.Items.Add(STR_NO_SELECTION);
			}
			cmbBlocks.SelectedIndex = iNewSelectedIndex < 0 ? 0 : iNewSelectedIndex;
		}

		private void FillAttributeFunctionsList()
		{
			lstAttributeFunctions.Items.Clear();
			foreach (CAxisKoteAttribute pAttr in _arAttributes)
			{
				lstAttributeFunctions.Items.Add(pAttr);
			}
		}

        /// <summary>
        /// Source choices for multiple insertion, in list order, paired with their display text.
        /// </summary>
        private static List<KeyValuePair<KotePositions, string>> kotePositionNames =  new List<KeyValuePair<KotePositions, string>>
        {
            new KeyValuePair<KotePositions, string>(KotePositions.GeometricPoints, "An Punkten der Linie/Polylinie"),
            new KeyValuePair<KotePositions, string>(KotePositions.PolylineInterval, "An Intervall auf der Linie/Polylinie"),
            new KeyValuePair<KotePositions, string>(KotePositions.AxisInterval, "An Stationsintervall"),
            new KeyValuePair<KotePositions, string>(KotePositions.AxisPoints, "An Achshauptpunkten"),
            new KeyValuePair<KotePositions, string>(KotePositions.Profiles, "An Querprofilen"),
            new KeyValuePair<KotePositions, string>(KotePositions.LS, "An Gradientenhauptpunkten"),
            new KeyValuePair<KotePositions, string>(KotePositions.Manual, "An Stellen mit Stationierung")
        };
		/// <summary>
		/// Fills the source list with one item per entry of kotePositionNames; the two interval
		/// sources get their last interval from the registry.
		/// </summary>
		private void FillSourceListBox()
		{
			if (SinglePoint) return;	// es braucht keine Checkbox für "Mehrfach"
			clbSource.Items.Clear();
			foreach(var posAndName in kotePositionNames){
				CSourceItem pItem = new CSourceItem(posAndName.Value,posAndName.Key);
				switch(posAndName.Key){
			        case KotePositions.PolylineInterval: 
				        pItem.Interval = _Defaults.Double(REG_STR_POLYLINE_INTERVAL);
					break;
				    case KotePositions.AxisInterval :
				        pItem.Interval = _Defaults.Double(REG_STR_STATION_INTERVAL);
					break;
				}
				clbSource.Items.Add(pItem);
			}
		}

		/// <summary>
		/// Switches the editors to the newly selected attribute function after saving the previous
		/// one.
		/// </summary>
		private void lstAttributeFunctions_SelectedIndexChanged(
			object sender, System.EventArgs e)
		{
			// The combo handler is detached while the editors are loaded, since setting
			// SelectedIndex would otherwise call StoreAttribute and copy the previous function's
			// prefix, suffix and value into the new one.
			cmbAttributes.SelectedIndexChanged -= new System.EventHandler(this.cmbAttributes_SelectedIndexChanged);
			StoreAttribute();
			_pActiveAttr = (CAxisKoteAttribute)lstAttributeFunctions.SelectedItem;
			if (_pActiveAttr.Attr == null)
			{
				cmbAttributes.SelectedIndex = 0;
			}
			else
			{	// den zuletz gewählten Attributwert setzen
				// FindString returns the first item starting with the saved name, or -1; both -1
				// and 0 (the placeholder) fall back to index 0.
				int index = cmbAttributes.FindString(_pActiveAttr.Attr);
				cmbAttributes.SelectedIndex = index>0 ? index : 0;
			}
			cmbPrecision.SelectedIndex = _pActiveAttr.Precision;
			txtPrefix.Text	= _pActiveAttr.Prefix;
			txtSuffix.Text	= _pActiveAttr.Suffix;
			txtValue.Text	= _pActiveAttr.Value;
			// Prefix and suffix apply only to non-static functions; the value box is labelled as
			// start value for non-static, non-numeric ones such as the numbering.
			panelPrefix.Visible = !_pActiveAttr.Static;
			panelSuffix.Visible = !_pActiveAttr.Static;
			if (_pActiveAttr.Static)
			{	// statische Eintrag
				lblValue.Text	= "Wert:";
			}
			else
			{	// numer. Eintrag
				lblValue.Text	= "Startwert:";
			}
			panelPrecision.Visible = _pActiveAttr.Numeric;
			panelValue.Visible = !_pActiveAttr.Numeric;
			cmbAttributes.SelectedIndexChanged += new System.EventHandler(this.cmbAttributes_SelectedIndexChanged);

			RefreshAssignedAttributes();
		}

		/// <summary>
		/// Checks stations, block, offsets, duplicate attribute assignment and, in multi-point
		/// mode, the chosen sources and their intervals; shows a message and returns false on the
		/// first failure.
		/// </summary>
		private bool ValidateUserInput()
		{
			try
			{
				double dStartStation = Convert.ToDouble(txtStartStation.Text);
				double dEndtation = Convert.ToDouble(txtEndStation.Text);
				// Equal stations also fail, e.g. 100.00 to 100.00.
				if (dEndtation <= dStartStation)
				{
					MessageBox.Show("\"Station von\" ist größer als \"Station bis\".");
					return false;
				}
			}
			catch
			{
				MessageBox.Show("Station von/bis konnte nicht umgewandelt werden.");
				return false;
			}

			if (cmbBlocks.Text == STR_NO_SELECTION)
			{
				MessageBox.Show("Es wurde kein Block gewählt.");
				return false;
			}
			try
			{
				_dOffset1 = Convert.ToDouble(txtOffset1.Text);
				_dOffset2 = Convert.ToDouble(txtOffset2.Text);
				_dOffset3 = Convert.ToDouble(txtOffset3.Text);
			}
			catch
			{
				MessageBox.Show("Versatz-Werte konnten nicht umgewandelt werden.");
				return false;
			}

			// check if there are duplicate attributes specified -> attributes may be assigned only once
			foreach (string att in cmbAttributes.Items) {
				bool hasBeenUsed = false;
				foreach (CAxisKoteAttribute attribute in _arAttributes) {
					if (attribute.Attr != null && att == attribute.Attr)
					{
						if (hasBeenUsed){
							MessageBox.Show("Das Attribut "+att+" ist mehrfach vergeben!");
							return false;
						} else {
							hasBeenUsed = true;
						}
					}
				}
			}

			if (SinglePoint) return true;			// der Rest braucht nicht geprüft zu werden

			Int32 iNumSelected = 0;
			foreach (CSourceItem pItem in clbSource.Items)
			{
				if (pItem.Checked) iNumSelected++;
				// Only checked sources with an interval are parsed; valid intervals are saved as
				// defaults already during validation.
				if (pItem.Checked && pItem.HasInterval)
				{
					if (!pItem.ConvertInterval())
					{
						MessageBox.Show("Intervall konnte nicht umgewandelt werden.");
						return false;
					}
					if (pItem.Interval <= 0D)
					{
						MessageBox.Show("Intervall muss größer als Null sein.");
						return false;
					}
					if (pItem.Kote == KotePositions.PolylineInterval)
						_Defaults.SetDouble(REG_STR_POLYLINE_INTERVAL,pItem.Interval) ;
					if (pItem.Kote == KotePositions.AxisInterval)
						_Defaults.SetDouble(REG_STR_STATION_INTERVAL,pItem.Interval) ;
				}
			}
			if (iNumSelected == 0)
			{
				MessageBox.Show("Bitte wählen Sie mindestens einen Punkt " +
								"unter \"Mehrfaches Einfügen\".");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Saves defaults and the attribute functions, validates, configures the axis-kote
		/// interface and runs it.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Defaults are written before validation, so they are kept even when validation then
			// fails.
			_Defaults.SetString(REG_STR_BLOCK, cmbBlocks.Text);
			StoreAttribute();
			foreach (CAxisKoteAttribute pAttr in _arAttributes)
			{
				pAttr.WriteToRegistry();
			}
			_Defaults.SetBoolean(REG_STR_DONOT_ALIGN_TO_ROAD_HEIGHT, !chkAlignToRoadHeight.Checked);
			_Defaults.SetInteger(REG_STR_OFFSET_TYPE,			   cmbOffsetType.SelectedIndex);
			_Defaults.SetBoolean(REG_STR_ALIGNED_ROTATION,		   chkAlignRotation.Checked);
			_Defaults.SetInteger(REG_STR_ROTATION_PLUS_INDEX,	   cmbAlignRotation.SelectedIndex);


			// Writes any pending interval text into the active source item, since that is
			// otherwise only saved when the selection changes.
			clbSource_SelectedIndexChanged(sender, e);

			if (!ValidateUserInput()) return;
			_pComMgr.IAxisKote.Reset();
			CAxesListItem pAxis = (CAxesListItem)cmbAxis.SelectedItem;
			_pComMgr.IAxisKote.SetAxisIndex((Int32)pAxis.AxisDataIndex);
			_pComMgr.IAxisKote.SetGeometry(_arCoords);
			_pComMgr.IAxisKote.SetBlock(cmbBlocks.Text);

			// Holds the numbering start value; it is reused after Go to compute the next start
			// value.
			Int32 iStartValue = 0;
			foreach (CAxisKoteAttribute pAttr in _arAttributes)
			{
				if (pAttr.Numeric && pAttr.Attr != null)
				{
					_pComMgr.IAxisKote.SetNumericAttr(pAttr.Type, 
													  pAttr.Attr, 
													  pAttr.Prefix, 
													  pAttr.Suffix, 
													  pAttr.Precision);
				}
				if (pAttr.Static && pAttr.Attr != null)
				{
					_pComMgr.IAxisKote.SetDescr(pAttr.Attr, pAttr.Value);
				}
				if (pAttr.Numbering && pAttr.Attr != null)
				{
					try
					{
						iStartValue = Convert.ToInt32(pAttr.Value);
					}
					catch
					{
						MessageBox.Show("Startwert der Nummerierung konnte nicht umgewandelt werden.");
						return;
					}
					_pComMgr.IAxisKote.SetDescrAttribute(pAttr.Attr, 
														 pAttr.Prefix, 
														 pAttr.Suffix, 
														 iStartValue);
				}
			}
			double dStartStation = Convert.ToDouble(txtStartStation.Text);
			double dEndtStation = Convert.ToDouble(txtEndStation.Text);
			_pComMgr.IAxisKote.SetActiveSpan(dStartStation, dEndtStation);
			// The interface flag is inverted relative to the checkbox: checked passes 0, unchecked
			// passes 1, matching the stored "do not align" value.
			_pComMgr.IAxisKote.SetAlignToRoadHeight(chkAlignToRoadHeight.Checked ? 0 : 1);
			// Index 3 is the slope variant, entered in percent; e.g. 2.5 becomes 0.025.
			if (cmbOffsetType.SelectedIndex == 3)
			{
				_dOffset3 *= .01D;	// [%] -> rel
			}
			_pComMgr.IAxisKote.SetOffset(cmbOffsetType.SelectedIndex,
										 _dOffset1,
										 _dOffset2,
										 _dOffset3);
			if (chkAlignRotation.Checked)
			{
				// Each combo index adds a quarter turn in radians: index 2 ("+180°") gives π.
				double dRotation = (double)cmbAlignRotation.SelectedIndex * Math.PI / 2d;
				_pComMgr.IAxisKote.SetRotation(dRotation);
			}
			if (cmbBlocks.Text == STR_NO_SELECTION)
			{
				Close();
				return;
			}
			if (SinglePoint)
			{
				_pComMgr.IAxisKote.UseGeometryVertices();
			}
			else
			{
				foreach (CSourceItem pSource in clbSource.Items)
				{
					if (pSource.Checked)
					{
						// Each checked source registers one placement rule; the case numbers are
						// matched against the item's Type value.
						switch (pSource.Type)
						{
							case 0 : _pComMgr.IAxisKote.UseGeometryVertices();	break;
							case 1 : _pComMgr.IAxisKote.UseGeometryInterval(pSource.Interval);	break;
							case 2 : _pComMgr.IAxisKote.UseAxisInterval(pSource.Interval);	break;
							case 3 : _pComMgr.IAxisKote.UseAxisPoints();		break;
							case 4 : _pComMgr.IAxisKote.UseQSects();			break;
							case 5 : _pComMgr.IAxisKote.UseGradientPoints();	break;
							case 6 : _pComMgr.IAxisKote.UseAxisStations();		break;
						}
					}
				}
			}
			// The dialog closes before Go runs; Go's return value is the number of kotes placed.
			Close();
			Int32 iKotesSet = _pComMgr.IAxisKote.Go();
			foreach (CAxisKoteAttribute pAttr in _arAttributes)
			{
				if (pAttr.Numbering && pAttr.Attr != null)
				{
					// Advances the numbering so the next run continues: start 10 with 5 kotes
					// placed stores "15".
					pAttr.Value = (iStartValue + iKotesSet).ToString();
					pAttr.WriteToRegistry();
				}
			}
		}

		/// <summary>
		/// Copies the editor contents into the active attribute function; does nothing when there
		/// is none or no block is selected. Index 0 (the placeholder) clears the mapping.
		/// </summary>
		private void StoreAttribute()
		{
			if (_pActiveAttr==null || cmbBlocks.Text == STR_NO_SELECTION) return;
			if (cmbAttributes.SelectedIndex > 0)
			{
				_pActiveAttr.Attr	  = cmbAttributes.SelectedItem.ToString();
			}
			else
			{
				_pActiveAttr.Attr	  = null;
			}
			_pActiveAttr.Value		  = txtValue.Text;
			_pActiveAttr.Prefix		  = txtPrefix.Text;
			_pActiveAttr.Suffix		  = txtSuffix.Text;
			_pActiveAttr.Precision	  = cmbPrecision.SelectedIndex;
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			_pComMgr.IApp.CallHelp(C123HELP_AXIS_KOTE);
		}

		/// <summary>
		/// Enables the offset fields only for a real offset type and relabels them; the percent
		/// suffix appears only for the slope variant (index 3).
		/// </summary>
		private void cmbOffsetType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			txtOffset1.Enabled = cmbOffsetType.SelectedIndex > 0;
			txtOffset2.Enabled = cmbOffsetType.SelectedIndex > 0;
			txtOffset3.Enabled = cmbOffsetType.SelectedIndex > 0;
			lblOffset3Suffix.Visible = cmbOffsetType.SelectedIndex == 3;
			switch(cmbOffsetType.SelectedIndex)
			{
				case 0: lblOffset1.Text = "Delta X:";
						lblOffset2.Text = "Delta Y:";
						lblOffset3.Text = "Delta Z:";
					break;
				case 1: lblOffset1.Text = "Delta X:";
						lblOffset2.Text = "Delta Y:";
						lblOffset3.Text = "Delta Z:";
					break;
				case 2: lblOffset1.Text = "Delta Station:";
						lblOffset2.Text = "Delta Abstand:";
						lblOffset3.Text = "Delta Z:";
					break;
				case 3: lblOffset1.Text = "Delta Station:";
						lblOffset2.Text = "Delta Abstand:";
						lblOffset3.Text = "Neigung:";
					break;
			}
		}

		private void chkAlignRotation_CheckedChanged(object sender, System.EventArgs e)
		{
			cmbAlignRotation.Enabled = chkAlignRotation.Checked;
		}

		/// <summary>
		/// Saves the interval text into the previously active source, then shows the newly selected
		/// one; the interval box is usable only for a checked source with an interval.
		/// </summary>
		private void clbSource_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (_pActiveSource != null)
			{
				_pActiveSource.IntervalString = txtInterval.Text;
			}
			object o = clbSource.SelectedItem;
			if (o == null) return;
			_pActiveSource = (CSourceItem)o;
			if (_pActiveSource == null) return;
			lblInterval.Enabled = _pActiveSource.HasInterval && _pActiveSource.Checked;
			txtInterval.Enabled = _pActiveSource.HasInterval && _pActiveSource.Checked;
			txtInterval.Text = _pActiveSource.IntervalString;
		}

		/// <summary>
		/// ItemCheck fires before the check state changes, so e.NewValue is used; the change is
		/// applied to the source last made active by clbSource_SelectedIndexChanged.
		/// </summary>
		private void clbSource_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			if (_pActiveSource == null) return;
			_pActiveSource.Checked = e.NewValue == CheckState.Checked;
			lblInterval.Enabled = _pActiveSource.HasInterval && _pActiveSource.Checked;
			txtInterval.Enabled = _pActiveSource.HasInterval && _pActiveSource.Checked;
		}

		/// <summary>
		/// Makes the chosen axis active and resets the station range to its full extent, formatted
		/// with two decimals.
		/// </summary>
		private void cmbAxis_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			CAxesListItem pItem = (CAxesListItem)cmbAxis.SelectedItem;
			_pComMgr.SetActiveAxis(pItem.AxisDataIndex);
			txtStartStation.Text = _pComMgr.IRoadAxis.StartStation.ToString("#0.00");
			txtEndStation.Text = _pComMgr.IRoadAxis.EndStation.ToString("#0.00");
		}

		private void btnPickStartStation_Click(object sender, System.EventArgs e)
		{
			double dStation;
			if (_pComMgr.GetActiveAxis().PickStation(this, out dStation))
			{
				txtStartStation.Text = dStation.ToString("#0.00");
			}
		}

		private void btnPickEndStation_Click(object sender, System.EventArgs e)
		{
			double dStation;
			if (_pComMgr.GetActiveAxis().PickStation(this, out dStation))
			{
				txtEndStation.Text = dStation.ToString("#0.00");
			}
		}

		/// <summary>
		/// Mirrors each function's attribute mapping into the side list ("-" when unassigned) and
		/// flags any block attribute used more than once through the error provider. Example: two
		/// functions mapped to "H" show an error listing "H".
		/// </summary>
		private void RefreshAssignedAttributes()
		{
			errorProvider1.SetError(labelErrorPlaceholder, null);
			
			listBoxAssignedAttributes.Items.Clear();
			

			var selectedAttributes = _arAttributes.Cast<CAxisKoteAttribute>()
				.Select(x => string.IsNullOrEmpty(x.Attr) ? null : x.Attr)
				.ToList();
			var selectedAttributesText = selectedAttributes.Select(x => x ?? "-");
			
			listBoxAssignedAttributes.Items.AddRange(selectedAttributesText.ToArray());

			var duplicates = selectedAttributes.Where(x => x != null).GroupBy(x => x).Where(x => x.Count() > 1).ToList();
			if (duplicates.Any())
			{
				errorProvider1.SetError(labelErrorPlaceholder, "Attribute sind mehrfach zugewiesen!\n" 
					+ string.Join("\n", duplicates.Select(x => x.Key).ToArray()));
			}
		}

		/// <summary>
		/// Saves the new mapping at once so the side list and the duplicate warning reflect it
		/// immediately.
		/// </summary>
		private void cmbAttributes_SelectedIndexChanged(object sender, EventArgs e)
		{
			StoreAttribute();
			RefreshAssignedAttributes();
		}
	}
}
