/*
 * Implements the dialog that lets the user choose a block and map each of ten label functions
 * (numbering, fixed texts, 2D and 3D segment length, slope, delta Z, special fields) to one of
 * that block's attributes. It also sets an insertion offset and rotation, then hands the
 * configuration to `_pComMgr.IPolySeg`. The editor controls are shared by all functions, and
 * `_pActiveAttr` names the function they currently show; `StoreAttribute` copies the controls back
 * into it before any switch. Settings come from the registry through `C123Defaults` on Load and
 * are written back on Ok. The IPolySeg calls then follow a fixed order: `Reset`, `SetSource`,
 * `SetBlock`, the attribute setters, `SetOffset`, optionally `SetRotation`, and finally `Go` after
 * the form is closed.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace WELBEBEX
{
	/// <summary>
	/// Summary description for Dlg123POLYSEG.
	/// </summary>
	public class Dlg123POLYSEG : System.Windows.Forms.Form
	{
		#region forms elements
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.ComboBox cmbPrecision;
		private System.Windows.Forms.Label lblPrecision;
		private System.Windows.Forms.TextBox txtValue;
		private System.Windows.Forms.Label lblValue;
		private System.Windows.Forms.TextBox txtSuffix;
		private System.Windows.Forms.Label lblSuffix;
		private System.Windows.Forms.TextBox txtPrefix;
		private System.Windows.Forms.Label lblPrefix;
		private System.Windows.Forms.ComboBox cmbAttributes;
		private System.Windows.Forms.Label lblAttributes;
		private System.Windows.Forms.ListBox lstAttributeFunctions;
		private System.Windows.Forms.Button btnLoadBlock;
		private System.Windows.Forms.ComboBox cmbBlocks;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Panel pnlPreview;
		private System.Windows.Forms.ComboBox cmbSign;
		private System.Windows.Forms.Label lblSign;
		private System.Windows.Forms.ComboBox cmbScale;
		private System.Windows.Forms.Label lblScale;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.ComboBox cmbAlignRotation;
		private System.Windows.Forms.CheckBox chkAlignRotation;
		private System.Windows.Forms.TextBox txtOffset3;
		private System.Windows.Forms.Label lblOffset3;
		private System.Windows.Forms.TextBox txtOffset2;
		private System.Windows.Forms.Label lblOffset2;
		private System.Windows.Forms.TextBox txtOffset1;
		private System.Windows.Forms.Label lblOffset1;
		private System.Windows.Forms.TextBox txtSpecial;
		private System.Windows.Forms.Label lblSpecial;
		private System.Windows.Forms.ListView lstPreview;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.ComboBox cmbOffsetType;
		#endregion

		#region constants
		/// <summary>
		/// Registry key that `_Defaults` uses for this dialog's settings; `btnLoadBlock_Click`
		/// switches away from it temporarily and restores it afterwards.
		/// </summary>
		public const string C123_POLY_SEG_REG_KEY = @"Software\talnorio\PolySeg";
		private const string REG_STR_BLOCK = "LastBlock";
		private const string REG_STR_OFFSET_TYPE = "OffsetType";
		private const string REG_STR_OFFSET_VALUE_1 = "OffsetVal0";
		private const string REG_STR_OFFSET_VALUE_2 = "OffsetVal1";
		private const string REG_STR_OFFSET_VALUE_3 = "OffsetVal2";
		private const string REG_STR_ALIGNED_ROTATION = "AlignedRotation";
		private const string REG_STR_ROTATION_PLUS_INDEX = "Rotation";
		/// <summary>
		/// Value name for the last folder chosen in the block file dialog; it is read and written
		/// under `ComManager.C123_FILE_DLG_REG_KEY`, not under the PolySeg key.
		/// </summary>
		private const string REG_STR_LOAD_BLOCK_FILE_FIR = "PolySeg";
		#endregion

		private ComManager _pComMgr;
		private double[] _arCoords;
		/// <summary>
		/// Packed identifier of the source object; `btnOk_Click` splits it into a type from the
		/// high 32 bits and an id from the low 32 bits.
		/// </summary>
		private long _iObjectOldId;
		/// <summary>
		/// The label function whose settings the shared controls display. It stays null until the
		/// first list selection and is reset to null after a block file loads, so that
		/// `StoreAttribute` does not write stale control values into it.
		/// </summary>
		private CPolySegAttribute _pActiveAttr;
		/// <summary>
		/// One registry accessor shared by every method; its `Key` decides which registry key each
		/// `String`/`Int`/`Set*` call touches.
		/// </summary>
		private C123Defaults _Defaults;
		/// <summary>
		/// Holds the same `CPolySegAttribute` objects that `lstAttributeFunctions` lists, so
		/// `SelectedItem` can be cast back and edits made through `_pActiveAttr` land in this list.
		/// </summary>
		private ArrayList _arAttributes;
		/// <summary>
		/// Filled by `ValidateUserInput` only when an offset type other than index 0 is chosen;
		/// otherwise the fields keep their earlier values, starting at 0.
		/// </summary>
		private double _dOffset1;
		private double _dOffset2;
		private double _dOffset3;
		private bool _bTurnDirection;

		/// <summary>
		/// Placeholder for "nothing chosen". It sits at index 0 of `cmbAttributes` and
		/// `cmbOffsetType` and is the only block entry when no block exists; the code compares
		/// `Text` against it to detect that case.
		/// </summary>
		private const string STR_NO_SELECTION = "<kein>";
		private OpenFileDialog openFileDialog;
		const short C123HELP_POLY_SEG = 25;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Dlg123POLYSEG(ComManager pComMgr, long iObjectOldId, double[] arCoords)
		{
			InitializeComponent();
			Console.WriteLine( string.Format("Invoked DlgPolySeg with id: {0}", iObjectOldId));
			_pComMgr = pComMgr;
			_iObjectOldId = iObjectOldId;
			_arCoords = arCoords;
			_Defaults = new C123Defaults();
			_Defaults.Key = C123_POLY_SEG_REG_KEY;
			InitializeAttributes();
			_pActiveAttr = null;
			_bTurnDirection = false;

			// Shrinks the window by 264 pixels. The client height drops from 652 to 388, which is
			// exactly where the preview group starts, so that group is cut off. The
			// bottom-anchored buttons move up with the edge: Ok goes from y 556 to 292, Cancel
			// from 588 to 324 and Help from 620 to 356.
			this.Height -= 264;
		}

		/// <summary>
		/// Builds the fixed list of ten label functions; the third constructor argument is the type
		/// code that `btnOk_Click` later passes as `pAttr.Type`. Each attribute then loads its own
		/// saved settings from the registry.
		/// </summary>
		private void InitializeAttributes()
		{
			_arAttributes = new ArrayList();
			_arAttributes.Add(new CPolySegAttribute("Numbering", "Nummerierung", 0));
			_arAttributes.Add(new CPolySegAttribute("Descr0", "Festtext 1", 1));
			_arAttributes.Add(new CPolySegAttribute("Descr1", "Festtext 2", 1));
			_arAttributes.Add(new CPolySegAttribute("Descr2", "Festtext 3", 1));
			_arAttributes.Add(new CPolySegAttribute("2dLength", "2D-Länge des Segments", 2));
			_arAttributes.Add(new CPolySegAttribute("3dLength", "3D-Länge des Segments", 3));
			_arAttributes.Add(new CPolySegAttribute("Slope", "Neigung", 4));
			_arAttributes.Add(new CPolySegAttribute("DeltaZ", "Delta Z", 5));
			_arAttributes.Add(new CPolySegAttribute("Special0", "Spezialfeld 1", 6));
			_arAttributes.Add(new CPolySegAttribute("Special1", "Spezialfeld 2", 6));
			// Read from registry
			foreach(CPolySegAttribute pAttr in _arAttributes)
				pAttr.ReadFromRegistry();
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
			System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem(new System.Windows.Forms.ListViewItem.ListViewSubItem[] {
																																					  new System.Windows.Forms.ListViewItem.ListViewSubItem(null, "FOO22 alskdfj aei raöeir aöksdf aeif aöefj s", System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)))),
																																					  new System.Windows.Forms.ListViewItem.ListViewSubItem(null, "BAR er a dfas dfaeiu af a sdfia efa fsdf aefa f")}, -1);
			System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem(new System.Windows.Forms.ListViewItem.ListViewSubItem[] {
																																					  new System.Windows.Forms.ListViewItem.ListViewSubItem(null, "BAR22", System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)))),
																																					  new System.Windows.Forms.ListViewItem.ListViewSubItem(null, "Foooo")}, -1);
			System.Windows.Forms.ListViewItem listViewItem5 = new System.Windows.Forms.ListViewItem(new System.Windows.Forms.ListViewItem.ListViewSubItem[] {
																																					  new System.Windows.Forms.ListViewItem.ListViewSubItem(null, "", System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0))))}, -1);
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Dlg123POLYSEG));
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.cmbScale = new System.Windows.Forms.ComboBox();
			this.lblScale = new System.Windows.Forms.Label();
			this.cmbSign = new System.Windows.Forms.ComboBox();
			this.lblSign = new System.Windows.Forms.Label();
			this.cmbPrecision = new System.Windows.Forms.ComboBox();
			this.lblPrecision = new System.Windows.Forms.Label();
			this.txtValue = new System.Windows.Forms.TextBox();
			this.lblValue = new System.Windows.Forms.Label();
			this.txtSuffix = new System.Windows.Forms.TextBox();
			this.lblSuffix = new System.Windows.Forms.Label();
			this.txtPrefix = new System.Windows.Forms.TextBox();
			this.lblPrefix = new System.Windows.Forms.Label();
			this.cmbAttributes = new System.Windows.Forms.ComboBox();
			this.lblAttributes = new System.Windows.Forms.Label();
			this.lstAttributeFunctions = new System.Windows.Forms.ListBox();
			this.btnLoadBlock = new System.Windows.Forms.Button();
			this.cmbBlocks = new System.Windows.Forms.ComboBox();
			this.lblSpecial = new System.Windows.Forms.Label();
			this.txtSpecial = new System.Windows.Forms.TextBox();
			this.btnHelp = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.lstPreview = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.pnlPreview = new System.Windows.Forms.Panel();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.txtOffset3 = new System.Windows.Forms.TextBox();
			this.lblOffset3 = new System.Windows.Forms.Label();
			this.txtOffset2 = new System.Windows.Forms.TextBox();
			this.lblOffset2 = new System.Windows.Forms.Label();
			this.txtOffset1 = new System.Windows.Forms.TextBox();
			this.lblOffset1 = new System.Windows.Forms.Label();
			this.cmbOffsetType = new System.Windows.Forms.ComboBox();
			this.cmbAlignRotation = new System.Windows.Forms.ComboBox();
			this.chkAlignRotation = new System.Windows.Forms.CheckBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.cmbScale,
																					this.lblScale,
																					this.cmbSign,
																					this.lblSign,
																					this.cmbPrecision,
																					this.lblPrecision,
																					this.txtValue,
																					this.lblValue,
																					this.txtSuffix,
																					this.lblSuffix,
																					this.txtPrefix,
																					this.lblPrefix,
																					this.cmbAttributes,
																					this.lblAttributes,
																					this.lstAttributeFunctions,
																					this.btnLoadBlock,
																					this.cmbBlocks,
																					this.lblSpecial,
																					this.txtSpecial});
			this.groupBox2.Location = new System.Drawing.Point(8, 8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(408, 229);
			this.groupBox2.TabIndex = 3;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = " Block ";
			// 
			// cmbScale
			// 
			this.cmbScale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbScale.Items.AddRange(new object[] {
														  "Prozent",
														  "Promille",
														  "Tangens"});
			this.cmbScale.Location = new System.Drawing.Point(248, 184);
			this.cmbScale.Name = "cmbScale";
			this.cmbScale.Size = new System.Drawing.Size(121, 21);
			this.cmbScale.TabIndex = 16;
			// 
			// lblScale
			// 
			this.lblScale.Location = new System.Drawing.Point(168, 184);
			this.lblScale.Name = "lblScale";
			this.lblScale.Size = new System.Drawing.Size(100, 21);
			this.lblScale.TabIndex = 15;
			this.lblScale.Text = "Skala:";
			this.lblScale.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbSign
			// 
			this.cmbSign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSign.Items.AddRange(new object[] {
														 "ohne",
														 "normal",
														 "umgedreht"});
			this.cmbSign.Location = new System.Drawing.Point(248, 160);
			this.cmbSign.Name = "cmbSign";
			this.cmbSign.Size = new System.Drawing.Size(121, 21);
			this.cmbSign.TabIndex = 14;
			// 
			// lblSign
			// 
			this.lblSign.Location = new System.Drawing.Point(168, 160);
			this.lblSign.Name = "lblSign";
			this.lblSign.Size = new System.Drawing.Size(100, 21);
			this.lblSign.TabIndex = 13;
			this.lblSign.Text = "Vorzeichen:";
			this.lblSign.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
			this.cmbPrecision.Location = new System.Drawing.Point(248, 136);
			this.cmbPrecision.Name = "cmbPrecision";
			this.cmbPrecision.Size = new System.Drawing.Size(121, 21);
			this.cmbPrecision.TabIndex = 10;
			// 
			// lblPrecision
			// 
			this.lblPrecision.BackColor = System.Drawing.SystemColors.Control;
			this.lblPrecision.Location = new System.Drawing.Point(168, 136);
			this.lblPrecision.Name = "lblPrecision";
			this.lblPrecision.Size = new System.Drawing.Size(100, 21);
			this.lblPrecision.TabIndex = 9;
			this.lblPrecision.Text = "Genauigkeit:";
			this.lblPrecision.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtValue
			// 
			this.txtValue.Location = new System.Drawing.Point(248, 198);
			this.txtValue.Name = "txtValue";
			this.txtValue.TabIndex = 12;
			this.txtValue.Text = "txtValue";
			// 
			// lblValue
			// 
			this.lblValue.Location = new System.Drawing.Point(168, 198);
			this.lblValue.Name = "lblValue";
			this.lblValue.Size = new System.Drawing.Size(100, 21);
			this.lblValue.TabIndex = 11;
			this.lblValue.Text = "Wert:";
			this.lblValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtSuffix
			// 
			this.txtSuffix.Location = new System.Drawing.Point(248, 112);
			this.txtSuffix.Name = "txtSuffix";
			this.txtSuffix.TabIndex = 8;
			this.txtSuffix.Text = "txtSuffix";
			// 
			// lblSuffix
			// 
			this.lblSuffix.Location = new System.Drawing.Point(168, 112);
			this.lblSuffix.Name = "lblSuffix";
			this.lblSuffix.Size = new System.Drawing.Size(100, 21);
			this.lblSuffix.TabIndex = 7;
			this.lblSuffix.Text = "Suffix:";
			this.lblSuffix.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtPrefix
			// 
			this.txtPrefix.Location = new System.Drawing.Point(248, 88);
			this.txtPrefix.Name = "txtPrefix";
			this.txtPrefix.TabIndex = 6;
			this.txtPrefix.Text = "txtPrefix";
			// 
			// lblPrefix
			// 
			this.lblPrefix.BackColor = System.Drawing.SystemColors.Control;
			this.lblPrefix.Location = new System.Drawing.Point(168, 88);
			this.lblPrefix.Name = "lblPrefix";
			this.lblPrefix.Size = new System.Drawing.Size(100, 21);
			this.lblPrefix.TabIndex = 5;
			this.lblPrefix.Text = "Prefix:";
			this.lblPrefix.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbAttributes
			// 
			this.cmbAttributes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAttributes.Location = new System.Drawing.Point(248, 64);
			this.cmbAttributes.Name = "cmbAttributes";
			this.cmbAttributes.Size = new System.Drawing.Size(121, 21);
			this.cmbAttributes.TabIndex = 4;
			// 
			// lblAttributes
			// 
			this.lblAttributes.Location = new System.Drawing.Point(168, 64);
			this.lblAttributes.Name = "lblAttributes";
			this.lblAttributes.Size = new System.Drawing.Size(100, 21);
			this.lblAttributes.TabIndex = 3;
			this.lblAttributes.Text = "Attribut:";
			this.lblAttributes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lstAttributeFunctions
			// 
			this.lstAttributeFunctions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.lstAttributeFunctions.Items.AddRange(new object[] {
																	   "Nummerierung",
																	   "Festtext",
																	   "Festtext",
																	   "Festtext",
																	   "Festtext",
																	   "2D-Länge des Segments",
																	   "3D-Länge des Segments",
																	   "Neigung",
																	   "Delta Z"});
			this.lstAttributeFunctions.Location = new System.Drawing.Point(16, 56);
			this.lstAttributeFunctions.Name = "lstAttributeFunctions";
			this.lstAttributeFunctions.Size = new System.Drawing.Size(136, 160);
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
			// lblSpecial
			// 
			this.lblSpecial.Location = new System.Drawing.Point(168, 88);
			this.lblSpecial.Name = "lblSpecial";
			this.lblSpecial.Size = new System.Drawing.Size(71, 21);
			this.lblSpecial.TabIndex = 18;
			this.lblSpecial.Text = "Eingabe:";
			this.lblSpecial.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtSpecial
			// 
			this.txtSpecial.Location = new System.Drawing.Point(171, 109);
			this.txtSpecial.Multiline = true;
			this.txtSpecial.Name = "txtSpecial";
			this.txtSpecial.Size = new System.Drawing.Size(198, 65);
			this.txtSpecial.TabIndex = 17;
			this.txtSpecial.Text = "txtSpecial";
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(424, 620);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.TabIndex = 10;
			this.btnHelp.Text = "Hilfe";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(424, 588);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 9;
			this.btnCancel.Text = "Abbrechen";
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.Location = new System.Drawing.Point(424, 556);
			this.btnOk.Name = "btnOk";
			this.btnOk.TabIndex = 8;
			this.btnOk.Text = "Ok";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// openFileDialog
			// 
			this.openFileDialog.DefaultExt = "*.dwg";
			this.openFileDialog.Filter = "AutoCAD-Zeichnungen|*.dwg|Alle Dateien|*.*";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.lstPreview,
																					this.pnlPreview});
			this.groupBox1.Location = new System.Drawing.Point(8, 388);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(408, 256);
			this.groupBox1.TabIndex = 11;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = " Vorschau ";
			// 
			// lstPreview
			// 
			this.lstPreview.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.columnHeader1,
																						 this.columnHeader2});
			this.lstPreview.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lstPreview.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																					   listViewItem3,
																					   listViewItem4,
																					   listViewItem5});
			this.lstPreview.LabelWrap = false;
			this.lstPreview.Location = new System.Drawing.Point(248, 20);
			this.lstPreview.MultiSelect = false;
			this.lstPreview.Name = "lstPreview";
			this.lstPreview.Size = new System.Drawing.Size(148, 135);
			this.lstPreview.TabIndex = 2;
			this.lstPreview.TabStop = false;
			this.lstPreview.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Attribut";
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Inhalt";
			this.columnHeader2.Width = 84;
			// 
			// pnlPreview
			// 
			this.pnlPreview.BackColor = System.Drawing.Color.Black;
			this.pnlPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlPreview.Location = new System.Drawing.Point(13, 19);
			this.pnlPreview.Name = "pnlPreview";
			this.pnlPreview.Size = new System.Drawing.Size(225, 225);
			this.pnlPreview.TabIndex = 0;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.txtOffset3,
																					this.lblOffset3,
																					this.txtOffset2,
																					this.lblOffset2,
																					this.txtOffset1,
																					this.lblOffset1,
																					this.cmbOffsetType,
																					this.cmbAlignRotation,
																					this.chkAlignRotation});
			this.groupBox3.Location = new System.Drawing.Point(8, 243);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(409, 139);
			this.groupBox3.TabIndex = 12;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = " Einfügepunkt / Versatz ";
			// 
			// txtOffset3
			// 
			this.txtOffset3.Location = new System.Drawing.Point(340, 69);
			this.txtOffset3.Name = "txtOffset3";
			this.txtOffset3.Size = new System.Drawing.Size(44, 20);
			this.txtOffset3.TabIndex = 17;
			this.txtOffset3.Text = "txtOffset3";
			// 
			// lblOffset3
			// 
			this.lblOffset3.Location = new System.Drawing.Point(248, 69);
			this.lblOffset3.Name = "lblOffset3";
			this.lblOffset3.Size = new System.Drawing.Size(80, 20);
			this.lblOffset3.TabIndex = 16;
			this.lblOffset3.Text = "lblOffset3";
			this.lblOffset3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtOffset2
			// 
			this.txtOffset2.Location = new System.Drawing.Point(340, 45);
			this.txtOffset2.Name = "txtOffset2";
			this.txtOffset2.Size = new System.Drawing.Size(44, 20);
			this.txtOffset2.TabIndex = 15;
			this.txtOffset2.Text = "txtOffset2";
			// 
			// lblOffset2
			// 
			this.lblOffset2.Location = new System.Drawing.Point(248, 45);
			this.lblOffset2.Name = "lblOffset2";
			this.lblOffset2.Size = new System.Drawing.Size(80, 20);
			this.lblOffset2.TabIndex = 14;
			this.lblOffset2.Text = "lblOffset2";
			this.lblOffset2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtOffset1
			// 
			this.txtOffset1.Location = new System.Drawing.Point(340, 21);
			this.txtOffset1.Name = "txtOffset1";
			this.txtOffset1.Size = new System.Drawing.Size(44, 20);
			this.txtOffset1.TabIndex = 13;
			this.txtOffset1.Text = "txtOffset1";
			// 
			// lblOffset1
			// 
			this.lblOffset1.Location = new System.Drawing.Point(248, 21);
			this.lblOffset1.Name = "lblOffset1";
			this.lblOffset1.Size = new System.Drawing.Size(80, 20);
			this.lblOffset1.TabIndex = 12;
			this.lblOffset1.Text = "lblOffset1";
			this.lblOffset1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbOffsetType
			// 
			this.cmbOffsetType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbOffsetType.Items.AddRange(new object[] {
															   STR_NO_SELECTION,
															   "Delta Station, Delta Abstand, Delta Z",
															   "Delta Station, Delta Abstand, Z",
															   "Delta X, Delta Y, Delta Z",
															   "Delta X, Delta Y, Z"});
			this.cmbOffsetType.Location = new System.Drawing.Point(16, 21);
			this.cmbOffsetType.Name = "cmbOffsetType";
			this.cmbOffsetType.Size = new System.Drawing.Size(207, 21);
			this.cmbOffsetType.TabIndex = 11;
			this.cmbOffsetType.SelectedIndexChanged += new System.EventHandler(this.cmbOffsetType_SelectedIndexChanged);
			// 
			// cmbAlignRotation
			// 
			this.cmbAlignRotation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAlignRotation.Items.AddRange(new object[] {
																  "-",
																  "+90°",
																  "+180°",
																  "+270°"});
			this.cmbAlignRotation.Location = new System.Drawing.Point(248, 105);
			this.cmbAlignRotation.Name = "cmbAlignRotation";
			this.cmbAlignRotation.Size = new System.Drawing.Size(64, 21);
			this.cmbAlignRotation.TabIndex = 10;
			// 
			// chkAlignRotation
			// 
			this.chkAlignRotation.Location = new System.Drawing.Point(18, 105);
			this.chkAlignRotation.Name = "chkAlignRotation";
			this.chkAlignRotation.Size = new System.Drawing.Size(231, 21);
			this.chkAlignRotation.TabIndex = 9;
			this.chkAlignRotation.Text = "Drehung an Liniensegment ausrichten";
			this.chkAlignRotation.CheckedChanged += new System.EventHandler(this.chkAlignRotation_CheckedChanged);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(423, 13);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(77, 225);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 13;
			this.pictureBox1.TabStop = false;
			// 
			// Dlg123POLYSEG
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(506, 652);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.pictureBox1,
																		  this.groupBox3,
																		  this.groupBox1,
																		  this.btnHelp,
																		  this.btnCancel,
																		  this.btnOk,
																		  this.groupBox2});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Dlg123POLYSEG";
			this.ShowInTaskbar = false;
			this.Text = "Linienbeschriftungen zeichnen";
			this.Load += new System.EventHandler(this.Dlg123POLYSEG_Load);
			this.groupBox2.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region private methods
		/// <summary>
		/// The order matters here. The block combo must be filled first because selecting it
		/// refills `cmbAttributes`. Setting `lstAttributeFunctions.SelectedIndex` then shows the
		/// first function and looks up its attribute name in that already-filled combo;
		/// `StoreAttribute` does nothing on that first call because `_pActiveAttr` is still null.
		/// </summary>
		private void Dlg123POLYSEG_Load(object sender, System.EventArgs e)
		{
			// Fill the combo box with blocks and load registry settings
			FillBlockComboBox(_Defaults.String(REG_STR_BLOCK));
			FillAttributeFunctionsList();
			lstAttributeFunctions.SelectedIndex = 0;
			HandleNoBlockLoaded();

			cmbOffsetType.SelectedIndex = _Defaults.Int(REG_STR_OFFSET_TYPE);
			txtOffset1.Text = _Defaults.Double(REG_STR_OFFSET_VALUE_1).ToString("#0.000");
			txtOffset2.Text = _Defaults.Double(REG_STR_OFFSET_VALUE_2).ToString("#0.000");
			txtOffset3.Text = _Defaults.Double(REG_STR_OFFSET_VALUE_3).ToString("#0.000");
			chkAlignRotation.Checked = _Defaults.Boolean(REG_STR_ALIGNED_ROTATION);
			// Called directly because assigning `Checked` a value equal to the current one raises
			// no `CheckedChanged`; without the call, `cmbAlignRotation` could stay enabled while
			// the box is unchecked.
			chkAlignRotation_CheckedChanged(null, null);
			cmbAlignRotation.SelectedIndex = _Defaults.Int(REG_STR_ROTATION_PLUS_INDEX);
		}

		/// <summary>
		/// Enables the attribute editing controls only when a real block, not the placeholder, is
		/// selected.
		/// </summary>
		private void HandleNoBlockLoaded()
		{
			bool bEn =  cmbBlocks.Text != STR_NO_SELECTION;
			cmbAttributes.Enabled = bEn;
			txtValue.Enabled = bEn;
			txtPrefix.Enabled = bEn;
			txtSuffix.Enabled = bEn;
			cmbPrecision.Enabled = bEn;
		}

		/// <summary>
		/// Lists the manager's block names and selects `strNewSelectedBlock` when present. If the
		/// name is not listed, it asks the manager to load a definition of that name and appends it
		/// on success. An empty list gets the placeholder, and with no match index 0 is selected.
		/// </summary>
		private void FillBlockComboBox(string strNewSelectedBlock)
		{
			cmbBlocks.Items.Clear();
			ArrayList arBlocks = _pComMgr.GetBlockNames();
			int iSelectedIndex = -1;
			for(int i = 0; i < arBlocks.Count; ++i)
			{
				int iIndex = cmbBlocks.Items.Add(arBlocks[i]);
				if(strNewSelectedBlock != null && (string)arBlocks[i] == strNewSelectedBlock)
					iSelectedIndex = iIndex;
			}
			// If not in list, try to load from last settings
			if(strNewSelectedBlock.Length != 0 && iSelectedIndex == -1)
			{
				if(_pComMgr.LoadBlockDefinition(strNewSelectedBlock))
					iSelectedIndex = cmbBlocks.Items.Add(strNewSelectedBlock);
			}
			// create dummy if no fitting block produces any results
			if(cmbBlocks.Items.Count == 0)
				cmbBlocks.Items.Add(STR_NO_SELECTION);

			// Assigning `SelectedIndex` raises `cmbBlocks_SelectedIndexChanged` whenever the index
			// changes, which rebuilds `cmbAttributes` for the chosen block.
			cmbBlocks.SelectedIndex = iSelectedIndex < 0 ? 0 : iSelectedIndex;
		}

		/// <summary>
		/// Adds the attribute objects themselves, so the list shows each object's `ToString` and
		/// `SelectedItem` returns the object.
		/// </summary>
		private void FillAttributeFunctionsList()
		{
			lstAttributeFunctions.Items.Clear();
			foreach(CPolySegAttribute pAttr in _arAttributes)
				lstAttributeFunctions.Items.Add(pAttr);
		}

/*************************************************
 * HANDLERS
 *************************************************/
		private void btnLoadBlock_Click(object sender, System.EventArgs e)
		{
			// Temporarily points `_Defaults` at the file-dialog key to read and save the last
			// folder; it is restored at the end of the method, and no early return sits in
			// between.
			_Defaults.Key = ComManager.C123_FILE_DLG_REG_KEY;
			openFileDialog.InitialDirectory = _Defaults.String(REG_STR_LOAD_BLOCK_FILE_FIR);
			if(openFileDialog.ShowDialog() == DialogResult.OK)
			{
				string strBlockName;
				// try to add file to current set of block definitions
				if(_pComMgr.LoadBlockDefinition(openFileDialog.FileName, out strBlockName))
				{
					// reset combo box
					FillBlockComboBox(strBlockName);
					// reset settings: enforce calling handler
					this._pActiveAttr = null;
					// With `_pActiveAttr` cleared, the handler skips storing and redisplays the
					// selected function against the new block's attribute list.
					this.lstAttributeFunctions_SelectedIndexChanged(sender, e);
				}
				_Defaults.SetString(REG_STR_LOAD_BLOCK_FILE_FIR, Path.GetDirectoryName(openFileDialog.FileName));
			}
			_Defaults.Key = C123_POLY_SEG_REG_KEY;
		}

		/// <summary>
		/// Asks the manager for the selected block's attributes (also for the placeholder) and
		/// rebuilds `cmbAttributes` with the placeholder at index 0, since index 0 means "no
		/// attribute" throughout the class.
		/// </summary>
		private void cmbBlocks_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Fill in the available attributes
			ArrayList arAttributes = _pComMgr.GetAttributesOfBlock(cmbBlocks.SelectedItem.ToString());

			HandleNoBlockLoaded();
			cmbAttributes.Items.Clear();
			cmbAttributes.Items.Add(STR_NO_SELECTION);
			for(int i = 0; i < arAttributes.Count; ++i)
				cmbAttributes.Items.Add(arAttributes[i]);
		}

		/// <summary>
		/// First saves the controls into the previously active function, then loads the new one;
		/// without that save, edits would be lost on every switch.
		/// </summary>
		private void lstAttributeFunctions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Store and switch to the new attribute
			StoreAttribute();
			_pActiveAttr = (CPolySegAttribute)lstAttributeFunctions.SelectedItem;

			// Make invisible components invisible and put others in place!!
			if(_pActiveAttr.Attr == null)
				cmbAttributes.SelectedIndex = 0;
			else
			{
				// `FindString` matches a case-insensitive prefix and returns -1 when nothing
				// matches. Any result not greater than 0 selects the placeholder; for example, a
				// stored name missing from the new block gives -1, which becomes 0 and so maps to
				// no attribute.
				int iIndex = cmbAttributes.FindString(_pActiveAttr.Attr);
				cmbAttributes.SelectedIndex = iIndex > 0 ? iIndex : 0;
			}
			cmbPrecision.SelectedIndex = _pActiveAttr.Precision;
			txtPrefix.Text = _pActiveAttr.Prefix;
			txtSuffix.Text = _pActiveAttr.Suffix;
			txtValue.Text = _pActiveAttr.Value;
			cmbSign.SelectedIndex = _pActiveAttr.Sign;
			cmbScale.SelectedIndex = _pActiveAttr.ScaleInt;

			// Adjust visibility flags
			lblPrefix.Visible = !_pActiveAttr.Static && !_pActiveAttr.Special;
			txtPrefix.Visible = !_pActiveAttr.Static && !_pActiveAttr.Special;
			lblSuffix.Visible = !_pActiveAttr.Static && !_pActiveAttr.Special;
			txtSuffix.Visible = !_pActiveAttr.Static && !_pActiveAttr.Special;
			lblSign.Visible = _pActiveAttr.HasSign;
			cmbSign.Visible = _pActiveAttr.HasSign;
			lblScale.Visible = _pActiveAttr.HasScale;
			cmbScale.Visible = _pActiveAttr.HasScale;

			// Fixed texts put their value box at y 88, where the hidden prefix row would be.
			// Correction-value functions place it at y 136 and push precision down to y 160; the
			// rest show a start value at y 136.
			if(_pActiveAttr.Static)
			{
				lblValue.Text = "Wert:";
				lblValue.Location = new System.Drawing.Point(168, 88);
				txtValue.Location = new System.Drawing.Point(248, 88);
			}
			else if(_pActiveAttr.HasCorrValue)
			{
				lblValue.Text = "Korrekturwert:";
				lblValue.Location = new System.Drawing.Point(168, 136);
				txtValue.Location = new System.Drawing.Point(248, 136);
			}
			else
			{
				lblValue.Text = "Startwert:";
				lblValue.Location = new System.Drawing.Point(168, 136);
				txtValue.Location = new System.Drawing.Point(248, 136);
			}

			if(_pActiveAttr.HasCorrValue)
			{
				lblPrecision.Location = new System.Drawing.Point(168, 160);
				cmbPrecision.Location = new System.Drawing.Point(248, 160);
			}
			else
			{
				lblPrecision.Location = new System.Drawing.Point(168, 136);
				cmbPrecision.Location = new System.Drawing.Point(248, 136);
			}

			lblPrecision.Visible = _pActiveAttr.Numeric;
			cmbPrecision.Visible = _pActiveAttr.Numeric;
			// The value box appears for non-numeric functions or those with a correction value,
			// never for special fields, which use the multiline `txtSpecial` instead.
			lblValue.Visible = (!_pActiveAttr.Numeric || _pActiveAttr.HasCorrValue) && !_pActiveAttr.Special;
			txtValue.Visible = (!_pActiveAttr.Numeric || _pActiveAttr.HasCorrValue) && !_pActiveAttr.Special;
			lblSpecial.Visible = _pActiveAttr.Special;
			txtSpecial.Visible = _pActiveAttr.Special;
			if(_pActiveAttr.Special)
				txtSpecial.Text = _pActiveAttr.SpecialText;
		}

		/// <summary>
		/// Returns false after showing a message on the first problem: no block chosen, unparseable
		/// offsets, or one block attribute assigned to two functions.
		/// </summary>
		private bool ValidateUserInput()
		{
			if(cmbBlocks.Text == STR_NO_SELECTION)
			{
				MessageBox.Show("Es wurde kein Block gewählt.");
				return false;
			}
			// Index 0 is the placeholder offset type, so the offset text boxes are neither parsed
			// nor required then.
			if(cmbOffsetType.SelectedIndex != 0)
			{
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
			}
			// For each name in the attribute combo, it counts the functions mapped to it. For
			// example, if "Festtext 1" and "Festtext 2" both use attribute `NAME`, the second
			// match triggers the message. Functions with a null `Attr` are skipped.
			foreach(string strAttrFromCombo in cmbAttributes.Items)
			{
				bool bFound = false;
				foreach(CPolySegAttribute pAttr in _arAttributes)
				{
					if(pAttr.Attr != null && strAttrFromCombo == pAttr.Attr)
					{
						if(bFound)
						{
							MessageBox.Show("Das Attribut " + strAttrFromCombo + " ist mehrfach vergeben.");
							return false;
						}
						bFound = true;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// The block name, function settings, offset type and rotation are written to the registry
		/// before validation. The three offset values are written only after it succeeds, because
		/// they are parsed during validation.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// store currently active attribute
			_Defaults.SetString(REG_STR_BLOCK, cmbBlocks.Text);
			StoreAttribute();

			foreach (CPolySegAttribute pAttr in _arAttributes)
			{
				pAttr.WriteToRegistry();
			}
			_Defaults.SetInteger(REG_STR_OFFSET_TYPE, cmbOffsetType.SelectedIndex);
			_Defaults.SetBoolean(REG_STR_ALIGNED_ROTATION, chkAlignRotation.Checked);
			_Defaults.SetInteger(REG_STR_ROTATION_PLUS_INDEX, cmbAlignRotation.SelectedIndex);

			// Kann noch fehlschlagen, z.B. falsche Zahlenformate
			if(!ValidateUserInput()) return;

			_Defaults.SetDouble(REG_STR_OFFSET_VALUE_1, _dOffset1);
			_Defaults.SetDouble(REG_STR_OFFSET_VALUE_2, _dOffset2);
			_Defaults.SetDouble(REG_STR_OFFSET_VALUE_3, _dOffset3);

			// Compute old id
			_pComMgr.IPolySeg.Reset();
			int iBlock9DType, iObjectId;
			// Takes bits 32 to 55 as the type and the low 32 bits as the id. For example,
			// 0x0000000500000007 gives a type of 5 and an id of 7.
			iBlock9DType = (int)(((ulong)_iObjectOldId >> 32) & 0xffffffu);
			iObjectId = (int)(_iObjectOldId & 0xffffffff);
			
			_pComMgr.IPolySeg.SetSource(iBlock9DType, iObjectId, _bTurnDirection ? 1 : 0);

			_pComMgr.IPolySeg.SetBlock(cmbBlocks.Text);
			int iStartNr = 0;
			// Each function is sent only if it is mapped to a block attribute. A function can
			// match several of the flags, and each matching flag sends its own call.
			foreach (CPolySegAttribute pAttr in _arAttributes)
			{
				if(pAttr.Numeric && pAttr.Attr != null)
					_pComMgr.IPolySeg.SetNumericAttr(pAttr.Type, pAttr.Attr, pAttr.Prefix, pAttr.Suffix, pAttr.Precision, pAttr.Sign, pAttr.Scale, pAttr.CorrValue);
				if(pAttr.Static && pAttr.Attr != null)
					_pComMgr.IPolySeg.SetDescr(pAttr.Attr, pAttr.Value);
				if(pAttr.Numbering && pAttr.Attr != null)
				{
					// get start number
					try
					{
						// If the numbering start value does not parse, the method returns before
						// `SetOffset` and `Go`, and the form stays open.
						iStartNr = Convert.ToInt32(pAttr.Value);
					}
					catch
					{
						MessageBox.Show("Startwert der Nummerierung konnte nicht umgewandelt werden.");
						return;
					}
					_pComMgr.IPolySeg.SetNumberingAttribute(pAttr.Attr, pAttr.Prefix, pAttr.Suffix, iStartNr);
				}
				if(pAttr.Special && pAttr.Attr != null)
				{
					_pComMgr.IPolySeg.SetSpecialAttribute(pAttr.Attr, pAttr.SpecialText);
				}
			}
			_pComMgr.IPolySeg.SetOffset(cmbOffsetType.SelectedIndex, _dOffset1, _dOffset2, _dOffset3);
			if(chkAlignRotation.Checked)
			{
				// Each combo index adds a quarter turn in radians; for example, index 2 ("+180°")
				// gives π.
				double dAng = cmbAlignRotation.SelectedIndex * Math.PI/2.0 ;
				_pComMgr.IPolySeg.SetRotation(dAng);
			}

			if(cmbBlocks.Text == STR_NO_SELECTION)
			{
				Close();
				return;
			}
			// if we have successfully generated labels, close this form to give
			// user the chance to manipulate data interactively
			Close();
			
			// Execute command
			int hr = _pComMgr.IPolySeg.Go();
		}


		/// <summary>
		/// Copies the shared controls into `_pActiveAttr`. It does nothing when no function is
		/// active or only the placeholder block exists, so the attributes' registry-loaded values
		/// are kept.
		/// </summary>
		private void StoreAttribute()
		{
			if(this._pActiveAttr == null || cmbBlocks.Text == STR_NO_SELECTION)
				return;

			// Store current settings
			if(cmbAttributes.SelectedIndex > 0)
			{
				// Index 0 (placeholder) or -1 (no selection) both store a null `Attr`, which the
				// Ok and validation loops treat as unmapped.
				_pActiveAttr.Attr = cmbAttributes.SelectedItem.ToString();
			}
			else
			{
				_pActiveAttr.Attr = null;
			}
			_pActiveAttr.Value = txtValue.Text;
			_pActiveAttr.Prefix = txtPrefix.Text;
			_pActiveAttr.Suffix = txtSuffix.Text;
			_pActiveAttr.Precision = cmbPrecision.SelectedIndex;
			_pActiveAttr.Sign = cmbSign.SelectedIndex;
			_pActiveAttr.ScaleInt = cmbScale.SelectedIndex;
			_pActiveAttr.SpecialText = txtSpecial.Text;
			
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			_pComMgr.IApp.CallHelp(C123HELP_POLY_SEG);
		}
		#endregion

		private void chkAlignRotation_CheckedChanged(object sender, System.EventArgs e)
		{
			if(chkAlignRotation.Checked)
				cmbAlignRotation.Enabled = true;
			else
				cmbAlignRotation.Enabled = false;
		}

		/// <summary>
		/// The offset boxes are editable only for a real offset type. Types 1 and 3 give all three
		/// deltas, while types 2 and 4 take an absolute Z as the third value.
		/// </summary>
		private void cmbOffsetType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			txtOffset1.Enabled = cmbOffsetType.SelectedIndex != 0;
			txtOffset2.Enabled = cmbOffsetType.SelectedIndex != 0;
			txtOffset3.Enabled = cmbOffsetType.SelectedIndex != 0;
			switch(cmbOffsetType.SelectedIndex)
			{
				// The placeholder type shows the same labels as type 1 so the disabled boxes still
				// carry text.
				case 0:
					lblOffset1.Text = "Delta Station:";
					lblOffset2.Text = "Delta Abstand:";
					lblOffset3.Text = "Delta Z:";
					break;
				case 1:
					lblOffset1.Text = "Delta Station:";
					lblOffset2.Text = "Delta Abstand:";
					lblOffset3.Text = "Delta Z:";
					break;
				case 2:
					lblOffset1.Text = "Delta Station:";
					lblOffset2.Text = "Delta Abstand:";
					lblOffset3.Text = "Z:";
					break;
				case 3:
					lblOffset1.Text = "Delta X:";
					lblOffset2.Text = "Delta Y:";
					lblOffset3.Text = "Delta Z:";
					break;
				case 4:
					lblOffset1.Text = "Delta X:";
					lblOffset2.Text = "Delta Y:";
					lblOffset3.Text = "Z:";
					break;
			}
		}

	}
}
