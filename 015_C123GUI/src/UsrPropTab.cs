/*
 * A Windows Forms control for editing where property markers are drawn along a section. It reads
 * and writes through the section, property and terrain interfaces that `Initialize` takes from the
 * options object, so `Initialize` must run before `DisplayProps` or `StoreProps`. `DisplayProps`
 * loads the draw-rule bit flags, the regular distance, the per-terrain vertex flags and the custom
 * property list into the controls, and `StoreProps` writes them back. While the user edits,
 * `_pCurrentCustomProp` marks the list row whose details fill the edit fields. Every handler that
 * changes the selection first stores those fields into that row, so unsaved input is not lost.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

using Interop.C123YardXRXLib;

namespace C123GUI
{
	public partial class UsrPropTab : UserControl
	{
		/// <summary>
		/// Bit flags combined into the section's `PropDrawRules`. Each is a distinct power of two,
		/// so regular interval plus end of visible range is 1 | 4 = 5.
		/// </summary>
		private const short C123_SECT_PROP_DRAW_REGULAR = 1;
		private const short C123_SECT_PROP_DRAW_START_VISIBLE = 2;
		private const short C123_SECT_PROP_DRAW_END_VISIBLE = 4;
		private const short C123_SECT_PROP_DRAW_QSECT = 8;
		private const short C123_SECT_PROP_DRAW_TERRAIN_EDGES = 16;
		/// <summary>
		/// Reserved height reference names, compared against a property's `HeightRef`. Any other
		/// value is treated as a terrain name by `GetHeightRefText`; the three texts below are
		/// their display strings.
		/// </summary>
		public const string C123_SCPHR_GRADIENT = "*GRADIENT";
		public const string C123_SCPHR_MAXIMUM = "*MAX";
		public const string C123_SCPHR_USER_DEF = "*USER_DEF";
		public const string C123_SCP_GRADIENT_TEXT = "Gradiente";
		public const string C123_SCP_MAXIMUM_TEXT = "Max. Höhe";
		public const string C123_SCP_USER_DEF_TEXT = "Benutzerdefiniert";

		/// <summary>
		/// `_itfProp` and `_itfTerr` work as cursors: `SetProp` or `SetTerrain` chooses which
		/// element the following gets and sets act on, so every access below is preceded by such a
		/// call.
		/// </summary>
		private I123Sect _itfSect;
		private I123SectProp _itfProp;
		private I123SectTerrain _itfTerr;

		/// <summary>
		/// Set by `Initialize`; its `IsLSect` decides whether the cross-section flag can be stored
		/// and whether its checkbox is shown.
		/// </summary>
		private C123SECTOPT _Opt;
		/// <summary>
		/// The custom property row whose values are shown in the edit fields, or null when nothing
		/// is selected. `StoreCustomPropDetails` writes only to this row.
		/// </summary>
		private SectCustomPropItem _pCurrentCustomProp;

		/// <summary>
		/// Combo entry pairing a height reference name with its display text; `ToString` supplies
		/// the text the combo box shows.
		/// </summary>
		private class HeightRefsComboBoxItem
		{
			public string _strName;
			public string _strDescr;

			public override string ToString()
			{
				return _strDescr;
			}
		}

		/// <summary>
		/// A list row that mirrors one custom property. The stored name is used to reselect the
		/// property via `SetProp`, and the row text is the station formatted with `StationFormat`.
		/// </summary>
		private class SectCustomPropItem : ListViewItem
		{
			public UsrPropTab _pPropTab;
			public double _dStation;
			public string _strName;
			private string _strHeightRef;
			private string _strHeightRefText;

			public override string ToString()
			{
				// Determine string that represents an item
				return _dStation.ToString(C123SECTOPT.StationFormat);
			}

			/// <summary>
			/// Setting this recomputes the display text through the owning tab, so `_pPropTab` must
			/// be assigned before `HeightRef` is set.
			/// </summary>
			public string HeightRef
			{
				get
				{
					return _strHeightRef;
				}
				set
				{
					_strHeightRef = value;
					_strHeightRefText = _pPropTab.GetHeightRefText(value);
				}
			}

			public string HeightRefText
			{
				get
				{
					return _strHeightRefText;
				}
			}
		}

		/// <summary>
		/// `_pCurrentCustomProp` starts as null so that no store step runs before a row is
		/// selected.
		/// </summary>
		public UsrPropTab() : base()
		{
			_pCurrentCustomProp = null;
			InitializeComponent();
		}

		// UserControl overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UsrPropTab));
			ttip = new System.Windows.Forms.ToolTip(components);
			btnCustomPropRemove = new System.Windows.Forms.Button();
			btnCustomPropAdd = new System.Windows.Forms.Button();
			txtDescription = new System.Windows.Forms.TextBox();
			lblDescription = new System.Windows.Forms.Label();
			lblHeightReference = new System.Windows.Forms.Label();
			txtStation = new System.Windows.Forms.TextBox();
			lblStation = new System.Windows.Forms.Label();
			cmbHeightReference = new C123ComboBox();
			txtHeight = new System.Windows.Forms.TextBox();
			lblHeight = new System.Windows.Forms.Label();
			chkDrawAtAxis = new System.Windows.Forms.CheckBox();
			btnPickCoords = new System.Windows.Forms.Button();
			cmbRegPropDist = new C123ComboBox();
			lblRegPropDistance = new System.Windows.Forms.Label();
			chkPropAtTerrainEdges = new System.Windows.Forms.CheckBox();
			lstCustomProps = new System.Windows.Forms.ListView();
			hdrPropStation = new System.Windows.Forms.ColumnHeader();
			hdrTerrain = new System.Windows.Forms.ColumnHeader();
			lblCustomProps = new System.Windows.Forms.Label();
			lblPropsAtTerrVertices = new System.Windows.Forms.Label();
			lstPropsAtTerrVertices = new System.Windows.Forms.ListView();
			hdrPropTerrains = new System.Windows.Forms.ColumnHeader();
			chkPropsAtQSects = new System.Windows.Forms.CheckBox();
			chkPropAtEndVisible = new System.Windows.Forms.CheckBox();
			chkPropAtStartVisible = new System.Windows.Forms.CheckBox();
			chkPropsRegular = new System.Windows.Forms.CheckBox();
			SuspendLayout();
			//
			//btnCustomPropRemove
			//
			btnCustomPropRemove.Image = (System.Drawing.Image)resources.GetObject("btnCustomPropRemove.Image");
			btnCustomPropRemove.Location = new System.Drawing.Point(210, 375);
			btnCustomPropRemove.Name = "btnCustomPropRemove";
			btnCustomPropRemove.Size = new System.Drawing.Size(26, 25);
			btnCustomPropRemove.TabIndex = 21;
			ttip.SetToolTip(btnCustomPropRemove, "Löscht die gewählte Stützstelle");
			//
			//btnCustomPropAdd
			//
			btnCustomPropAdd.Image = (System.Drawing.Image)resources.GetObject("btnCustomPropAdd.Image");
			btnCustomPropAdd.Location = new System.Drawing.Point(210, 343);
			btnCustomPropAdd.Name = "btnCustomPropAdd";
			btnCustomPropAdd.Size = new System.Drawing.Size(26, 25);
			btnCustomPropAdd.TabIndex = 20;
			ttip.SetToolTip(btnCustomPropAdd, "Fügt eine neue Stützstelle hinzu");
			//
			//txtDescription
			//
			txtDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			txtDescription.Location = new System.Drawing.Point(309, 275);
			txtDescription.Name = "txtDescription";
			txtDescription.Size = new System.Drawing.Size(101, 20);
			txtDescription.TabIndex = 18;
			txtDescription.Text = "txtDescription";
			ttip.SetToolTip(txtDescription, "Legt die Beschriftung der Stützstelle fest");
			//
			//lblDescription
			//
			lblDescription.BackColor = System.Drawing.SystemColors.Window;
			lblDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			lblDescription.Location = new System.Drawing.Point(210, 275);
			lblDescription.Name = "lblDescription";
			lblDescription.Size = new System.Drawing.Size(100, 20);
			lblDescription.TabIndex = 17;
			lblDescription.Text = "Beschriftung";
			lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			ttip.SetToolTip(lblDescription, "Legt die Beschriftung der Stützstelle fest");
			//
			//lblHeightReference
			//
			lblHeightReference.BackColor = System.Drawing.SystemColors.Window;
			lblHeightReference.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			lblHeightReference.Location = new System.Drawing.Point(210, 224);
			lblHeightReference.Name = "lblHeightReference";
			lblHeightReference.Size = new System.Drawing.Size(100, 21);
			lblHeightReference.TabIndex = 13;
			lblHeightReference.Text = "Höhenbezug";
			lblHeightReference.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			ttip.SetToolTip(lblHeightReference, "Gibt an, aus welcher Geländelinie (bzw. Gradiente) sich die Höhe errechnet");
			//
			//txtStation
			//
			txtStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			txtStation.Location = new System.Drawing.Point(309, 167);
			txtStation.Name = "txtStation";
			txtStation.Size = new System.Drawing.Size(101, 20);
			txtStation.TabIndex = 11;
			txtStation.Text = "txtStation";
			ttip.SetToolTip(txtStation, "Legt die Stationierung der Stützstelle fest");
			//
			//lblStation
			//
			lblStation.BackColor = System.Drawing.SystemColors.Window;
			lblStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			lblStation.Location = new System.Drawing.Point(210, 167);
			lblStation.Name = "lblStation";
			lblStation.Size = new System.Drawing.Size(100, 20);
			lblStation.TabIndex = 10;
			lblStation.Text = "Station";
			lblStation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			ttip.SetToolTip(lblStation, "Legt die Stationierung der Stützstelle fest");
			//
			//cmbHeightReference
			//
			cmbHeightReference.BackColor = System.Drawing.SystemColors.Window;
			cmbHeightReference.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cmbHeightReference.DropDownWidth = 150;
			cmbHeightReference.Enabled2 = true;
			cmbHeightReference.Location = new System.Drawing.Point(309, 224);
			cmbHeightReference.MaxDropDownItems = 12;
			cmbHeightReference.Name = "cmbHeightReference";
			cmbHeightReference.Size = new System.Drawing.Size(101, 21);
			cmbHeightReference.TabIndex = 14;
			ttip.SetToolTip(cmbHeightReference, "Gibt an, aus welcher Geländelinie (bzw. Gradiente) sich die Höhe errechnet");
			//
			//txtHeight
			//
			txtHeight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			txtHeight.Location = new System.Drawing.Point(309, 244);
			txtHeight.Name = "txtHeight";
			txtHeight.Size = new System.Drawing.Size(101, 20);
			txtHeight.TabIndex = 16;
			txtHeight.Text = "txtHeight";
			ttip.SetToolTip(txtHeight, "Legt die Höhe fest, bis zu welcher die Stützstelle gezeichnet wird");
			//
			//lblHeight
			//
			lblHeight.BackColor = System.Drawing.SystemColors.Window;
			lblHeight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			lblHeight.Location = new System.Drawing.Point(210, 244);
			lblHeight.Name = "lblHeight";
			lblHeight.Size = new System.Drawing.Size(100, 20);
			lblHeight.TabIndex = 15;
			lblHeight.Text = "Höhe";
			lblHeight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			ttip.SetToolTip(lblHeight, "Legt die Höhe fest, bis zu welcher die Stützstelle gezeichnet wird");
			//
			//chkDrawAtAxis
			//
			chkDrawAtAxis.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			chkDrawAtAxis.Location = new System.Drawing.Point(215, 299);
			chkDrawAtAxis.Name = "chkDrawAtAxis";
			chkDrawAtAxis.Size = new System.Drawing.Size(200, 24);
			chkDrawAtAxis.TabIndex = 19;
			chkDrawAtAxis.Text = "Stationierung im Lageplan zeichnen";
			ttip.SetToolTip(chkDrawAtAxis, "Legt fest, ob an der Achse die entsprechende Stationierung gezeichnet werden soll");
			//
			//btnPickCoords
			//
			btnPickCoords.Image = (System.Drawing.Image)resources.GetObject("btnPickCoords.Image");
			btnPickCoords.Location = new System.Drawing.Point(384, 190);
			btnPickCoords.Name = "btnPickCoords";
			btnPickCoords.Size = new System.Drawing.Size(26, 25);
			btnPickCoords.TabIndex = 12;
			ttip.SetToolTip(btnPickCoords, "Ändert die Station der Stützstelle durch Auswahl in der Zeichnung");
			//
			//cmbRegPropDist
			//
			cmbRegPropDist.BackColor = System.Drawing.SystemColors.Window;
			cmbRegPropDist.DropDownWidth = 101;
			cmbRegPropDist.Enabled2 = true;
			cmbRegPropDist.Items.AddRange(new object[] {
				"1.0",
				"2.0",
				"5.0",
				"10.0",
				"20.0",
				"50.0",
				"100.0",
				"200.0",
				"500.0",
				"1000.0"
			});
			cmbRegPropDist.Location = new System.Drawing.Point(309, 24);
			cmbRegPropDist.MaxDropDownItems = 12;
			cmbRegPropDist.Name = "cmbRegPropDist";
			cmbRegPropDist.Size = new System.Drawing.Size(101, 21);
			cmbRegPropDist.TabIndex = 4;
			cmbRegPropDist.Text = "10.0";
			ttip.SetToolTip(cmbRegPropDist, "Gibt an, aus welcher Geländelinie (bzw. Gradiente) sich die Höhe errechnet");
			//
			//lblRegPropDistance
			//
			lblRegPropDistance.BackColor = System.Drawing.SystemColors.Window;
			lblRegPropDistance.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			lblRegPropDistance.Location = new System.Drawing.Point(210, 24);
			lblRegPropDistance.Name = "lblRegPropDistance";
			lblRegPropDistance.Size = new System.Drawing.Size(100, 21);
			lblRegPropDistance.TabIndex = 3;
			lblRegPropDistance.Text = "Distanz";
			lblRegPropDistance.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			ttip.SetToolTip(lblRegPropDistance, "Gibt an, aus welcher Geländelinie (bzw. Gradiente) sich die Höhe errechnet");
			//
			//chkPropAtTerrainEdges
			//
			chkPropAtTerrainEdges.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			chkPropAtTerrainEdges.Location = new System.Drawing.Point(215, 91);
			chkPropAtTerrainEdges.Name = "chkPropAtTerrainEdges";
			chkPropAtTerrainEdges.Size = new System.Drawing.Size(184, 24);
			chkPropAtTerrainEdges.TabIndex = 22;
			chkPropAtTerrainEdges.Text = "Anfang/Ende von Geländelinien";
			ttip.SetToolTip(chkPropAtTerrainEdges, "Unabhängig von Einstellungen zu Geländepunkten");
			//
			//lstCustomProps
			//
			lstCustomProps.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				hdrPropStation,
				hdrTerrain
			});
			lstCustomProps.FullRowSelect = true;
			lstCustomProps.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			lstCustomProps.HideSelection = false;
			lstCustomProps.Location = new System.Drawing.Point(0, 167);
			lstCustomProps.MultiSelect = false;
			lstCustomProps.Name = "lstCustomProps";
			lstCustomProps.Size = new System.Drawing.Size(200, 233);
			lstCustomProps.TabIndex = 9;
			lstCustomProps.UseCompatibleStateImageBehavior = false;
			lstCustomProps.View = System.Windows.Forms.View.Details;
			//
			//hdrPropStation
			//
			hdrPropStation.Text = "Station";
			//
			//hdrTerrain
			//
			hdrTerrain.Text = "Höhenbezug";
			hdrTerrain.Width = 136;
			//
			//lblCustomProps
			//
			lblCustomProps.Location = new System.Drawing.Point(0, 150);
			lblCustomProps.Name = "lblCustomProps";
			lblCustomProps.Size = new System.Drawing.Size(200, 16);
			lblCustomProps.TabIndex = 8;
			lblCustomProps.Text = "Benutzerdefinierte Stützstellen";
			//
			//lblPropsAtTerrVertices
			//
			lblPropsAtTerrVertices.Location = new System.Drawing.Point(0, 5);
			lblPropsAtTerrVertices.Name = "lblPropsAtTerrVertices";
			lblPropsAtTerrVertices.Size = new System.Drawing.Size(200, 16);
			lblPropsAtTerrVertices.TabIndex = 0;
			lblPropsAtTerrVertices.Text = "An Geländepunkten";
			//
			//lstPropsAtTerrVertices
			//
			lstPropsAtTerrVertices.CheckBoxes = true;
			lstPropsAtTerrVertices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { hdrPropTerrains });
			lstPropsAtTerrVertices.FullRowSelect = true;
			lstPropsAtTerrVertices.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			lstPropsAtTerrVertices.HideSelection = false;
			lstPropsAtTerrVertices.Location = new System.Drawing.Point(0, 22);
			lstPropsAtTerrVertices.Name = "lstPropsAtTerrVertices";
			lstPropsAtTerrVertices.Size = new System.Drawing.Size(200, 108);
			lstPropsAtTerrVertices.TabIndex = 1;
			lstPropsAtTerrVertices.UseCompatibleStateImageBehavior = false;
			lstPropsAtTerrVertices.View = System.Windows.Forms.View.Details;
			//
			//hdrPropTerrains
			//
			hdrPropTerrains.Text = "Geländelinien";
			hdrPropTerrains.Width = 196;
			//
			//chkPropsAtQSects
			//
			chkPropsAtQSects.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			chkPropsAtQSects.Location = new System.Drawing.Point(215, 112);
			chkPropsAtQSects.Name = "chkPropsAtQSects";
			chkPropsAtQSects.Size = new System.Drawing.Size(104, 24);
			chkPropsAtQSects.TabIndex = 7;
			chkPropsAtQSects.Text = "An Querprofilen";
			//
			//chkPropAtEndVisible
			//
			chkPropAtEndVisible.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			chkPropAtEndVisible.Location = new System.Drawing.Point(215, 70);
			chkPropAtEndVisible.Name = "chkPropAtEndVisible";
			chkPropAtEndVisible.Size = new System.Drawing.Size(156, 24);
			chkPropAtEndVisible.TabIndex = 6;
			chkPropAtEndVisible.Text = "Ende sichtbarer Bereich";
			//
			//chkPropAtStartVisible
			//
			chkPropAtStartVisible.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			chkPropAtStartVisible.Location = new System.Drawing.Point(215, 50);
			chkPropAtStartVisible.Name = "chkPropAtStartVisible";
			chkPropAtStartVisible.Size = new System.Drawing.Size(154, 24);
			chkPropAtStartVisible.TabIndex = 5;
			chkPropAtStartVisible.Text = "Anfang sichtbarer Bereich";
			//
			//chkPropsRegular
			//
			chkPropsRegular.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			chkPropsRegular.Location = new System.Drawing.Point(215, 5);
			chkPropsRegular.Name = "chkPropsRegular";
			chkPropsRegular.Size = new System.Drawing.Size(152, 16);
			chkPropsRegular.TabIndex = 2;
			chkPropsRegular.Text = "Gleichmäßiges Intervall";
			//
			//UsrPropTab
			//
			Controls.Add(chkPropAtTerrainEdges);
			Controls.Add(lblRegPropDistance);
			Controls.Add(cmbRegPropDist);
			Controls.Add(lblPropsAtTerrVertices);
			Controls.Add(lstPropsAtTerrVertices);
			Controls.Add(chkPropsAtQSects);
			Controls.Add(chkPropAtEndVisible);
			Controls.Add(chkPropAtStartVisible);
			Controls.Add(chkPropsRegular);
			Controls.Add(btnPickCoords);
			Controls.Add(chkDrawAtAxis);
			Controls.Add(txtHeight);
			Controls.Add(lblHeight);
			Controls.Add(txtDescription);
			Controls.Add(lblDescription);
			Controls.Add(lblHeightReference);
			Controls.Add(txtStation);
			Controls.Add(lblStation);
			Controls.Add(cmbHeightReference);
			Controls.Add(lblCustomProps);
			Controls.Add(btnCustomPropRemove);
			Controls.Add(btnCustomPropAdd);
			Controls.Add(lstCustomProps);
			Name = "UsrPropTab";
			Size = new System.Drawing.Size(410, 485);
			ResumeLayout(false);
			PerformLayout();
		}
		internal virtual ToolTip ttip {
			get {
				return _ttip;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_ttip = value;
			}
		}

		private ToolTip _ttip;
		/// <summary>
		/// Setters like this one detach the handler from the old control and attach it to the new
		/// one. The designer's assignment therefore wires the event, and removing a freshly created
		/// delegate works because delegates with the same target and method compare equal.
		/// </summary>
		internal virtual Button btnCustomPropRemove {
			get {
				return _btnCustomPropRemove;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler _btnCustomPropRemove_Click = new EventHandler(btnCustomPropRemove_Click);
				if (_btnCustomPropRemove != null) {
					_btnCustomPropRemove.Click -= _btnCustomPropRemove_Click;
				}
				_btnCustomPropRemove = value;
				if (_btnCustomPropRemove != null) {
					_btnCustomPropRemove.Click += _btnCustomPropRemove_Click;
				}
			}
		}

		private Button _btnCustomPropRemove;
		internal virtual Button btnCustomPropAdd {
			get {
				return _btnCustomPropAdd;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler _btnCustomPropAdd_Click = new EventHandler(btnCustomPropAdd_Click);
				if (_btnCustomPropAdd != null) {
					_btnCustomPropAdd.Click -= _btnCustomPropAdd_Click;
				}
				_btnCustomPropAdd = value;
				if (_btnCustomPropAdd != null) {
					_btnCustomPropAdd.Click += _btnCustomPropAdd_Click;
				}
			}
		}

		private Button _btnCustomPropAdd;
		internal virtual ListView lstCustomProps {
			get {
				return _lstCustomProps;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler _lstCustomProps_SelectedIndexChanged = new EventHandler(lstCustomProps_SelectedIndexChanged);
				if (_lstCustomProps != null) {
					_lstCustomProps.SelectedIndexChanged -= _lstCustomProps_SelectedIndexChanged;
				}
				_lstCustomProps = value;
				if (_lstCustomProps != null) {
					_lstCustomProps.SelectedIndexChanged += _lstCustomProps_SelectedIndexChanged;
				}
			}
		}

		private ListView _lstCustomProps;
		internal virtual ColumnHeader hdrPropStation {
			get {
				return _hdrPropStation;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_hdrPropStation = value;
			}
		}

		private ColumnHeader _hdrPropStation;
		internal virtual ColumnHeader hdrTerrain {
			get {
				return _hdrTerrain;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_hdrTerrain = value;
			}
		}

		private ColumnHeader _hdrTerrain;
		internal virtual Label lblCustomProps {
			get {
				return _lblCustomProps;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_lblCustomProps = value;
			}
		}

		private Label _lblCustomProps;
		internal virtual TextBox txtStation {
			get {
				return _txtStation;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_txtStation = value;
			}
		}

		private TextBox _txtStation;
		internal virtual Label lblStation {
			get {
				return _lblStation;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_lblStation = value;
			}
		}

		private Label _lblStation;
		internal virtual Label lblDescription {
			get {
				return _lblDescription;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_lblDescription = value;
			}
		}

		private Label _lblDescription;
		internal virtual Label lblHeightReference {
			get {
				return _lblHeightReference;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_lblHeightReference = value;
			}
		}

		private Label _lblHeightReference;
		internal virtual C123ComboBox cmbHeightReference {
			get {
				return _cmbHeightReference;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler _cmbHeightReference_SelectedIndexChanged = new EventHandler(cmbHeightReference_SelectedIndexChanged);
				if (_cmbHeightReference != null) {
					_cmbHeightReference.SelectedIndexChanged -= _cmbHeightReference_SelectedIndexChanged;
				}
				_cmbHeightReference = value;
				if (_cmbHeightReference != null) {
					_cmbHeightReference.SelectedIndexChanged += _cmbHeightReference_SelectedIndexChanged;
				}
			}
		}

		private C123ComboBox _cmbHeightReference;
		internal virtual TextBox txtHeight {
			get {
				return _txtHeight;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_txtHeight = value;
			}
		}

		private TextBox _txtHeight;
		internal virtual Label lblHeight {
			get {
				return _lblHeight;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_lblHeight = value;
			}
		}

		private Label _lblHeight;
		internal virtual TextBox txtDescription {
			get {
				return _txtDescription;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_txtDescription = value;
			}
		}

		private TextBox _txtDescription;
		internal virtual CheckBox chkDrawAtAxis {
			get {
				return _chkDrawAtAxis;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler _chkDrawAtAxis_CheckedChanged = new EventHandler(chkDrawAtAxis_CheckedChanged);
				if (_chkDrawAtAxis != null) {
					_chkDrawAtAxis.CheckedChanged -= _chkDrawAtAxis_CheckedChanged;
				}
				_chkDrawAtAxis = value;
				if (_chkDrawAtAxis != null) {
					_chkDrawAtAxis.CheckedChanged += _chkDrawAtAxis_CheckedChanged;
				}
			}
		}

		private CheckBox _chkDrawAtAxis;
		internal virtual Button btnPickCoords {
			get {
				return _btnPickCoords;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler _btnPickCoords_Click = new EventHandler(btnPickCoords_Click);
				if (_btnPickCoords != null) {
					_btnPickCoords.Click -= _btnPickCoords_Click;
				}
				_btnPickCoords = value;
				if (_btnPickCoords != null) {
					_btnPickCoords.Click += _btnPickCoords_Click;
				}
			}
		}

		private Button _btnPickCoords;
		internal virtual ListView lstPropsAtTerrVertices {
			get {
				return _lstPropsAtTerrVertices;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_lstPropsAtTerrVertices = value;
			}
		}

		private ListView _lstPropsAtTerrVertices;
		internal virtual ColumnHeader hdrPropTerrains {
			get {
				return _hdrPropTerrains;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_hdrPropTerrains = value;
			}
		}

		private ColumnHeader _hdrPropTerrains;
		internal virtual CheckBox chkPropsAtQSects {
			get {
				return _chkPropsAtQSects;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_chkPropsAtQSects = value;
			}
		}

		private CheckBox _chkPropsAtQSects;
		internal virtual CheckBox chkPropAtEndVisible {
			get {
				return _chkPropAtEndVisible;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_chkPropAtEndVisible = value;
			}
		}

		private CheckBox _chkPropAtEndVisible;
		internal virtual CheckBox chkPropAtStartVisible {
			get {
				return _chkPropAtStartVisible;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_chkPropAtStartVisible = value;
			}
		}

		private CheckBox _chkPropAtStartVisible;
		internal virtual CheckBox chkPropsRegular {
			get {
				return _chkPropsRegular;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler _chkPropsRegular_CheckedChanged = new EventHandler(chkPropsRegular_CheckedChanged);
				if (_chkPropsRegular != null) {
					_chkPropsRegular.CheckedChanged -= _chkPropsRegular_CheckedChanged;
				}
				_chkPropsRegular = value;
				if (_chkPropsRegular != null) {
					_chkPropsRegular.CheckedChanged += _chkPropsRegular_CheckedChanged;
				}
			}
		}

		private CheckBox _chkPropsRegular;
		internal virtual Label lblPropsAtTerrVertices {
			get {
				return _lblPropsAtTerrVertices;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_lblPropsAtTerrVertices = value;
			}
		}

		private Label _lblPropsAtTerrVertices;
		internal virtual C123ComboBox cmbRegPropDist {
			get {
				return _cmbRegPropDist;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_cmbRegPropDist = value;
			}
		}

		private C123ComboBox _cmbRegPropDist;
		internal virtual Label lblRegPropDistance {
			get {
				return _lblRegPropDistance;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_lblRegPropDistance = value;
			}
		}

		private Label _lblRegPropDistance;
		internal virtual CheckBox chkPropAtTerrainEdges {
			get {
				return _chkPropAtTerrainEdges;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_chkPropAtTerrainEdges = value;
			}
		}

		private CheckBox _chkPropAtTerrainEdges;

		/// <summary>
		/// Only copies the options and its three interfaces; nothing is displayed until
		/// `DisplayProps` is called.
		/// </summary>
		public void Initialize(ref C123SECTOPT opt)
		{
			_Opt = opt;
			_itfSect = _Opt.ISect;
			_itfProp = _Opt.IProp;
			_itfTerr = _Opt.ITerr;
		}

		public void StoreProps()
		{
			// Builds the flag word from the checkboxes. For example, regular and terrain edges
			// checked gives 1 | 16 = 17. The first step assigns rather than ORs, which is fine
			// because the value is still 0 at that point.
			int lDrawRules = 0;

			if (chkPropsRegular.Checked)
				lDrawRules = C123_SECT_PROP_DRAW_REGULAR;
			if (chkPropAtStartVisible.Checked)
				lDrawRules = (short)(lDrawRules | C123_SECT_PROP_DRAW_START_VISIBLE);
			if (chkPropAtEndVisible.Checked)
				lDrawRules = (short)(lDrawRules | C123_SECT_PROP_DRAW_END_VISIBLE);
			if (chkPropAtTerrainEdges.Checked)
				lDrawRules = (short)(lDrawRules | C123_SECT_PROP_DRAW_TERRAIN_EDGES);

			// The cross-section bit is set only for an `IsLSect` section. Otherwise it is dropped
			// even if the hidden checkbox still holds a checked state.
			if (_Opt.IsLSect & chkPropsAtQSects.Checked) {
				lDrawRules = lDrawRules | C123_SECT_PROP_DRAW_QSECT;
			}

			_itfSect.PropDrawRules = (short)lDrawRules;
			// Non-numeric text leaves the section's previous regular distance unchanged.
			if (Information.IsNumeric(cmbRegPropDist.Text))
				_itfSect.PropRegularDistance = Conversions.ToDouble(cmbRegPropDist.Text);

			// Store properties of the property positions at terrain vertices:
			foreach (ListViewItem itm in lstPropsAtTerrVertices.Items) {
				//Select the corresponding terrain:
				_itfTerr.SetTerrain(Conversions.ToString(itm.Tag));

				//Store properties off this terrain:
				// If the item is checked, activate property drawling:
				if (itm.Checked)
					_itfTerr.DrawPropsAtVertices = 1;
				else {
					// If the item is unchecked, de-activate drawling for this terrain:
					_itfTerr.DrawPropsAtVertices = 0;
				}
			}
			// Pending edits in the custom property fields are saved along with the rest.
			StoreCustomPropDetails();
		}

		/// <summary>
		/// Erases the property in the section only; the list still holds the row until the caller
		/// rebuilds it, as the remove button handler does.
		/// </summary>
		public void RemoveCustomProp()
		{
			if (_pCurrentCustomProp == null)
				return;
			_itfSect.EraseCustomProp(_pCurrentCustomProp._strName);
		}

		/// <summary>
		/// Saves the fields first, because adding rebuilds the list and resets
		/// `_pCurrentCustomProp`, which would discard unsaved input.
		/// </summary>
		private void btnCustomPropAdd_Click(object sender, EventArgs e)
		{
			StoreCustomPropDetails();
			AddCustomProp();
		}

		/// <summary>
		/// After erasing, the list is rebuilt with no selection, which clears and disables the
		/// detail fields.
		/// </summary>
		private void btnCustomPropRemove_Click(object sender, EventArgs e)
		{
			RemoveCustomProp();
			DisplayCustomProps(null);
		}

		/// <summary>
		/// Saves typed edits before picking, so the pick only replaces the station and
		/// `SelectStation` can store again.
		/// </summary>
		private void btnPickCoords_Click(object sender, EventArgs e)
		{
			StoreCustomPropDetails();
			SelectStation();
		}

		/// <summary>
		/// When this runs, `_pCurrentCustomProp` still points to the previously shown row, so its
		/// fields are saved before the new selection is read. If the ListView raises one event for
		/// the deselection and another for the selection, the second store finds null and returns
		/// early.
		/// </summary>
		private void lstCustomProps_SelectedIndexChanged(object sender, EventArgs e)
		{
			StoreCustomPropDetails();
			DisplayCustomPropDetails();
		}

		private void chkPropsRegular_CheckedChanged(object sender, EventArgs e)
		{
			// The distance combo is usable only while the regular interval is enabled.
			cmbRegPropDist.Enabled = chkPropsRegular.Checked;
			cmbRegPropDist.BackColor = System.Drawing.SystemColors.Window;
		}

		private void cmbHeightReference_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The height box is editable only for the user-defined reference; other references
			// give the height on their own.
			HeightRefsComboBoxItem pHeightRef = (HeightRefsComboBoxItem)cmbHeightReference.SelectedItem;
			if (pHeightRef == null)
				return;
			// User definition of the height reference enables the corresponding textbox
			// for editing:
			txtHeight.Enabled = pHeightRef._strName == C123_SCPHR_USER_DEF;
			txtHeight.BackColor = System.Drawing.SystemColors.Window;
		}

		private void chkDrawAtAxis_CheckedChanged(object sender, EventArgs e)
		{
			// Nothing to be done here.
		}
		/// <summary>Shows the active section's property rules, the terrains' vertex flags and the custom properties.</summary>
		public void DisplayProps()
		{
			// Decodes the flag word. For example, rules 6 = 2 | 4 check the start and end of the
			// visible range and leave regular unchecked.
			short rules = _itfSect.PropDrawRules;
			chkPropsRegular.Checked = (rules & C123_SECT_PROP_DRAW_REGULAR) != 0;
			chkPropAtStartVisible.Checked = (rules & C123_SECT_PROP_DRAW_START_VISIBLE) != 0;
			chkPropAtEndVisible.Checked = (rules & C123_SECT_PROP_DRAW_END_VISIBLE) != 0;
			chkPropAtTerrainEdges.Checked = (rules & C123_SECT_PROP_DRAW_TERRAIN_EDGES) != 0;
			// Hidden for other sections, but its checked state still mirrors the bit, so
			// `StoreProps` can filter it by `IsLSect`.
			chkPropsAtQSects.Visible = _Opt.IsLSect;
			chkPropsAtQSects.Checked = (rules & C123_SECT_PROP_DRAW_QSECT) != 0;
			cmbRegPropDist.Text = _itfSect.PropRegularDistance.ToString();
			cmbRegPropDist.Enabled = chkPropsRegular.Checked;
			lstPropsAtTerrVertices.Items.Clear();
			// The combo is rebuilt in a fixed order: gradient, maximum, one entry per terrain,
			// then user-defined.
			cmbHeightReference.Items.Clear();
			cmbHeightReference.Items.Add(new HeightRefsComboBoxItem { _strName = C123_SCPHR_GRADIENT, _strDescr = C123_SCP_GRADIENT_TEXT });
			cmbHeightReference.Items.Add(new HeightRefsComboBoxItem { _strName = C123_SCPHR_MAXIMUM, _strDescr = C123_SCP_MAXIMUM_TEXT });
			// Each terrain is selected by name before its description and vertex flag are read.
			// `Tag` keeps the name so `StoreProps` can select the same terrain again.
			foreach (string sName in (string[])_itfSect.GetTerrains())
			{
				_itfTerr.SetTerrain(sName);
				var itm = new ListViewItem(_itfTerr.Description);
				itm.Tag = sName;
				itm.Checked = _itfTerr.DrawPropsAtVertices != 0;
				lstPropsAtTerrVertices.Items.Add(itm);
				cmbHeightReference.Items.Add(new HeightRefsComboBoxItem { _strName = sName, _strDescr = _itfTerr.Description });
			}
			cmbHeightReference.Items.Add(new HeightRefsComboBoxItem { _strName = C123_SCPHR_USER_DEF, _strDescr = C123_SCP_USER_DEF_TEXT });
			// Any unsaved field input is dropped here; the display reloads everything from the
			// section.
			_pCurrentCustomProp = null;
			DisplayCustomProps(null);
		}

		/// <summary>Lists the custom properties by station and selects the named one.</summary>
		private void DisplayCustomProps(string strSelName)
		{
			// The current row is cleared before refilling, so a store triggered during the fill
			// cannot write into a removed row. If selecting a row raises `SelectedIndexChanged`,
			// the handler's store step returns early.
			lstCustomProps.Items.Clear();
			_pCurrentCustomProp = null;
			foreach (string sName in (string[])_itfSect.GetCustomProps())
			{
				_itfProp.SetProp(sName);
				// `_pPropTab` is set in the initializer before `HeightRef` is assigned on the next
				// line, because that setter calls `GetHeightRefText` on it.
				var itm = new SectCustomPropItem { _pPropTab = this, _strName = sName, _dStation = _itfProp.Station };
				itm.HeightRef = _itfProp.HeightRef;
				itm.Text = itm.ToString();
				itm.SubItems.Add(itm.HeightRefText);
				lstCustomProps.Items.Add(itm);
				// A null `strSelName` matches no name, so nothing is selected and the details end
				// up cleared.
				if (sName == strSelName)
					itm.Selected = true;
			}
			DisplayCustomPropDetails();
		}

		/// <summary>Shows the selected custom property (station, height reference, height, text, drawn at the axis).</summary>
		private void DisplayCustomPropDetails()
		{
			// The list is single-select, so the count is 0 or 1.
			_pCurrentCustomProp = lstCustomProps.SelectedItems.Count == 1 ? (SectCustomPropItem)lstCustomProps.SelectedItems[0] : null;
			bool bEnable = _pCurrentCustomProp != null;
			txtStation.Enabled = bEnable;
			cmbHeightReference.Enabled = bEnable;
			txtDescription.Enabled = bEnable;
			chkDrawAtAxis.Enabled = bEnable;
			btnPickCoords.Enabled = bEnable;
			btnCustomPropRemove.Enabled = bEnable;
			// With nothing selected, all fields are cleared and disabled. The height box is
			// disabled here because the combo handler will not run.
			if (!bEnable)
			{
				txtStation.Text = "";
				txtHeight.Text = "";
				txtDescription.Text = "";
				txtHeight.Enabled = false;
				return;
			}
			// Selects the property before its values are read.
			_itfProp.SetProp(_pCurrentCustomProp._strName);
			txtStation.Text = _itfProp.Station.ToString(C123SECTOPT.StationFormat);
			txtDescription.Text = _itfProp.Text;
			txtHeight.Text = _itfProp.Height.ToString(C123SECTOPT.CoordFormat);
			chkDrawAtAxis.Checked = _itfProp.DrawAtAxis != 0;
			// Choosing the matching combo entry raises the combo's `SelectedIndexChanged` event,
			// which enables the height box only for the user-defined reference. If no entry
			// matches, the previous selection stays.
			foreach (HeightRefsComboBoxItem o in cmbHeightReference.Items)
				if (o._strName == _itfProp.HeightRef)
					cmbHeightReference.SelectedItem = o;
		}

		/// <summary>Writes the fields back to the custom property shown, and its list entry.</summary>
		private void StoreCustomPropDetails()
		{
			// Nothing to store when no row is selected.
			if (_pCurrentCustomProp == null)
				return;
			_itfProp.SetProp(_pCurrentCustomProp._strName);
			_itfProp.Station = Conversions.ToDouble(txtStation.Text);
			_itfProp.Text = txtDescription.Text;
			var pHeightRef = (HeightRefsComboBoxItem)cmbHeightReference.SelectedItem;
			if (pHeightRef != null)
				_itfProp.HeightRef = pHeightRef._strName;
			// The height is written only for a user-defined reference; for other references the
			// stored height is left as it is.
			if (_itfProp.HeightRef == C123_SCPHR_USER_DEF)
				_itfProp.Height = Conversions.ToDouble(txtHeight.Text);
			_itfProp.DrawAtAxis = chkDrawAtAxis.Checked ? 1 : 0;
			// The row is refreshed from the values read back, so a station of 12.5 shows as 12.5
			// formatted with `StationFormat`, and the second column gets the reference text.
			_pCurrentCustomProp._dStation = _itfProp.Station;
			_pCurrentCustomProp.HeightRef = _itfProp.HeightRef;
			_pCurrentCustomProp.Text = _pCurrentCustomProp.ToString();
			_pCurrentCustomProp.SubItems[1].Text = _pCurrentCustomProp.HeightRefText;
		}

		/// <summary>A new custom property at the start of the visible range, selected for editing.</summary>
		private void AddCustomProp()
		{
			// The new property is placed at the start of the visible range. Its returned name is
			// used to select it once the list is rebuilt.
			string sName = _itfSect.AddCustomProp(_itfSect.VisibleStartStation);
			DisplayCustomProps(sName);
		}

		/// <summary>The selected custom property takes the station picked in the drawing.</summary>
		private void SelectStation()
		{
			double dStation;
			// A zero return from `PickStation` leaves the fields and the property unchanged. The
			// control's handle is passed as the owner window.
			if (_pCurrentCustomProp == null || _itfSect.PickStation(Handle, out dStation) == 0)
				return;
			// Writes the picked station into the field, then stores it so the property and its
			// list row both take it.
			txtStation.Text = dStation.ToString(C123SECTOPT.StationFormat);
			StoreCustomPropDetails();
		}

		/// <summary>The text shown for a height reference: the special ones by name, a terrain by its description.</summary>
		public string GetHeightRefText(string strHeightRef)
		{
			// Reserved names map to fixed texts, so "*MAX" gives "Max. Höhe".
			switch (strHeightRef)
			{
				case C123_SCPHR_GRADIENT: return C123_SCP_GRADIENT_TEXT;
				case C123_SCPHR_MAXIMUM: return C123_SCP_MAXIMUM_TEXT;
				case C123_SCPHR_USER_DEF: return C123_SCP_USER_DEF_TEXT;
			}
			// A name that is neither reserved nor a terrain of the section is shown unchanged.
			// Checking first avoids calling `SetTerrain` with an unknown name.
			if (System.Array.IndexOf((string[])_itfSect.GetTerrains(), strHeightRef) < 0)
				return strHeightRef;
			_itfTerr.SetTerrain(strHeightRef);
			return _itfTerr.Description;
		}
	}
}
