/*
 * Shows the model's null cross sections, those flagged _bNull, as a tree and lets the user add,
 * move and delete them. Each station node is tagged with its section object, and under it sits one
 * child per area type, tagged with the area-type object. Selecting a node fills the station box
 * and type list through ShowDetails. The New, Apply and Delete buttons change the data only
 * through _itfAxData, then call _Elling.RebuildAll, ShowNullQSects and ShowDetails in that order
 * to refresh the view. Initialize must run before the dialog is used, because every handler reads
 * the fields it sets.
 */
using System;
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
	public partial class dlgNullQSects : Form
	{
		/// <summary>
		/// Model that supplies the cross sections (_aQSects) and the area types (_aAreaTypes) and
		/// rebuilds itself after a change; set in Initialize.
		/// </summary>
		private C123Elling _Elling;
		/// <summary>
		/// Axis data interface taken from _Elling, through which null sections are added and
		/// removed by station and type name.
		/// </summary>
		private I123AxisData _itfAxData;
		private C123SECTOPT _Opt;

		private Button _btnOk;
		private Button _btnHelp;
		private Button _btnNew;
		private Button _btnDelete;
		private GroupBox _GroupBox1;
		private Label _Label2;
		private Label _Label1;
		private ComboBox _cmbAreaTypes;
		private TextBox _txtStation;
		private TreeView _trvNullQSects;
		private Button _btnApply;
		private Label _Label3;
		private TextBox _txtCenterX;
		private Label _Label4;
		private TextBox _txtCurve;

		public dlgNullQSects()
		{
			//Diese Anrufung ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
		}

		//Die Form überschreibt den Löschvorgang der Basisklasse, um Komponenten zu bereinigen.
		protected override void Dispose(bool disposing)
		{
			// Designer components are released only on an explicit dispose, not from the finalizer
			// path.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		//Wird vom Windows Form-Designer benötigt.
		private IContainer components = null;

		/// <summary>
		/// Like the other event-bearing properties, the setter detaches the handler from the old
		/// control and attaches it to the new one, so replacing the control keeps exactly one
		/// subscription; Synchronized locks on the form instance.
		/// </summary>
		internal virtual Button btnOk
		{
			get
			{
				return _btnOk;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnOk_Click;
				Button button = _btnOk;
				if (button != null)
				{
					button.Click -= eventHandler;
				}
				_btnOk = value;
				button = _btnOk;
				if (button != null)
				{
					button.Click += eventHandler;
				}
			}
		}

		internal virtual Button btnHelp
		{
			get
			{
				return _btnHelp;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnHelp_Click;
				Button button = _btnHelp;
				if (button != null)
				{
					button.Click -= eventHandler;
				}
				_btnHelp = value;
				button = _btnHelp;
				if (button != null)
				{
					button.Click += eventHandler;
				}
			}
		}

		internal virtual Button btnNew
		{
			get
			{
				return _btnNew;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnNew_Click;
				Button button = _btnNew;
				if (button != null)
				{
					button.Click -= eventHandler;
				}
				_btnNew = value;
				button = _btnNew;
				if (button != null)
				{
					button.Click += eventHandler;
				}
			}
		}

		internal virtual Button btnDelete
		{
			get
			{
				return _btnDelete;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnDelete_Click;
				Button button = _btnDelete;
				if (button != null)
				{
					button.Click -= eventHandler;
				}
				_btnDelete = value;
				button = _btnDelete;
				if (button != null)
				{
					button.Click += eventHandler;
				}
			}
		}

		internal virtual GroupBox GroupBox1
		{
			get
			{
				return _GroupBox1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_GroupBox1 = value;
			}
		}

		internal virtual Label Label2
		{
			get
			{
				return _Label2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label2 = value;
			}
		}

		internal virtual Label Label1
		{
			get
			{
				return _Label1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label1 = value;
			}
		}

		internal virtual ComboBox cmbAreaTypes
		{
			get
			{
				return _cmbAreaTypes;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_cmbAreaTypes = value;
			}
		}

		internal virtual TextBox txtStation
		{
			get
			{
				return _txtStation;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = txtStation_Leave;
				TextBox textBox = _txtStation;
				if (textBox != null)
				{
					textBox.Leave -= eventHandler;
				}
				_txtStation = value;
				textBox = _txtStation;
				if (textBox != null)
				{
					textBox.Leave += eventHandler;
				}
			}
		}

		internal virtual TreeView trvNullQSects
		{
			get
			{
				return _trvNullQSects;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// The tree gets two handlers, BeforeSelect and AfterSelect, and both are moved
				// together on reassignment.
				TreeViewCancelEventHandler treeViewCancelEventHandler = trvNullQSects_BeforeSelect;
				TreeViewEventHandler treeViewEventHandler = trvNullQSects_AfterSelect;
				TreeView treeView = _trvNullQSects;
				if (treeView != null)
				{
					treeView.BeforeSelect -= treeViewCancelEventHandler;
					treeView.AfterSelect -= treeViewEventHandler;
				}
				_trvNullQSects = value;
				treeView = _trvNullQSects;
				if (treeView != null)
				{
					treeView.BeforeSelect += treeViewCancelEventHandler;
					treeView.AfterSelect += treeViewEventHandler;
				}
			}
		}

		internal virtual Button btnApply
		{
			get
			{
				return _btnApply;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnApply_Click;
				Button button = _btnApply;
				if (button != null)
				{
					button.Click -= eventHandler;
				}
				_btnApply = value;
				button = _btnApply;
				if (button != null)
				{
					button.Click += eventHandler;
				}
			}
		}

		internal virtual Label Label3
		{
			get
			{
				return _Label3;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label3 = value;
			}
		}

		internal virtual TextBox txtCenterX
		{
			get
			{
				return _txtCenterX;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtCenterX = value;
			}
		}

		internal virtual Label Label4
		{
			get
			{
				return _Label4;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label4 = value;
			}
		}

		internal virtual TextBox txtCurve
		{
			get
			{
				return _txtCurve;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtCurve = value;
			}
		}

		//Die folgende Prozedur wird vom Windows Form-Designer benötigt.
		//Sie kann mit dem Windows Form-Designer geändert werden.
		//Verwenden Sie nicht den Code-Editor zur Bearbeitung.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(dlgNullQSects));
			this.trvNullQSects = new TreeView();
			this.btnOk = new Button();
			this.btnHelp = new Button();
			this.btnNew = new Button();
			this.btnDelete = new Button();
			this.GroupBox1 = new GroupBox();
			this.Label4 = new Label();
			this.txtCurve = new TextBox();
			this.Label3 = new Label();
			this.txtCenterX = new TextBox();
			this.btnApply = new Button();
			this.Label2 = new Label();
			this.Label1 = new Label();
			this.cmbAreaTypes = new ComboBox();
			this.txtStation = new TextBox();
			this.GroupBox1.SuspendLayout();
			this.SuspendLayout();
			//trvNullQSects
			this.trvNullQSects.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
			this.trvNullQSects.HideSelection = false;
			this.trvNullQSects.ImageIndex = -1;
			this.trvNullQSects.Location = new System.Drawing.Point(7, 8);
			this.trvNullQSects.Name = "trvNullQSects";
			this.trvNullQSects.SelectedImageIndex = -1;
			this.trvNullQSects.Size = new System.Drawing.Size(233, 363);
			this.trvNullQSects.TabIndex = 0;
			//btnOk
			this.btnOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(346, 12);
			this.btnOk.Name = "btnOk";
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "Schliessen";
			//btnHelp
			this.btnHelp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnHelp.Location = new System.Drawing.Point(345, 43);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.TabIndex = 3;
			this.btnHelp.Text = "Hilfe";
			//btnNew
			this.btnNew.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnNew.Image = (Image)(resources.GetObject("btnNew.Image"));
			this.btnNew.Location = new System.Drawing.Point(252, 46);
			this.btnNew.Name = "btnNew";
			this.btnNew.Size = new System.Drawing.Size(26, 25);
			this.btnNew.TabIndex = 4;
			//btnDelete
			this.btnDelete.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnDelete.Image = (Image)(resources.GetObject("btnDelete.Image"));
			this.btnDelete.Location = new System.Drawing.Point(252, 76);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(26, 25);
			this.btnDelete.TabIndex = 5;
			//GroupBox1
			this.GroupBox1.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
			this.GroupBox1.Controls.Add(this.Label4);
			this.GroupBox1.Controls.Add(this.txtCurve);
			this.GroupBox1.Controls.Add(this.Label3);
			this.GroupBox1.Controls.Add(this.txtCenterX);
			this.GroupBox1.Controls.Add(this.btnApply);
			this.GroupBox1.Controls.Add(this.Label2);
			this.GroupBox1.Controls.Add(this.Label1);
			this.GroupBox1.Controls.Add(this.cmbAreaTypes);
			this.GroupBox1.Controls.Add(this.txtStation);
			this.GroupBox1.Location = new System.Drawing.Point(250, 114);
			this.GroupBox1.Name = "GroupBox1";
			this.GroupBox1.Size = new System.Drawing.Size(175, 258);
			this.GroupBox1.TabIndex = 10;
			this.GroupBox1.TabStop = false;
			this.GroupBox1.Text = " Eigenschaften ";
			//Label4
			this.Label4.Location = new System.Drawing.Point(18, 73);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(100, 17);
			this.Label4.TabIndex = 18;
			this.Label4.Text = "Krümmung:";
			this.Label4.TextAlign = ContentAlignment.BottomLeft;
			//txtCurve
			this.txtCurve.Location = new System.Drawing.Point(18, 93);
			this.txtCurve.Name = "txtCurve";
			this.txtCurve.TabIndex = 9;
			this.txtCurve.Text = "TextBox1";
			//Label3
			this.Label3.Location = new System.Drawing.Point(18, 171);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(100, 17);
			this.Label3.TabIndex = 16;
			this.Label3.Text = "YS:";
			this.Label3.TextAlign = ContentAlignment.BottomLeft;
			//txtCenterX
			this.txtCenterX.Location = new System.Drawing.Point(18, 191);
			this.txtCenterX.Name = "txtCenterX";
			this.txtCenterX.TabIndex = 8;
			this.txtCenterX.Text = "TextBox1";
			//btnApply
			this.btnApply.Location = new System.Drawing.Point(18, 224);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(79, 23);
			this.btnApply.TabIndex = 10;
			this.btnApply.Text = "Übernehmen";
			//Label2
			this.Label2.Location = new System.Drawing.Point(18, 122);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(125, 17);
			this.Label2.TabIndex = 13;
			this.Label2.Text = "Flächen/Längentyp:";
			this.Label2.TextAlign = ContentAlignment.BottomLeft;
			//Label1
			this.Label1.Location = new System.Drawing.Point(18, 24);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(100, 17);
			this.Label1.TabIndex = 12;
			this.Label1.Text = "Station:";
			this.Label1.TextAlign = ContentAlignment.BottomLeft;
			//cmbAreaTypes
			this.cmbAreaTypes.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbAreaTypes.Location = new System.Drawing.Point(18, 142);
			this.cmbAreaTypes.Name = "cmbAreaTypes";
			this.cmbAreaTypes.Size = new System.Drawing.Size(137, 21);
			this.cmbAreaTypes.TabIndex = 7;
			//txtStation
			this.txtStation.Location = new System.Drawing.Point(18, 44);
			this.txtStation.Name = "txtStation";
			this.txtStation.TabIndex = 6;
			this.txtStation.Text = "TextBox1";
			//dlgNullQSects
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(432, 379);
			this.Controls.Add(this.GroupBox1);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnNew);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.trvNullQSects);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Icon = (Icon)(resources.GetObject("$this.Icon"));
			this.Name = "dlgNullQSects";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Nullprofile bearbeiten";
			this.GroupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Both ref parameters are only read and stored; the caller's variables are not reassigned.
		/// </summary>
		public void Initialize(ref C123Elling elling, ref C123SECTOPT opt)
		{
			_Elling = elling;
			_Opt = opt;
			_itfAxData = this._Elling._itfAxData;

			// Felder füllen
			int loopTo__1 = checked(this._Elling._aAreaTypes.Count - 1);
			// The combo box holds the area type names, read late-bound from _strName, in model
			// order; later code matches types by these strings, not by object.
			for (int n = 0; n <= loopTo__1; n = checked(n + 1))
				cmbAreaTypes.Items.Add(RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(this._Elling._aAreaTypes[n], null, "_strName", new object[0], null, null, null)));
			// Needs at least one area type in the model, since index 0 must exist.
			this.cmbAreaTypes.SelectedIndex = 0;
			{
				double argnum2 = 0.0d;
				// The format gives at least one integer digit and three decimals, so 0 shows as
				// "0.000" and 12.3456 as "12.346".
				this.txtStation.Text = argnum2.ToString("#0.000");
			}
			this.ShowNullQSects();
			this.ShowDetails();
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			_Opt.IApp.CallHelp(112);
		}

		public void ShowNullQSects()
		{
			// Cleared first so repeated calls after each change do not duplicate nodes.
			trvNullQSects.Nodes.Clear();

			int n;
			var loopTo = checked(this._Elling._aQSects.Count - 1);
			for (n = 0; n <= loopTo; n = checked(n + 1))
			{
				var Sect = (C123EllingQSectBase)this._Elling._aQSects[n];
				Debug.Assert(Sect is object);
				var withBlock = Sect;
				// Sections without the null flag are skipped entirely.
				if (withBlock._bNull)
				{
					Debug.Assert(withBlock._aAreaTypes.Count > 0);

					// Station
					var stationNode = new TreeNode();
					{
						var withBlock1 = stationNode;
						double argnum = Sect.GetStation();
						withBlock1.Text = argnum.ToString("#0.000");
						// GetSelection relies on station nodes carrying the section object in Tag.
						withBlock1.Tag = Sect;
					}

					// dieser Station zugeordnet alle Typen
					trvNullQSects.Nodes.Add(stationNode);

					int m;
					var loopTo1 = checked(withBlock._aAreaTypes.Count - 1);
					for (m = 0; m <= loopTo1; m = checked(m + 1))
					{
						// Typ-Eintrag
						var typeNode = new TreeNode();
						{
							var withBlock2 = typeNode;
							withBlock2.Text = Conversions.ToString(NewLateBinding.LateGet(withBlock._aAreaTypes[m], null, "_strName", new object[0], null, null, null));
							// The child's Tag is the area-type object itself, which GetSelection
							// recognises with a type test to tell type nodes from station nodes.
							withBlock2.Tag = RuntimeHelpers.GetObjectValue(withBlock._aAreaTypes[m]);
							stationNode.Nodes.Add(typeNode);
						}
					}
				}
			}

			// alles aufklappen
			trvNullQSects.ExpandAll();
		}

		private void trvNullQSects_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
		}

		private void trvNullQSects_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Each new selection refreshes the fields and the enabled state of the buttons.
			ShowDetails();
		}

		private void txtStation_Leave(object sender, EventArgs e)
		{
		}

		private void btnApply_Click(object sender, EventArgs e)
		{
			// The model is rebuilt and the tree reloaded only when StoreCurrent reports an actual
			// change.
			if (StoreCurrent())
			{
				this._Elling.RebuildAll();
				this.ShowNullQSects();
				this.ShowDetails();
			}
		}
		/// <summary>The selected null section (a station node, or an area-type node below it) and area type.</summary>
		private bool GetSelection(out C123EllingQSectBase sect, out C123AreaType areaType)
		{
			// Returns false only when nothing is selected; a station node gives a section with a
			// null areaType.
			TreeNode node = trvNullQSects.SelectedNode;
			sect = null;
			areaType = null;
			if (node == null)
				return false;
			if (node.Tag is C123AreaType)
			{
				areaType = (C123AreaType)node.Tag;
				// For a type node the section comes from the parent station node.
				node = node.Parent;
			}
			sect = (C123EllingQSectBase)node.Tag;
			return true;
		}

		/// <summary>Shows the station and area type of the selection; the delete and apply buttons need one.</summary>
		private void ShowDetails()
		{
			C123EllingQSectBase sect;
			C123AreaType areaType;
			bool bSel = GetSelection(out sect, out areaType);
			btnDelete.Enabled = bSel;
			// Apply needs a type node because StoreCurrent moves one area type, not a whole
			// section.
			btnApply.Enabled = bSel && areaType != null;
			if (!bSel)
				return;
			// For a station node the combo box keeps whatever type was chosen before.
			txtStation.Text = sect.GetStation().ToString("#0.000");
			if (areaType != null)
				cmbAreaTypes.SelectedItem = areaType._strName;
		}

		/// <summary>Moves the selected null section's area type to the station and type entered; false when nothing changes.</summary>
		private bool StoreCurrent()
		{
			C123EllingQSectBase sect;
			C123AreaType areaType;
			double dStation;
			// Gives up on no selection, a station node, station text that does not parse as a
			// number in the current culture, or no chosen type.
			if (!GetSelection(out sect, out areaType) || areaType == null || !double.TryParse(txtStation.Text, out dStation) || cmbAreaTypes.SelectedItem == null)
				return false;
			string strType = Conversions.ToString(cmbAreaTypes.SelectedItem);
			// The tolerance is half the last displayed digit. A section at 12.3456 shows "12.346",
			// which parses back as 12.346, a difference of 0.0004, so re-applying the displayed
			// values counts as no change.
			if (Math.Abs(dStation - sect.GetStation()) < 0.0005 && strType == areaType._strName)
				return false;
			// The old station and name are read before the add, so the removal targets the entry
			// as it was.
			_itfAxData.RemoveNullQSect(sect.GetStation(), areaType._strName);
			// A move is a removal followed by an addition, with the new station and the chosen
			// type name.
			_itfAxData.AddNullQSect(dStation, strType);
			return true;
		}

		/// <summary>A null section for the area type entered at the station entered.</summary>
		private void btnNew_Click(object sender, EventArgs e)
		{
			double dStation;
			// New uses the entered values directly and needs no selection.
			if (!double.TryParse(txtStation.Text, out dStation) || cmbAreaTypes.SelectedItem == null)
				return;
			_itfAxData.AddNullQSect(dStation, Conversions.ToString(cmbAreaTypes.SelectedItem));
			this._Elling.RebuildAll();
			this.ShowNullQSects();
			this.ShowDetails();
		}

		/// <summary>Deletes the selected area type of a null section, or the whole null section.</summary>
		private void btnDelete_Click(object sender, EventArgs e)
		{
			C123EllingQSectBase sect;
			C123AreaType areaType;
			if (!GetSelection(out sect, out areaType))
				return;
			// A station node (areaType null) removes every type entry of the section; a type node
			// removes only the matching one. Each removal is addressed by station and type name.
			foreach (C123AreaType t in sect._aAreaTypes)
				if (areaType == null || t == areaType)
					_itfAxData.RemoveNullQSect(sect.GetStation(), t._strName);
			// Rebuilt even when nothing was removed, for example when the section had no types.
			this._Elling.RebuildAll();
			this.ShowNullQSects();
			this.ShowDetails();
		}
	}
}
