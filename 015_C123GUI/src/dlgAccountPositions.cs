/*
 * Lists the billing positions held in the C123Elling object, lets the user add, edit and delete
 * them, and exports quantities to text files. Initialize must supply the elling, the axis-data
 * interface and the option object before the form loads, because Load fills the list from
 * _Elling._aAccountPos and restores the window bounds through _Opt. Every change goes through the
 * axis-data interface, after which _Elling.RebuildAll and UpdateDisplay refresh the list from the
 * rebuilt data. Both export handlers take quantities from the same objects and write them line by
 * line with a StreamWriter.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

using Interop.C123YardXRXLib;
namespace C123GUI
{

public partial class dlgAccountPositions : Form
{
	public dlgAccountPositions() : base()
	{
		// Load is subscribed before InitializeComponent, but it only fires when the form is shown,
		// so the controls exist by then.
		Load += dlgAccountPositions_Load;
		 		 
		InitializeComponent();
	}

	private C123Elling _Elling;
	private I123AxisData _itf123AxData;
	private C123SECTOPT _Opt;

	/// <summary>
	/// Keys under which RestoreLocation reads and StoreLocation writes the window position and
	/// size.
	/// </summary>
	private const string FORM_POS_X = "AccPosPosX";
	private const string FORM_POS_Y = "AccPosPosY";
	private const string FORM_SIZE_X = "AccPosSizeX";
	private const string FORM_SIZE_Y = "AccPosSizeY";

	/// <summary>
	/// File extension, filter, title and default name for the two REB formats; the 23.003
	/// extension, filter and title are assigned to SaveFileDialog1 in InitializeComponent.
	/// </summary>
	public const string C123_REB_21003_EXT = "REB";
	public const string C123_REB_21003_FILTER = "REB Dateien|*.REB|Alle Dateien|*.*";
	public const string C123_REB_21003_TITLE = "REB-VB 21.003/21.013/21.033 exportieren";
	public const string C123_REB_21003_FILENAME = "Projektname.REB";

	public const string C123_REB_23003_EXT = "D11";
	public const string C123_REB_23003_FILTER = "DA11 Dateien|*.D11|Alle Dateien|*.*";
	public const string C123_REB_23003_TITLE = "DA11 exportieren";
	public const string C123_REB_23003_FILENAME = "Projektname.D11";


	private IContainer components;

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
				components.Dispose();
		}
		base.Dispose(disposing);
	}

	
	private Button _btnExportDA11;

	internal virtual Button btnExportDA11
	{
		get
		{
			return _btnExportDA11;
		}

		// Synchronized locks the instance for the set. The setter moves btnExportDA11_Click from
		// the old button to the new one, so replacing the control keeps a single handler wired,
		// and the other wired setters follow the same pattern.
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler handler = btnExportDA11_Click;
			if (_btnExportDA11 != null)
			{
				_btnExportDA11.Click -= handler;
			}
			_btnExportDA11 = value;
			if (_btnExportDA11 != null)
			{
				_btnExportDA11.Click += handler;
			}
		}
	}

	private Button _btnOk;

	internal virtual Button btnOk
	{
		get
		{
			return _btnOk;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler handler = btnOk_Click;
			if (_btnOk != null)
			{
				_btnOk.Click -= handler;
			}
			_btnOk = value;
			if (_btnOk != null)
			{
				_btnOk.Click += handler;
			}
		}
	}

	private Button _btnDelete;

	internal virtual Button btnDelete
	{
		get
		{
			return _btnDelete;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler handler = btnDelete_Click;
			if (_btnDelete != null)
			{
				_btnDelete.Click -= handler;
			}
			_btnDelete = value;
			if (_btnDelete != null)
			{
				_btnDelete.Click += handler;
			}
		}
	}

	private Button _btnEdit;

	internal virtual Button btnEdit
	{
		get
		{
			return _btnEdit;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler handler = btnEdit_Click;
			if (_btnEdit != null)
			{
				_btnEdit.Click -= handler;
			}
			_btnEdit = value;
			if (_btnEdit != null)
			{
				_btnEdit.Click += handler;
			}
		}
	}

	private Button _btnNew;

	internal virtual Button btnNew
	{
		get
		{
			return _btnNew;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler handler = btnNew_Click;
			if (_btnNew != null)
			{
				_btnNew.Click -= handler;
			}
			_btnNew = value;
			if (_btnNew != null)
			{
				_btnNew.Click += handler;
			}
		}
	}

	private ListView _lstAccountPos;

	internal virtual ListView lstAccountPos
	{
		get
		{
			return _lstAccountPos;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler handler = lstAccountPos_SelectedIndexChanged;
			if (_lstAccountPos != null)
			{
				_lstAccountPos.SelectedIndexChanged -= handler;
			}
			_lstAccountPos = value;
			if (_lstAccountPos != null)
			{
				_lstAccountPos.SelectedIndexChanged += handler;
			}
		}
	}

	private ColumnHeader _ColumnHeader1;

	internal virtual ColumnHeader ColumnHeader1
	{
		get
		{
			return _ColumnHeader1;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_ColumnHeader1 = value;
		}
	}

	private ColumnHeader _ColumnHeader2;

	internal virtual ColumnHeader ColumnHeader2
	{
		get
		{
			return _ColumnHeader2;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_ColumnHeader2 = value;
		}
	}

	private ColumnHeader _ColumnHeader3;

	internal virtual ColumnHeader ColumnHeader3
	{
		get
		{
			return _ColumnHeader3;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_ColumnHeader3 = value;
		}
	}

	private ColumnHeader _ColumnHeader4;

	internal virtual ColumnHeader ColumnHeader4
	{
		get
		{
			return _ColumnHeader4;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_ColumnHeader4 = value;
		}
	}

	private SaveFileDialog _SaveFileDialog1;

	internal virtual SaveFileDialog SaveFileDialog1
	{
		get
		{
			return _SaveFileDialog1;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_SaveFileDialog1 = value;
		}
	}

	private Button _btnREB21003;

	internal virtual Button btnREB21003
	{
		get
		{
			return _btnREB21003;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler handler = btnREB21003_Click;
			if (_btnREB21003 != null)
			{
				_btnREB21003.Click -= handler;
			}
			_btnREB21003 = value;
			if (_btnREB21003 != null)
			{
				_btnREB21003.Click += handler;
			}
		}
	}

	private Button _btnGAEB;

	internal virtual Button btnGAEB
	{
		get
		{
			return _btnGAEB;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler handler = btnGAEB_Click;
			if (_btnGAEB != null)
			{
				_btnGAEB.Click -= handler;
			}
			_btnGAEB = value;
			if (_btnGAEB != null)
			{
				_btnGAEB.Click += handler;
			}
		}
	}

	private ToolTip _ttip;

	internal virtual ToolTip ttip
	{
		get
		{
			return _ttip;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_ttip = value;
		}
	}


	[DebuggerStepThrough()]
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(dlgAccountPositions));
		this.btnExportDA11 = new System.Windows.Forms.Button();
		this.btnOk = new System.Windows.Forms.Button();
		this.btnDelete = new System.Windows.Forms.Button();
		this.btnEdit = new System.Windows.Forms.Button();
		this.btnNew = new System.Windows.Forms.Button();
		this.lstAccountPos = new System.Windows.Forms.ListView();
		this.ColumnHeader1 = new System.Windows.Forms.ColumnHeader();
		this.ColumnHeader2 = new System.Windows.Forms.ColumnHeader();
		this.ColumnHeader3 = new System.Windows.Forms.ColumnHeader();
		this.ColumnHeader4 = new System.Windows.Forms.ColumnHeader();
		this.btnREB21003 = new System.Windows.Forms.Button();
		this.SaveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
		this.btnGAEB = new System.Windows.Forms.Button();
		this.ttip = new System.Windows.Forms.ToolTip(this.components);
		this.SuspendLayout();
		
		btnExportDA11.Anchor = (AnchorStyles) (AnchorStyles.Top | AnchorStyles.Right);
		btnExportDA11.Location = new System.Drawing.Point(422, 76);
		btnExportDA11.Name = "btnExportDA11";
		btnExportDA11.TabIndex = 21;
		btnExportDA11.Text = "REB 23.003";
		ttip.SetToolTip(btnExportDA11, "Speichert die Summen nach REB-VB 23.003 in eine Datei (DA11)");

		btnOk.Anchor = (AnchorStyles) (AnchorStyles.Top | AnchorStyles.Right);
		btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
		btnOk.Location = new System.Drawing.Point(422, 12);
		btnOk.Name = "btnOk";
		btnOk.TabIndex = 20;
		btnOk.Text = "Schließen";
		ttip.SetToolTip(btnOk, "Schließt den Dialog");

		btnDelete.Anchor = (AnchorStyles) (AnchorStyles.Bottom | AnchorStyles.Right);
		btnDelete.Image = (System.Drawing.Image) resources.GetObject("btnDelete.Image");
		btnDelete.Location = new System.Drawing.Point(416, 256);
		btnDelete.Name = "btnDelete";
		btnDelete.Size = new System.Drawing.Size(26, 25);
		btnDelete.TabIndex = 24;
		ttip.SetToolTip(btnDelete, "Löscht die gewählte Abrechnungsposition");

		btnEdit.Anchor = (AnchorStyles) (AnchorStyles.Bottom | AnchorStyles.Right);
		btnEdit.Image = (System.Drawing.Image) resources.GetObject("btnEdit.Image");
		btnEdit.Location = new System.Drawing.Point(416, 224);
		btnEdit.Name = "btnEdit";
		btnEdit.Size = new System.Drawing.Size(26, 25);
		btnEdit.TabIndex = 23;
		ttip.SetToolTip(btnEdit, "Bearbeitet die gewählte Abrechnungsposition");

		btnNew.Anchor = (AnchorStyles) (AnchorStyles.Bottom | AnchorStyles.Right);
		btnNew.Image = (System.Drawing.Image) resources.GetObject("btnNew.Image");
		btnNew.Location = new System.Drawing.Point(416, 193);
		btnNew.Name = "btnNew";
		btnNew.Size = new System.Drawing.Size(26, 25);
		btnNew.TabIndex = 25;
		ttip.SetToolTip(btnNew, "Fügt eine neue Abrechnungsposition hinzu");

		lstAccountPos.Anchor = (AnchorStyles) (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
		lstAccountPos.AutoArrange = false;
		lstAccountPos.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]{this.ColumnHeader1, this.ColumnHeader2, this.ColumnHeader3, this.ColumnHeader4});
		lstAccountPos.FullRowSelect = true;
		lstAccountPos.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
		lstAccountPos.HideSelection = false;
		lstAccountPos.Location = new System.Drawing.Point(0, 2);
		lstAccountPos.MultiSelect = false;
		lstAccountPos.Name = "lstAccountPos";
		lstAccountPos.Size = new System.Drawing.Size(410, 284);
		lstAccountPos.TabIndex = 26;
		lstAccountPos.View = System.Windows.Forms.View.Details;

		ColumnHeader1.Width = 58;
		ColumnHeader2.Width = 277;
		ColumnHeader3.Width = 10;
		btnREB21003.Anchor = (AnchorStyles) (AnchorStyles.Top | AnchorStyles.Right);
		btnREB21003.Location = new System.Drawing.Point(421, 44);
		btnREB21003.Name = "btnREB21003";
		btnREB21003.TabIndex = 27;
		btnREB21003.Text = "REB 21.0xx";
		ttip.SetToolTip(btnREB21003, "Speichert das Berechnungsprotokoll nach REB-VB 21.003/21.013/21.033 in eine Datei");

		SaveFileDialog1.DefaultExt = C123_REB_23003_EXT;
		SaveFileDialog1.FileName = "ProjektName";
		SaveFileDialog1.Filter = C123_REB_23003_FILTER;
		SaveFileDialog1.Title = C123_REB_23003_TITLE;

		btnGAEB.Anchor = (AnchorStyles) (AnchorStyles.Top | AnchorStyles.Right);
		btnGAEB.Enabled = false;
		btnGAEB.Location = new System.Drawing.Point(421, 108);
		btnGAEB.Name = "btnGAEB";
		btnGAEB.TabIndex = 28;
		btnGAEB.Text = "GAEB";
		btnGAEB.Visible = false;

		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.ClientSize = new System.Drawing.Size(508, 286);
		this.Controls.AddRange(new System.Windows.Forms.Control[]{this.btnGAEB, this.btnREB21003, this.lstAccountPos, this.btnNew, this.btnDelete, this.btnEdit, this.btnExportDA11, this.btnOk});
		this.Icon = (System.Drawing.Icon) resources.GetObject("$this.Icon");
		this.MinimumSize = new System.Drawing.Size(300, 200);
		this.Name = "dlgAccountPositions";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Übersicht der Positionen";
		this.ResumeLayout(false);
	}

	
	/// <summary>
	/// Must run before the form is shown, because Load, the click handlers and both exports read
	/// these three fields.
	/// </summary>
	public void Initialize(ref C123Elling elling, ref I123AxisData itfAxData, ref C123SECTOPT opt)
	{
		this._Elling = elling;
		this._itf123AxData = itfAxData;
		this._Opt = opt;
	}

	private void dlgAccountPositions_Load(object sender, EventArgs e)
	{
		// Nothing is selected when the form opens, so edit and delete start disabled until
		// SelectedIndexChanged finds a position row.
		this.btnEdit.Enabled = false;
		this.btnDelete.Enabled = false;
		UpdateDisplay();
		RestoreLocation();
	}
	
	
	/// <summary>
	/// Clears the list, then lets each entry of _Elling._aAccountPos add its own rows by calling
	/// MakeListViewEntries through late binding with the list view as argument. The member is
	/// resolved at run time, so an element without it throws only when reached.
	/// </summary>
	public void UpdateDisplay()
	{
		this.lstAccountPos.Items.Clear();
		ArrayList aAccountPos = _Elling._aAccountPos;
		int last = aAccountPos.Count - 1;
		for (int n = 0; n <= last; n++)
		{
			object[] args = new object[]{this.lstAccountPos};
			// copyBack lets LateCall report whether the argument came back by reference; when it
			// did, the returned list view is stored through the property setter, which rewires
			// SelectedIndexChanged.
			bool[] copyBack = new bool[]{true};
			NewLateBinding.LateCall(aAccountPos[n], null, "MakeListViewEntries", args, null, null, copyBack, true);
			if (!copyBack[0])
			{
				continue;
			}
			this.lstAccountPos = (ListView)Conversions.ChangeType(args[0], typeof(ListView));
		}
	}

	
	/// <summary>
	/// Applies the four stored integers in a single SetDesktopBounds call, after UpdateDisplay in
	/// Load.
	/// </summary>
	private void RestoreLocation()
	{
		string strKey = FORM_POS_X;
		int intXPos = _Opt.Defaults.Int(ref strKey);
		strKey = FORM_POS_Y;
		int intYPos = _Opt.Defaults.Int(ref strKey);
		strKey = FORM_SIZE_X;
		int intXSize = _Opt.Defaults.Int(ref strKey);
		strKey = FORM_SIZE_Y;
		int intYSize = _Opt.Defaults.Int(ref strKey);
		SetDesktopBounds(intXPos, intYPos, intXSize, intYSize);
	}
	
	
	/// <summary>
	/// Stores DesktopLocation and the outer Width and Height, the same values RestoreLocation
	/// passes back. It is called only from the Close button, so closing the window another way
	/// stores nothing.
	/// </summary>
	private void StoreLocation()
	{
		string strKey = FORM_POS_X;
		_Opt.Defaults.SetRegInteger(ref strKey, DesktopLocation.X);
		strKey = FORM_POS_Y;
		_Opt.Defaults.SetRegInteger(ref strKey, DesktopLocation.Y);
		strKey = FORM_SIZE_X;
		_Opt.Defaults.SetRegInteger(ref strKey, Width);
		strKey = FORM_SIZE_Y;
		_Opt.Defaults.SetRegInteger(ref strKey, Height);
	}

	
	/// <summary>
	/// Sets the elling and axis-data references like Initialize but leaves _Opt as it was, so Load
	/// still needs an option object set by Initialize.
	/// </summary>
	public void Init__(ref C123Elling elling, ref I123AxisData itfAxData)
	{
		_Elling = elling;
		_itf123AxData = itfAxData;
	}
	
	/// <summary>
	/// Starts the edit dialog with empty strings. On OK the position is added, then RebuildAll runs
	/// before UpdateDisplay so the list shows the rebuilt positions.
	/// </summary>
	private void btnNew_Click(object sender, EventArgs e)
	{
		string strPosNr = "";
		string strDescr = "";
		var dlg = new dlgAccountEdit();
		if (dlg.Execute(ref strPosNr, ref strDescr))
		{
			this._itf123AxData.AddAccountPosition(strPosNr, strDescr);
			this._Elling.RebuildAll();
			this.UpdateDisplay();
		}
	}

	/// <summary>
	/// btnOk also carries DialogResult OK, so the form closes after the bounds are stored.
	/// </summary>
	private void btnOk_Click(object sender, EventArgs e)
	{
		StoreLocation();
	}

	private void btnGAEB_Click(object sender, EventArgs e)
	{
	}
	private C123AccountPos SelectedPos()
	{
		// Returns the row's Tag as a position only when exactly one row is selected; no selection
		// or a row tagged with another type gives null.
		return lstAccountPos.SelectedItems.Count == 1 ? lstAccountPos.SelectedItems[0].Tag as C123AccountPos : null;
	}

	/// <summary>Edit and delete act on a selected position row (not on its area-type rows).</summary>
	private void lstAccountPos_SelectedIndexChanged(object sender, EventArgs e)
	{
		this.btnEdit.Enabled = SelectedPos() != null;
		this.btnDelete.Enabled = SelectedPos() != null;
	}

	private void btnEdit_Click(object sender, EventArgs e)
	{
		C123AccountPos pos = SelectedPos();
		if (pos == null)
			return;
		// The old number stays in pos._strPosNr and is passed as the key, so SetAccountPosition
		// can renumber the position as well as change its text.
		string strPosNr = pos._strPosNr;
		string strDescr = pos._strDescription;
		if (new dlgAccountEdit().Execute(ref strPosNr, ref strDescr))
		{
			this._itf123AxData.SetAccountPosition(pos._strPosNr, strPosNr, strDescr);
			this._Elling.RebuildAll();
			this.UpdateDisplay();
		}
	}

	/// <summary>Deletes the position; its area types are then billed under none.</summary>
	private void btnDelete_Click(object sender, EventArgs e)
	{
		C123AccountPos pos = SelectedPos();
		if (pos == null)
			return;
		this._itf123AxData.RemoveAccountPosition(pos._strPosNr);
		this._Elling.RebuildAll();
		this.UpdateDisplay();
	}

	/// <summary>
	/// Writes the positions' quantities as a REB 23.003 DA11 file: one record a position, the
	/// quantity in thousandths, numbered by page and letter (A-Z without I, J, O, S, U) from page 1.
	/// </summary>
	private void btnExportDA11_Click(object sender, EventArgs e)
	{
		// Uses a fresh dialog with its own lower-case filter rather than SaveFileDialog1, and
		// disposes it after the export.
		using (var dlg = new SaveFileDialog { Filter = "DA11 Dateien|*.d11|Alle Dateien|*.*" })
		{
			if (dlg.ShowDialog() != DialogResult.OK)
				return;
			// The string has 21 letters, so n=0 gives page 0001 letter A, n=20 gives 0001Z and
			// n=21 wraps to 0002A.
			const string letters = "ABCDEFGHKLMNPQRTVWXYZ";
			int n = 0;
			using (var w = new System.IO.StreamWriter(dlg.FileName))
			{
				foreach (C123AccountPos pos in _Elling._aAccountPos)
				{
					// Sums every area type billed under this position and negates those with
					// _bNegative. For example, sums of 10.5 and 2.25 with the second one negative
					// give 8.25, written as 8250.
					double sum = 0;
					foreach (C123AreaType t in _Elling._aAreaTypes)
						if (t._strAccountPos == pos._strPosNr)
							sum += _itf123AxData.GetAreaTypeSum(t._strName) * (t._bNegative ? -1 : 1);
					// Fixed-width record: "11", the position number right-aligned in 8 characters,
					// a constant Z field, the thousandths right-aligned in 9, then a four-digit
					// page, the letter and "0". Math.Round rounds halves to even.
					w.WriteLine("11" + pos._strPosNr.PadLeft(8) + "  Z                  " + Math.Round(sum * 1000).ToString().PadLeft(9) + "=                            " + (n / letters.Length + 1).ToString("0000") + letters[n % letters.Length] + "0");
					n++;
				}
			}
		}
	}

	/// <summary>Writes the quantity lists (REB 21.0xx) as text: per area type each cross section's station and area, then the sum.</summary>
	private void btnREB21003_Click(object sender, EventArgs e)
	{
		using (var dlg = new SaveFileDialog { Filter = "Text Dateien|*.txt|Alle Dateien|*.*" })
		{
			if (dlg.ShowDialog() != DialogResult.OK)
				return;
			using (var w = new System.IO.StreamWriter(dlg.FileName))
			{
				foreach (C123AreaType t in _Elling._aAreaTypes)
				{
					// Writes one tab-separated header per area type, then one line for each cross
					// section that has this area, then a sum line.
					w.WriteLine(t._strName + "\t" + t._strDescription + "\t" + t._strAccountPos);
					foreach (C123EllingQSectBase qs in _Elling._aQSects)
						if (qs.HasArea(t._strName))
						{
							var item = new ListViewItem("");
							// The active area is set before each CalculateResults call, and the
							// fourth column of the filled item is written as the area.
							// _pActiveArea keeps the last type set here after the export.
							_Elling._pActiveArea = t;
							qs.CalculateResults(item, null);
							w.WriteLine("\t" + qs.GetStation().ToString("#0.000") + "\t" + item.SubItems[3].Text);
						}
					// The sum line is taken from the axis data rather than added up from the
					// printed areas, and uses the same three-decimal format as the station.
					w.WriteLine("\t" + _itf123AxData.GetAreaTypeSum(t._strName).ToString("#0.000"));
				}
			}
		}
	}
}

}
