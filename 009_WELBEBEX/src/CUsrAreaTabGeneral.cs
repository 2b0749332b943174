/*
 * A WinForms tab that shows and edits the display settings of the area proof held by the parent
 * dialog: the description, the area and perimeter value texts with prefix, suffix and decimal
 * format, and flags for frame, origin, centre of gravity, vertices and table. Initialize must run
 * first, because every other method reaches the data through m_pParentForm.AreaProof. DisplayData
 * copies AreaProof into the controls and enables them only when exactly one list entry is
 * selected. StoreData writes them back unless the parent reports multi-selection. The decimals
 * combo boxes and the buttons act on the parent and its AreaProof at once.
 */
using System;
using System.Windows.Forms;

namespace WELBEBEX
{
	#region CUsrAreaTabGeneral class

	public class CUsrAreaTabGeneral : UserControl
	{
		private ComManager m_pComMgr;
		/// <summary>
		/// Owning dialog whose AreaProof, lstAreas and MultiSelect every method reads; it is null
		/// until Initialize runs.
		/// </summary>
		private CDlg123FLAECHEOPT m_pParentForm;
		private GroupBox grpOrigin;
		internal Button btnPickOrigin;
		private CheckBox chkDrawOrigin;
		private Button btnExport;
		private CheckBox chkDrawPerimeterValue;
		internal TextBox txtPerimeterValue;
		internal Label lblPerimeterValue;
		internal Label lblPerimeterValueDecimals;
		internal TextBox txtPerimeterValueSuffix;
		internal Label lblPerimeterValueSuffix;
		internal TextBox txtPerimeterValuePrefix;
		internal Label lblPerimeterValuePrefix;
		private CUsrComboBox cmbPerimeterValueDecimals;
		private CheckBox chkDrawAreaValue;
		internal TextBox txtAreaValue;
		internal Label lblAreaValue;
		internal Label lblAreaValueDecimals;
		internal TextBox txtAreaValueSuffix;
		internal Label lblAreaValueSuffix;
		internal TextBox txtAreaValuePrefix;
		internal Label lblAreaValuePrefix;
		private CheckBox chkDrawDescription;
		private CheckBox chkDrawCenterOfGravity;
		internal TextBox txtDescription;
		private CUsrComboBox cmbAreaValueDecimals;
		internal TextBox txtFrameWidth;
		internal Label lblFrameWidth;
		private CheckBox chkDrawFrame;
		private Label lblFrame;
		private CheckBox chkDrawVertices;
		private CheckBox chkDrawTable;
		/// <summary>
		/// Created with the components container, so the Dispose override releases it.
		/// </summary>
		private ToolTip ToolTip;
		internal Button btnMoveFrame;
		internal Label lblDescription;
		private System.ComponentModel.IContainer components;

		public CUsrAreaTabGeneral()
		{
			InitializeComponent();
		}

		#region Methods

		/// <summary>
		/// Must be called before DisplayData, StoreData or any event handler runs, since all of
		/// them dereference m_pParentForm.
		/// </summary>
		public void Initialize(CDlg123FLAECHEOPT pParent, ComManager pComMgr)
		{
			/***********************************************/
			/* Diese Variablen müssen initialisiert werden */
			/***********************************************/
			m_pParentForm = pParent;
			m_pComMgr = pComMgr;
		}

		#endregion

		/// <summary>
		/// Disposes the components container, which owns the ToolTip, then lets the base class
		/// release the child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{ 
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CUsrAreaTabGeneral));
			this.grpOrigin = new System.Windows.Forms.GroupBox();
			this.btnPickOrigin = new System.Windows.Forms.Button();
			this.chkDrawOrigin = new System.Windows.Forms.CheckBox();
			this.btnExport = new System.Windows.Forms.Button();
			this.chkDrawPerimeterValue = new System.Windows.Forms.CheckBox();
			this.txtPerimeterValue = new System.Windows.Forms.TextBox();
			this.lblPerimeterValue = new System.Windows.Forms.Label();
			this.lblPerimeterValueDecimals = new System.Windows.Forms.Label();
			this.txtPerimeterValueSuffix = new System.Windows.Forms.TextBox();
			this.lblPerimeterValueSuffix = new System.Windows.Forms.Label();
			this.txtPerimeterValuePrefix = new System.Windows.Forms.TextBox();
			this.lblPerimeterValuePrefix = new System.Windows.Forms.Label();
			this.cmbPerimeterValueDecimals = new WELBEBEX.CUsrComboBox();
			this.chkDrawAreaValue = new System.Windows.Forms.CheckBox();
			this.txtAreaValue = new System.Windows.Forms.TextBox();
			this.lblAreaValue = new System.Windows.Forms.Label();
			this.lblAreaValueDecimals = new System.Windows.Forms.Label();
			this.txtAreaValueSuffix = new System.Windows.Forms.TextBox();
			this.lblAreaValueSuffix = new System.Windows.Forms.Label();
			this.txtAreaValuePrefix = new System.Windows.Forms.TextBox();
			this.lblAreaValuePrefix = new System.Windows.Forms.Label();
			this.chkDrawDescription = new System.Windows.Forms.CheckBox();
			this.chkDrawCenterOfGravity = new System.Windows.Forms.CheckBox();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.cmbAreaValueDecimals = new WELBEBEX.CUsrComboBox();
			this.txtFrameWidth = new System.Windows.Forms.TextBox();
			this.lblFrameWidth = new System.Windows.Forms.Label();
			this.chkDrawFrame = new System.Windows.Forms.CheckBox();
			this.lblFrame = new System.Windows.Forms.Label();
			this.chkDrawVertices = new System.Windows.Forms.CheckBox();
			this.chkDrawTable = new System.Windows.Forms.CheckBox();
			this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.btnMoveFrame = new System.Windows.Forms.Button();
			this.grpOrigin.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpOrigin
			// 
			this.grpOrigin.Controls.Add(this.btnPickOrigin);
			this.grpOrigin.Controls.Add(this.chkDrawOrigin);
			this.grpOrigin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.grpOrigin.Location = new System.Drawing.Point(2, 167);
			this.grpOrigin.Name = "grpOrigin";
			this.grpOrigin.Size = new System.Drawing.Size(200, 56);
			this.grpOrigin.TabIndex = 46;
			this.grpOrigin.TabStop = false;
			this.grpOrigin.Text = " Ursprung ";
			// 
			// btnPickOrigin
			// 
			this.btnPickOrigin.Image = ((System.Drawing.Image)(resources.GetObject("btnPickOrigin.Image")));
			this.btnPickOrigin.Location = new System.Drawing.Point(158, 19);
			this.btnPickOrigin.Name = "btnPickOrigin";
			this.btnPickOrigin.Size = new System.Drawing.Size(26, 25);
			this.btnPickOrigin.TabIndex = 1;
			this.ToolTip.SetToolTip(this.btnPickOrigin, "Legt die Position des Ursprungs neu fest");
			this.btnPickOrigin.Click += new System.EventHandler(this.btnPickOrigin_Click);
			// 
			// chkDrawOrigin
			// 
			this.chkDrawOrigin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkDrawOrigin.Location = new System.Drawing.Point(14, 21);
			this.chkDrawOrigin.Name = "chkDrawOrigin";
			this.chkDrawOrigin.Size = new System.Drawing.Size(74, 24);
			this.chkDrawOrigin.TabIndex = 0;
			this.chkDrawOrigin.Text = "anzeigen";
			this.ToolTip.SetToolTip(this.chkDrawOrigin, "Gibt an, ob der Koordinaten-Ursprung in AutoCAD ausgegeben werden soll");
			// 
			// btnExport
			// 
			this.btnExport.Image = ((System.Drawing.Image)(resources.GetObject("btnExport.Image")));
			this.btnExport.Location = new System.Drawing.Point(232, 236);
			this.btnExport.Name = "btnExport";
			this.btnExport.Size = new System.Drawing.Size(26, 25);
			this.btnExport.TabIndex = 47;
			this.ToolTip.SetToolTip(this.btnExport, "Schreibt den Flächennachweis in eine Text-Datei");
			this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
			// 
			// chkDrawPerimeterValue
			// 
			this.chkDrawPerimeterValue.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkDrawPerimeterValue.Location = new System.Drawing.Point(237, 191);
			this.chkDrawPerimeterValue.Name = "chkDrawPerimeterValue";
			this.chkDrawPerimeterValue.Size = new System.Drawing.Size(149, 24);
			this.chkDrawPerimeterValue.TabIndex = 44;
			this.chkDrawPerimeterValue.Text = "anzeigen";
			this.ToolTip.SetToolTip(this.chkDrawPerimeterValue, "Gibt an, ob der Umfangs- bzw. Längenwert in AutoCAD ausgegeben werden soll");
			// 
			// txtPerimeterValue
			// 
			this.txtPerimeterValue.BackColor = System.Drawing.Color.White;
			this.txtPerimeterValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtPerimeterValue.Location = new System.Drawing.Point(331, 114);
			this.txtPerimeterValue.Name = "txtPerimeterValue";
			this.txtPerimeterValue.ReadOnly = true;
			this.txtPerimeterValue.TabIndex = 37;
			this.txtPerimeterValue.Text = "txtPerimeterValue";
			this.ToolTip.SetToolTip(this.txtPerimeterValue, "Gibt die Größe des Umfangs bzw. der Länge an");
			// 
			// lblPerimeterValue
			// 
			this.lblPerimeterValue.BackColor = System.Drawing.SystemColors.Window;
			this.lblPerimeterValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblPerimeterValue.Location = new System.Drawing.Point(232, 114);
			this.lblPerimeterValue.Name = "lblPerimeterValue";
			this.lblPerimeterValue.Size = new System.Drawing.Size(100, 20);
			this.lblPerimeterValue.TabIndex = 36;
			this.lblPerimeterValue.Text = "Umfang/Länge";
			this.lblPerimeterValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblPerimeterValue, "Gibt die Größe des Umfangs bzw. der Länge an");
			// 
			// lblPerimeterValueDecimals
			// 
			this.lblPerimeterValueDecimals.BackColor = System.Drawing.SystemColors.Window;
			this.lblPerimeterValueDecimals.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblPerimeterValueDecimals.Location = new System.Drawing.Point(232, 171);
			this.lblPerimeterValueDecimals.Name = "lblPerimeterValueDecimals";
			this.lblPerimeterValueDecimals.Size = new System.Drawing.Size(100, 20);
			this.lblPerimeterValueDecimals.TabIndex = 42;
			this.lblPerimeterValueDecimals.Text = "Dezimalstellen";
			this.lblPerimeterValueDecimals.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblPerimeterValueDecimals, "Gibt die Anzahl an Dezimalstellen des Umfangs- bzw. Längenwerts an");
			// 
			// txtPerimeterValueSuffix
			// 
			this.txtPerimeterValueSuffix.BackColor = System.Drawing.Color.White;
			this.txtPerimeterValueSuffix.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtPerimeterValueSuffix.Location = new System.Drawing.Point(331, 152);
			this.txtPerimeterValueSuffix.Name = "txtPerimeterValueSuffix";
			this.txtPerimeterValueSuffix.TabIndex = 41;
			this.txtPerimeterValueSuffix.Text = "txtPerimeterValueSuffix";
			this.ToolTip.SetToolTip(this.txtPerimeterValueSuffix, "Gibt den Suffix zum Umfangs- bzw. Längenwert an");
			// 
			// lblPerimeterValueSuffix
			// 
			this.lblPerimeterValueSuffix.BackColor = System.Drawing.SystemColors.Window;
			this.lblPerimeterValueSuffix.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblPerimeterValueSuffix.Location = new System.Drawing.Point(232, 152);
			this.lblPerimeterValueSuffix.Name = "lblPerimeterValueSuffix";
			this.lblPerimeterValueSuffix.Size = new System.Drawing.Size(100, 20);
			this.lblPerimeterValueSuffix.TabIndex = 40;
			this.lblPerimeterValueSuffix.Text = "Suffix";
			this.lblPerimeterValueSuffix.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblPerimeterValueSuffix, "Gibt den Suffix zum Umfangs- bzw. Längenwert an");
			// 
			// txtPerimeterValuePrefix
			// 
			this.txtPerimeterValuePrefix.BackColor = System.Drawing.Color.White;
			this.txtPerimeterValuePrefix.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtPerimeterValuePrefix.Location = new System.Drawing.Point(331, 133);
			this.txtPerimeterValuePrefix.Name = "txtPerimeterValuePrefix";
			this.txtPerimeterValuePrefix.TabIndex = 39;
			this.txtPerimeterValuePrefix.Text = "txtPerimeterValuePrefix";
			this.ToolTip.SetToolTip(this.txtPerimeterValuePrefix, "Gibt den Präfix zum Umfangs- bzw. Längenwert an");
			// 
			// lblPerimeterValuePrefix
			// 
			this.lblPerimeterValuePrefix.BackColor = System.Drawing.SystemColors.Window;
			this.lblPerimeterValuePrefix.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblPerimeterValuePrefix.Location = new System.Drawing.Point(232, 133);
			this.lblPerimeterValuePrefix.Name = "lblPerimeterValuePrefix";
			this.lblPerimeterValuePrefix.Size = new System.Drawing.Size(100, 20);
			this.lblPerimeterValuePrefix.TabIndex = 38;
			this.lblPerimeterValuePrefix.Text = "Präfix";
			this.lblPerimeterValuePrefix.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblPerimeterValuePrefix, "Gibt den Präfix zum Umfangs- bzw. Längenwert an");
			// 
			// cmbPerimeterValueDecimals
			// 
			this.cmbPerimeterValueDecimals.BackColor = System.Drawing.Color.White;
			this.cmbPerimeterValueDecimals.Items.AddRange(new object[] {
            "0",
            "0.0",
            "0.00",
            "0.000",
            "0.0000",
            "0.00000",
            "0.000000",
            "0.0000000",
            "0.00000000"});
			this.cmbPerimeterValueDecimals.Location = new System.Drawing.Point(331, 170);
			this.cmbPerimeterValueDecimals.Name = "cmbPerimeterValueDecimals";
			this.cmbPerimeterValueDecimals.Size = new System.Drawing.Size(100, 21);
			this.cmbPerimeterValueDecimals.TabIndex = 43;
			this.cmbPerimeterValueDecimals.Text = "cmbPerimeterValueDecimals";
			this.ToolTip.SetToolTip(this.cmbPerimeterValueDecimals, "Gibt die Anzahl an Dezimalstellen des Umfangs- bzw. Längenwerts an");
			this.cmbPerimeterValueDecimals.SelectedIndexChanged += new System.EventHandler(this.cmbPerimeterValueDecimals_SelectedIndexChanged);
			// 
			// chkDrawAreaValue
			// 
			this.chkDrawAreaValue.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkDrawAreaValue.Location = new System.Drawing.Point(237, 79);
			this.chkDrawAreaValue.Name = "chkDrawAreaValue";
			this.chkDrawAreaValue.Size = new System.Drawing.Size(149, 24);
			this.chkDrawAreaValue.TabIndex = 35;
			this.chkDrawAreaValue.Text = "anzeigen";
			this.ToolTip.SetToolTip(this.chkDrawAreaValue, "Gibt an, ob der Flächenwert in AutoCAD ausgegeben werden soll");
			// 
			// txtAreaValue
			// 
			this.txtAreaValue.BackColor = System.Drawing.Color.White;
			this.txtAreaValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtAreaValue.Location = new System.Drawing.Point(331, 2);
			this.txtAreaValue.Name = "txtAreaValue";
			this.txtAreaValue.ReadOnly = true;
			this.txtAreaValue.TabIndex = 28;
			this.txtAreaValue.Text = "txtAreaValue";
			this.ToolTip.SetToolTip(this.txtAreaValue, "Gibt die Größe der Fläche an");
			// 
			// lblAreaValue
			// 
			this.lblAreaValue.BackColor = System.Drawing.SystemColors.Window;
			this.lblAreaValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblAreaValue.Location = new System.Drawing.Point(232, 2);
			this.lblAreaValue.Name = "lblAreaValue";
			this.lblAreaValue.Size = new System.Drawing.Size(100, 20);
			this.lblAreaValue.TabIndex = 27;
			this.lblAreaValue.Text = "Fläche";
			this.lblAreaValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblAreaValue, "Gibt die Größe der Fläche an");
			// 
			// lblAreaValueDecimals
			// 
			this.lblAreaValueDecimals.BackColor = System.Drawing.SystemColors.Window;
			this.lblAreaValueDecimals.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblAreaValueDecimals.Location = new System.Drawing.Point(232, 59);
			this.lblAreaValueDecimals.Name = "lblAreaValueDecimals";
			this.lblAreaValueDecimals.Size = new System.Drawing.Size(100, 20);
			this.lblAreaValueDecimals.TabIndex = 33;
			this.lblAreaValueDecimals.Text = "Dezimalstellen";
			this.lblAreaValueDecimals.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblAreaValueDecimals, "Gibt die Anzahl an Dezimalstellen des Flächenwerts an");
			// 
			// txtAreaValueSuffix
			// 
			this.txtAreaValueSuffix.BackColor = System.Drawing.Color.White;
			this.txtAreaValueSuffix.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtAreaValueSuffix.Location = new System.Drawing.Point(331, 40);
			this.txtAreaValueSuffix.Name = "txtAreaValueSuffix";
			this.txtAreaValueSuffix.TabIndex = 32;
			this.txtAreaValueSuffix.Text = "txtAreaValueSuffix";
			this.ToolTip.SetToolTip(this.txtAreaValueSuffix, "Gibt den Suffix zum Flächenwert an");
			// 
			// lblAreaValueSuffix
			// 
			this.lblAreaValueSuffix.BackColor = System.Drawing.SystemColors.Window;
			this.lblAreaValueSuffix.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblAreaValueSuffix.Location = new System.Drawing.Point(232, 40);
			this.lblAreaValueSuffix.Name = "lblAreaValueSuffix";
			this.lblAreaValueSuffix.Size = new System.Drawing.Size(100, 20);
			this.lblAreaValueSuffix.TabIndex = 31;
			this.lblAreaValueSuffix.Text = "Suffix";
			this.lblAreaValueSuffix.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblAreaValueSuffix, "Gibt den Suffix zum Flächenwert an");
			// 
			// txtAreaValuePrefix
			// 
			this.txtAreaValuePrefix.BackColor = System.Drawing.Color.White;
			this.txtAreaValuePrefix.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtAreaValuePrefix.Location = new System.Drawing.Point(331, 21);
			this.txtAreaValuePrefix.Name = "txtAreaValuePrefix";
			this.txtAreaValuePrefix.TabIndex = 30;
			this.txtAreaValuePrefix.Text = "txtAreaValuePrefix";
			this.ToolTip.SetToolTip(this.txtAreaValuePrefix, "Gibt den Präfix zum Flächenwert an");
			// 
			// lblAreaValuePrefix
			// 
			this.lblAreaValuePrefix.BackColor = System.Drawing.SystemColors.Window;
			this.lblAreaValuePrefix.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblAreaValuePrefix.Location = new System.Drawing.Point(232, 21);
			this.lblAreaValuePrefix.Name = "lblAreaValuePrefix";
			this.lblAreaValuePrefix.Size = new System.Drawing.Size(100, 20);
			this.lblAreaValuePrefix.TabIndex = 29;
			this.lblAreaValuePrefix.Text = "Präfix";
			this.lblAreaValuePrefix.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblAreaValuePrefix, "Gibt den Präfix zum Flächenwert an");
			// 
			// chkDrawDescription
			// 
			this.chkDrawDescription.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkDrawDescription.Location = new System.Drawing.Point(7, 22);
			this.chkDrawDescription.Name = "chkDrawDescription";
			this.chkDrawDescription.TabIndex = 26;
			this.chkDrawDescription.Text = "anzeigen";
			this.ToolTip.SetToolTip(this.chkDrawDescription, "Gibt an, ob die Bezeichnung in AutoCAD ausgegeben werden soll");
			// 
			// chkDrawCenterOfGravity
			// 
			this.chkDrawCenterOfGravity.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkDrawCenterOfGravity.Location = new System.Drawing.Point(7, 130);
			this.chkDrawCenterOfGravity.Name = "chkDrawCenterOfGravity";
			this.chkDrawCenterOfGravity.Size = new System.Drawing.Size(149, 24);
			this.chkDrawCenterOfGravity.TabIndex = 45;
			this.chkDrawCenterOfGravity.Text = "Schwerpunkt anzeigen";
			this.ToolTip.SetToolTip(this.chkDrawCenterOfGravity, "Gibt an, ob der Flächen- bzw. Längenschwerpunkt in AutoCAD ausgegeben werden soll" +
					"");
			// 
			// txtDescription
			// 
			this.txtDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtDescription.Location = new System.Drawing.Point(101, 2);
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.TabIndex = 25;
			this.txtDescription.Text = "txtDescription";
			this.ToolTip.SetToolTip(this.txtDescription, "Gibt die Bezeichnung des Flächennachweises an");
			// 
			// lblDescription
			// 
			this.lblDescription.BackColor = System.Drawing.SystemColors.Window;
			this.lblDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblDescription.Location = new System.Drawing.Point(2, 2);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(100, 20);
			this.lblDescription.TabIndex = 24;
			this.lblDescription.Text = "Bezeichnung";
			this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblDescription, "Gibt die Bezeichnung des Flächennachweises an");
			// 
			// cmbAreaValueDecimals
			// 
			this.cmbAreaValueDecimals.BackColor = System.Drawing.Color.White;
			this.cmbAreaValueDecimals.Items.AddRange(new object[] {
            "0",
            "0.0",
            "0.00",
            "0.000",
            "0.0000",
            "0.00000",
            "0.000000",
            "0.0000000",
            "0.00000000"});
			this.cmbAreaValueDecimals.Location = new System.Drawing.Point(331, 58);
			this.cmbAreaValueDecimals.Name = "cmbAreaValueDecimals";
			this.cmbAreaValueDecimals.Size = new System.Drawing.Size(100, 21);
			this.cmbAreaValueDecimals.TabIndex = 34;
			this.cmbAreaValueDecimals.Text = "cmbAreaValueDecimals";
			this.ToolTip.SetToolTip(this.cmbAreaValueDecimals, "Gibt die Anzahl an Dezimalstellen des Flächenwerts an");
			this.cmbAreaValueDecimals.SelectedIndexChanged += new System.EventHandler(this.cmbAreaValueDecimals_SelectedIndexChanged);
			// 
			// txtFrameWidth
			// 
			this.txtFrameWidth.BackColor = System.Drawing.SystemColors.Window;
			this.txtFrameWidth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtFrameWidth.Location = new System.Drawing.Point(101, 73);
			this.txtFrameWidth.Name = "txtFrameWidth";
			this.txtFrameWidth.TabIndex = 49;
			this.txtFrameWidth.Text = "txtFrameWidth";
			// 
			// lblFrameWidth
			// 
			this.lblFrameWidth.BackColor = System.Drawing.SystemColors.Window;
			this.lblFrameWidth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblFrameWidth.Location = new System.Drawing.Point(2, 73);
			this.lblFrameWidth.Name = "lblFrameWidth";
			this.lblFrameWidth.Size = new System.Drawing.Size(100, 20);
			this.lblFrameWidth.TabIndex = 48;
			this.lblFrameWidth.Text = "Breite";
			this.lblFrameWidth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// chkDrawFrame
			// 
			this.chkDrawFrame.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkDrawFrame.Location = new System.Drawing.Point(7, 93);
			this.chkDrawFrame.Name = "chkDrawFrame";
			this.chkDrawFrame.Size = new System.Drawing.Size(149, 24);
			this.chkDrawFrame.TabIndex = 50;
			this.chkDrawFrame.Text = "anzeigen";
			// 
			// lblFrame
			// 
			this.lblFrame.Location = new System.Drawing.Point(2, 47);
			this.lblFrame.Name = "lblFrame";
			this.lblFrame.TabIndex = 51;
			this.lblFrame.Text = "Umrahmung";
			this.lblFrame.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// chkDrawVertices
			// 
			this.chkDrawVertices.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkDrawVertices.Location = new System.Drawing.Point(7, 234);
			this.chkDrawVertices.Name = "chkDrawVertices";
			this.chkDrawVertices.Size = new System.Drawing.Size(169, 24);
			this.chkDrawVertices.TabIndex = 52;
			this.chkDrawVertices.Text = "Punktbezeichnung anzeigen";
			// 
			// chkDrawTable
			// 
			this.chkDrawTable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkDrawTable.Location = new System.Drawing.Point(7, 269);
			this.chkDrawTable.Name = "chkDrawTable";
			this.chkDrawTable.Size = new System.Drawing.Size(169, 24);
			this.chkDrawTable.TabIndex = 53;
			this.chkDrawTable.Text = "Punkttabelle anzeigen";
			// 
			// btnMoveFrame
			// 
			this.btnMoveFrame.Image = ((System.Drawing.Image)(resources.GetObject("btnMoveFrame.Image")));
			this.btnMoveFrame.Location = new System.Drawing.Point(175, 96);
			this.btnMoveFrame.Name = "btnMoveFrame";
			this.btnMoveFrame.Size = new System.Drawing.Size(26, 25);
			this.btnMoveFrame.TabIndex = 54;
			this.ToolTip.SetToolTip(this.btnMoveFrame, "Legt die Position des Rahmens neu fest");
			this.btnMoveFrame.Click += new System.EventHandler(this.btnMoveFrame_Click);
			// 
			// CUsrAreaTabGeneral
			// 
			this.Controls.Add(this.btnMoveFrame);
			this.Controls.Add(this.chkDrawTable);
			this.Controls.Add(this.chkDrawVertices);
			this.Controls.Add(this.lblFrame);
			this.Controls.Add(this.chkDrawFrame);
			this.Controls.Add(this.txtFrameWidth);
			this.Controls.Add(this.lblFrameWidth);
			this.Controls.Add(this.grpOrigin);
			this.Controls.Add(this.btnExport);
			this.Controls.Add(this.chkDrawPerimeterValue);
			this.Controls.Add(this.txtPerimeterValue);
			this.Controls.Add(this.lblPerimeterValue);
			this.Controls.Add(this.lblPerimeterValueDecimals);
			this.Controls.Add(this.txtPerimeterValueSuffix);
			this.Controls.Add(this.lblPerimeterValueSuffix);
			this.Controls.Add(this.txtPerimeterValuePrefix);
			this.Controls.Add(this.lblPerimeterValuePrefix);
			this.Controls.Add(this.cmbPerimeterValueDecimals);
			this.Controls.Add(this.chkDrawAreaValue);
			this.Controls.Add(this.txtAreaValue);
			this.Controls.Add(this.lblAreaValue);
			this.Controls.Add(this.lblAreaValueDecimals);
			this.Controls.Add(this.txtAreaValueSuffix);
			this.Controls.Add(this.lblAreaValueSuffix);
			this.Controls.Add(this.txtAreaValuePrefix);
			this.Controls.Add(this.lblAreaValuePrefix);
			this.Controls.Add(this.chkDrawDescription);
			this.Controls.Add(this.chkDrawCenterOfGravity);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.cmbAreaValueDecimals);
			this.Name = "CUsrAreaTabGeneral";
			this.Size = new System.Drawing.Size(433, 375);
			this.grpOrigin.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Copies the control contents into the parent's AreaProof. When MultiSelect is set it
		/// returns at once, so no entry receives these values.
		/// </summary>
		public void StoreData()
		{
			if (m_pParentForm.MultiSelect) return;

			// Allgemeine Eingaben
			m_pParentForm.SetDescription(txtDescription.Text);
			m_pParentForm.AreaProof.DrawDescription = chkDrawDescription.Checked;
			// Area prefix, suffix, decimals and draw flag are written only for a closed proof. For
			// an open one they remain as already stored in AreaProof.
			if (m_pParentForm.AreaProof.Closed)
			{
				m_pParentForm.AreaProof.IAreaProof.AreaValuePrefix = txtAreaValuePrefix.Text;
				m_pParentForm.AreaProof.IAreaProof.AreaValueSuffix = txtAreaValueSuffix.Text;
				// The combo index equals the number of decimals: index 0 is "0" and index 3 is
				// "0.000", meaning three places.
				m_pParentForm.AreaProof.AreaValueDecimals = cmbAreaValueDecimals.SelectedIndex;
				m_pParentForm.AreaProof.DrawAreaValue = chkDrawAreaValue.Checked;
			}
			m_pParentForm.AreaProof.IAreaProof.PerimeterValuePrefix = txtPerimeterValuePrefix.Text;
			m_pParentForm.AreaProof.IAreaProof.PerimeterValueSuffix = txtPerimeterValueSuffix.Text;
			m_pParentForm.AreaProof.PerimeterValueDecimals = cmbPerimeterValueDecimals.SelectedIndex;
			m_pParentForm.AreaProof.DrawPerimeterValue = chkDrawPerimeterValue.Checked;
			m_pParentForm.AreaProof.DrawCenterOfGravity = chkDrawCenterOfGravity.Checked;
			m_pParentForm.AreaProof.DrawOrigin = chkDrawOrigin.Checked;
			m_pParentForm.AreaProof.DrawFrame = chkDrawFrame.Checked;
			// The frame width is stored as raw text, with no parsing here.
			m_pParentForm.AreaProof.FrameWidth = txtFrameWidth.Text;
			m_pParentForm.AreaProof.DrawTable = chkDrawTable.Checked;
			m_pParentForm.AreaProof.DrawVertices = chkDrawVertices.Checked;
		}

		/// <summary>
		/// Uses one condition, exactly one entry selected in the parent's lstAreas, both to choose
		/// between loading and clearing and to enable or disable every control afterwards.
		/// </summary>
		public void DisplayData()
		{
			bool bEnableControls;

			/*******************/
			/* Allgemeine Daten */
			/*******************/
			bEnableControls = m_pParentForm.lstAreas.SelectedIndices.Count == 1;
			// Set before the block below, so for a single selection the value
			// DisplayAreaValueControls derives from Closed is the one that remains.
			cmbAreaValueDecimals.Enabled = bEnableControls;
			if (bEnableControls)
			{
				txtDescription.Text = m_pParentForm.AreaProof.IAreaProof.Description;
				chkDrawDescription.Checked = m_pParentForm.AreaProof.DrawDescription;
				bool bClosed = m_pParentForm.AreaProof.Closed;
				DisplayAreaValueControls(bClosed);
				txtPerimeterValue.Text = m_pParentForm.AreaProof.PerimeterValueString();
				txtPerimeterValuePrefix.Text = m_pParentForm.AreaProof.IAreaProof.PerimeterValuePrefix;
				txtPerimeterValueSuffix.Text = m_pParentForm.AreaProof.IAreaProof.PerimeterValueSuffix;
				// Assigning SelectedIndex raises SelectedIndexChanged when the index changes; the
				// handler writes the same count back to AreaProof and reformats txtPerimeterValue.
				cmbPerimeterValueDecimals.SelectedIndex = m_pParentForm.AreaProof.PerimeterValueDecimals;
				chkDrawPerimeterValue.Checked = m_pParentForm.AreaProof.DrawPerimeterValue;
				chkDrawCenterOfGravity.Checked = m_pParentForm.AreaProof.DrawCenterOfGravity;
				chkDrawOrigin.Checked = m_pParentForm.AreaProof.DrawOrigin;
				chkDrawFrame.Checked = m_pParentForm.AreaProof.DrawFrame;
				txtFrameWidth.Text = m_pParentForm.AreaProof.FrameWidth;
				chkDrawTable.Checked = m_pParentForm.AreaProof.DrawTable;
				chkDrawVertices.Checked = m_pParentForm.AreaProof.DrawVertices;

			}
			else
			{
				// With zero or several entries selected, the texts are emptied and the boxes
				// unchecked; the two decimals combo boxes keep their current selection.
				txtDescription.Text = "";
				txtAreaValue.Text = "";
				txtAreaValuePrefix.Text = "";
				txtAreaValueSuffix.Text = "";
				txtPerimeterValue.Text = "";
				txtPerimeterValuePrefix.Text = "";
				txtPerimeterValueSuffix.Text = "";
				txtFrameWidth.Text = "";
				chkDrawOrigin.Checked = false;
				chkDrawPerimeterValue.Checked = false;
				chkDrawAreaValue.Checked = false;
				chkDrawDescription.Checked = false;
				chkDrawCenterOfGravity.Checked = false;
				chkDrawFrame.Checked = false;
				chkDrawVertices.Checked = false;
				chkDrawTable.Checked = false;
			}
			lblDescription.Enabled = bEnableControls;
			txtDescription.Enabled = bEnableControls;
			// The back colour is set explicitly to the window colour after each Enabled change.
			txtDescription.BackColor = System.Drawing.SystemColors.Window;
			lblAreaValue.Enabled = bEnableControls;
			txtAreaValue.Enabled = bEnableControls;
			txtAreaValue.BackColor = System.Drawing.SystemColors.Window;
			lblAreaValuePrefix.Enabled = bEnableControls;
			txtAreaValuePrefix.Enabled = bEnableControls;
			txtAreaValuePrefix.BackColor = System.Drawing.SystemColors.Window;
			lblAreaValueSuffix.Enabled = bEnableControls;
			txtAreaValueSuffix.Enabled = bEnableControls;
			txtAreaValueSuffix.BackColor = System.Drawing.SystemColors.Window;
			lblPerimeterValue.Enabled = bEnableControls;
			txtPerimeterValue.Enabled = bEnableControls;
			txtPerimeterValue.BackColor = System.Drawing.SystemColors.Window;;
			lblPerimeterValuePrefix.Enabled = bEnableControls;
			txtPerimeterValuePrefix.Enabled = bEnableControls;
			txtPerimeterValuePrefix.BackColor = System.Drawing.SystemColors.Window;
			lblPerimeterValueSuffix.Enabled = bEnableControls;
			txtPerimeterValueSuffix.Enabled = bEnableControls;
			txtPerimeterValueSuffix.BackColor = System.Drawing.SystemColors.Window;
			lblFrameWidth.Enabled = bEnableControls;
			txtFrameWidth.Enabled = bEnableControls;
			txtFrameWidth.BackColor = System.Drawing.SystemColors.Window;
			lblAreaValueDecimals.Enabled = bEnableControls;
			lblPerimeterValueDecimals.Enabled = bEnableControls;
			cmbPerimeterValueDecimals.Enabled = bEnableControls;
			lblFrame.Enabled = bEnableControls;
			btnMoveFrame.Enabled = bEnableControls;
			chkDrawOrigin.Enabled = bEnableControls;
			chkDrawPerimeterValue.Enabled = bEnableControls;
			chkDrawAreaValue.Enabled = bEnableControls;
			chkDrawDescription.Enabled = bEnableControls;
			chkDrawCenterOfGravity.Enabled = bEnableControls;
			chkDrawFrame.Enabled = bEnableControls;
			chkDrawVertices.Enabled = bEnableControls;
			chkDrawTable.Enabled = bEnableControls;
		}

		/// <summary>
		/// Fills the area value controls from AreaProof even when bEnable is false, so an open
		/// proof still shows its area text while editing is blocked.
		/// </summary>
		private void DisplayAreaValueControls(bool bEnable)
		{
			txtAreaValuePrefix.Enabled = bEnable;
			txtAreaValueSuffix.Enabled = bEnable;
			cmbAreaValueDecimals.Enabled = bEnable;
			chkDrawAreaValue.Enabled = bEnable;
			txtAreaValue.Text = m_pParentForm.AreaProof.AreaValueString();
			txtAreaValuePrefix.Text = m_pParentForm.AreaProof.IAreaProof.AreaValuePrefix;
			txtAreaValueSuffix.Text = m_pParentForm.AreaProof.IAreaProof.AreaValueSuffix;
			// The stored decimal count selects the matching format; for example, 2 selects "0.00".
			cmbAreaValueDecimals.SelectedIndex = (int) m_pParentForm.AreaProof.IAreaProof.AreaValueDecimals;
			chkDrawAreaValue.Checked = m_pParentForm.AreaProof.DrawAreaValue;
		}

		#region Events

		/// <summary>
		/// Writes the chosen count into AreaProof immediately, without waiting for StoreData, and
		/// reformats the area text with it. It also fires when DisplayData assigns SelectedIndex.
		/// </summary>
		private void cmbAreaValueDecimals_SelectedIndexChanged(object sender, EventArgs e)
		{
			m_pParentForm.AreaProof.AreaValueDecimals = cmbAreaValueDecimals.SelectedIndex;
			txtAreaValue.Text = m_pParentForm.AreaProof.AreaValueString();
		}

		/// <summary>
		/// Same as the area handler, for the perimeter value.
		/// </summary>
		private void cmbPerimeterValueDecimals_SelectedIndexChanged(object sender, EventArgs e)
		{
			m_pParentForm.AreaProof.PerimeterValueDecimals = cmbPerimeterValueDecimals.SelectedIndex;
			txtPerimeterValue.Text = m_pParentForm.AreaProof.PerimeterValueString();
		}

		/// <summary>
		/// Passes the request to the parent dialog, which repositions the origin.
		/// </summary>
		private void btnPickOrigin_Click(object sender, EventArgs e)
		{
			m_pParentForm.PickOrigin();
		}

		/// <summary>
		/// Passes the request to the parent, which writes the area proof to a text file.
		/// </summary>
		private void btnExport_Click(object sender, EventArgs e)
		{
			m_pParentForm.WriteToFile();
		}

		/// <summary>
		/// The order matters: the parent's StoreData runs first, so pending edits reach AreaProof
		/// before MoveFrame. The dialog stays hidden while MoveFrame runs and is shown again when
		/// it returns.
		/// </summary>
		private void btnMoveFrame_Click(object sender, System.EventArgs e)
		{
			m_pParentForm.StoreData();
			m_pParentForm.Hide();
			m_pParentForm.AreaProof.MoveFrame();
			m_pParentForm.Show();
		}

		#endregion

	}

	#endregion

}
