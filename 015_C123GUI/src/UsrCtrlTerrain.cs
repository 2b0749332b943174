/*
 * A WinForms user control that edits one terrain line through the I123SectTerrain interface taken
 * from a C123SECTOPT. Initialize binds the options and interface. DisplayTerrainData fills the
 * controls from the interface, and StoreTerrainData writes them back. The _bIsUpdating flag mutes
 * the change handlers while code fills the controls. The handlers for source dimension, own
 * stationing and backwards write straight to the interface, between the BeforeChanging and
 * AfterChanging events.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace C123GUI
{
	public partial class UsrCtrlTerrain : UserControl
	{
		public delegate void AfterChangingEventHandler(object sender, EventArgs e);

		public delegate void BeforeChangingEventHandler(object sender, EventArgs e);

		private IContainer components;

		internal TextBox txtDescription;

		internal Label lblDescription;

		internal Label lblSourceDimension;

		internal C123ComboBox cmbSourceDimension;

		internal CheckBox chkOwnStation;

		internal TextBox txtOwnStartStation;

		internal Label lblOwnStartStation;

		internal CheckBox chkBackwards;

		internal TextBox txtDA66Code;

		internal Label lblDA66Code;

		internal TextBox txtParallelDistance;

		internal Label lblParallelDistance;

		internal CheckBox chkParallel;

		internal Label lblParallelDA66Code;

		internal TextBox txtParallelDA66Code;

		internal ToolTip ttip;

		/// <summary>
		/// Set from _Opt.ITerr in Initialize; every display, store, enable and handler method reads
		/// it, so none may run before Initialize.
		/// </summary>
		private Interop.C123YardXRXLib.I123SectTerrain _itfTerr;

		/// <summary>
		/// True while code sets control values; the dimension, own station, backwards and start
		/// station handlers then return at once.
		/// </summary>
		private bool _bIsUpdating;

		private C123SECTOPT _Opt;

		public UsrCtrlTerrain()
		{
			// Handlers stay inert from construction until DisplayTerrainData has filled the
			// controls once and cleared the flag.
			_bIsUpdating = true;
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			components = new Container();
			lblSourceDimension = new Label();
			txtDescription = new TextBox();
			lblDescription = new Label();
			cmbSourceDimension = new C123ComboBox();
			chkOwnStation = new CheckBox();
			txtOwnStartStation = new TextBox();
			lblOwnStartStation = new Label();
			chkBackwards = new CheckBox();
			txtDA66Code = new TextBox();
			lblDA66Code = new Label();
			txtParallelDistance = new TextBox();
			lblParallelDistance = new Label();
			chkParallel = new CheckBox();
			txtParallelDA66Code = new TextBox();
			lblParallelDA66Code = new Label();
			ttip = new ToolTip(components);
			SuspendLayout();
			lblSourceDimension.BackColor = SystemColors.Window;
			lblSourceDimension.BorderStyle = BorderStyle.FixedSingle;
			lblSourceDimension.Location = new Point(0, 19);
			lblSourceDimension.Name = "lblSourceDimension";
			lblSourceDimension.Size = new System.Drawing.Size(100, 20);
			lblSourceDimension.TabIndex = 3;
			lblSourceDimension.Text = "Datenquelle";
			lblSourceDimension.TextAlign = ContentAlignment.MiddleLeft;
			ttip.SetToolTip(lblSourceDimension, "Gibt an, ob die Geländelinie aus 2D- oder 3D-Daten besteht");
			txtDescription.BorderStyle = BorderStyle.FixedSingle;
			txtDescription.Location = new Point(99, 0);
			txtDescription.Name = "txtDescription";
			txtDescription.Size = new System.Drawing.Size(101, 20);
			txtDescription.TabIndex = 2;
			txtDescription.Text = "txtDescription";
			ttip.SetToolTip(txtDescription, "Legt die Bezeichnung der Geländelinie fest");
			lblDescription.BackColor = SystemColors.Window;
			lblDescription.BorderStyle = BorderStyle.FixedSingle;
			lblDescription.Name = "lblDescription";
			lblDescription.Size = new System.Drawing.Size(100, 20);
			lblDescription.TabIndex = 1;
			lblDescription.Text = "Bezeichnung";
			lblDescription.TextAlign = ContentAlignment.MiddleLeft;
			ttip.SetToolTip(lblDescription, "Legt die Bezeichnung der Geländelinie fest");
			cmbSourceDimension.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbSourceDimension.DropDownWidth = 101;
			cmbSourceDimension.Items.AddRange(new object[] { "2D", "3D" });
			cmbSourceDimension.Location = new Point(99, 18);
			cmbSourceDimension.MaxDropDownItems = 12;
			cmbSourceDimension.Name = "cmbSourceDimension";
			cmbSourceDimension.Size = new System.Drawing.Size(101, 21);
			cmbSourceDimension.TabIndex = 4;
			ttip.SetToolTip(cmbSourceDimension, "Gibt an, ob die Geländelinie aus 2D- oder 3D-Daten besteht");
			cmbSourceDimension.SelectedIndexChanged += cmbSourceDimension_SelectedIndexChanged;
			chkOwnStation.FlatStyle = FlatStyle.Flat;
			chkOwnStation.Location = new Point(5, 41);
			chkOwnStation.Name = "chkOwnStation";
			chkOwnStation.Size = new System.Drawing.Size(139, 24);
			chkOwnStation.TabIndex = 5;
			chkOwnStation.Text = "Eigene Stationierung";
			ttip.SetToolTip(chkOwnStation, "Legt fest, ob die Stationierung der Geländelinie unterschiedlich als die Achse sein soll");
			chkOwnStation.CheckedChanged += chkOwnStation_CheckedChanged;
			txtOwnStartStation.BorderStyle = BorderStyle.FixedSingle;
			txtOwnStartStation.Location = new Point(99, 82);
			txtOwnStartStation.Name = "txtOwnStartStation";
			txtOwnStartStation.Size = new System.Drawing.Size(101, 20);
			txtOwnStartStation.TabIndex = 8;
			txtOwnStartStation.Text = "txtOwnStartStation";
			ttip.SetToolTip(txtOwnStartStation, "Nur bei 3D: legt bei Eigener Stationierung die Station des ersten (oder letzten bei \"rückläufig\") Geländepunktes fest");
			txtOwnStartStation.TextChanged += txtOwnStartStation_TextChanged;
			lblOwnStartStation.BackColor = SystemColors.Window;
			lblOwnStartStation.BorderStyle = BorderStyle.FixedSingle;
			lblOwnStartStation.Location = new Point(0, 82);
			lblOwnStartStation.Name = "lblOwnStartStation";
			lblOwnStartStation.Size = new System.Drawing.Size(100, 20);
			lblOwnStartStation.TabIndex = 7;
			lblOwnStartStation.Text = "Anfangsstation";
			lblOwnStartStation.TextAlign = ContentAlignment.MiddleLeft;
			ttip.SetToolTip(lblOwnStartStation, "Nur bei 3D: legt bei Eigener Stationierung die Station des ersten (oder letzten bei \"rückläufig\") Geländepunktes fest");
			chkBackwards.FlatStyle = FlatStyle.Flat;
			chkBackwards.Location = new Point(5, 60);
			chkBackwards.Name = "chkBackwards";
			chkBackwards.TabIndex = 6;
			chkBackwards.Text = "rückläufig";
			ttip.SetToolTip(chkBackwards, "Nur bei 3D: legt fest, ob sich Anfangsstation auf ersten oder letzten Geländepunkt bezieht");
			chkBackwards.CheckedChanged += chkBackwards_CheckedChanged;
			txtDA66Code.BorderStyle = BorderStyle.FixedSingle;
			txtDA66Code.Location = new Point(99, 106);
			txtDA66Code.Name = "txtDA66Code";
			txtDA66Code.Size = new System.Drawing.Size(101, 20);
			txtDA66Code.TabIndex = 10;
			txtDA66Code.Text = "txtDA66Code";
			ttip.SetToolTip(txtDA66Code, "Legt die Kennzahl der Geländelinie nach REB-VB 21.013 fest");
			lblDA66Code.BackColor = SystemColors.Window;
			lblDA66Code.BorderStyle = BorderStyle.FixedSingle;
			lblDA66Code.Location = new Point(0, 106);
			lblDA66Code.Name = "lblDA66Code";
			lblDA66Code.Size = new System.Drawing.Size(100, 20);
			lblDA66Code.TabIndex = 9;
			lblDA66Code.Text = "Kennzahl (REB)";
			lblDA66Code.TextAlign = ContentAlignment.MiddleLeft;
			ttip.SetToolTip(lblDA66Code, "Legt die Kennzahl der Geländelinie nach REB-VB 21.013 fest");
			txtParallelDistance.BorderStyle = BorderStyle.FixedSingle;
			txtParallelDistance.Location = new Point(309, 82);
			txtParallelDistance.Name = "txtParallelDistance";
			txtParallelDistance.Size = new System.Drawing.Size(101, 20);
			txtParallelDistance.TabIndex = 13;
			txtParallelDistance.Text = "txtParallelDistance";
			ttip.SetToolTip(txtParallelDistance, "Gibt den Abstand in z-Richtung der Paralellen zur Geländelinie an");
			lblParallelDistance.BackColor = SystemColors.Window;
			lblParallelDistance.BorderStyle = BorderStyle.FixedSingle;
			lblParallelDistance.Location = new Point(210, 82);
			lblParallelDistance.Name = "lblParallelDistance";
			lblParallelDistance.Size = new System.Drawing.Size(100, 20);
			lblParallelDistance.TabIndex = 12;
			lblParallelDistance.Text = "Abstand";
			lblParallelDistance.TextAlign = ContentAlignment.MiddleLeft;
			ttip.SetToolTip(lblParallelDistance, "Gibt den Abstand in z-Richtung der Paralellen zur Geländelinie an");
			chkParallel.FlatStyle = FlatStyle.Flat;
			chkParallel.Location = new Point(215, 60);
			chkParallel.Name = "chkParallel";
			chkParallel.Size = new System.Drawing.Size(139, 24);
			chkParallel.TabIndex = 11;
			chkParallel.Text = "Parallele zeichnen";
			ttip.SetToolTip(chkParallel, "Gibt an, ob eine parallele Polylinie zur gewählten Geländelinie gezeichnet werden soll (z.B. Humusschicht)");
			chkParallel.CheckedChanged += chkParallel_CheckedChanged;
			txtParallelDA66Code.BorderStyle = BorderStyle.FixedSingle;
			txtParallelDA66Code.Location = new Point(309, 106);
			txtParallelDA66Code.Name = "txtParallelDA66Code";
			txtParallelDA66Code.Size = new System.Drawing.Size(101, 20);
			txtParallelDA66Code.TabIndex = 15;
			txtParallelDA66Code.Text = "txtParallelDA66Code";
			ttip.SetToolTip(txtParallelDA66Code, "Legt die Kennzahl der Parallelen zur Geländelinie nach REB-VB 21.013 fest");
			lblParallelDA66Code.BackColor = SystemColors.Window;
			lblParallelDA66Code.BorderStyle = BorderStyle.FixedSingle;
			lblParallelDA66Code.Location = new Point(210, 106);
			lblParallelDA66Code.Name = "lblParallelDA66Code";
			lblParallelDA66Code.Size = new System.Drawing.Size(100, 20);
			lblParallelDA66Code.TabIndex = 14;
			lblParallelDA66Code.Text = "Kennzahl (REB)";
			lblParallelDA66Code.TextAlign = ContentAlignment.MiddleLeft;
			ttip.SetToolTip(lblParallelDA66Code, "Legt die Kennzahl der Parallelen zur Geländelinie nach REB-VB 21.013 fest");
			Controls.AddRange(new Control[]
			{
				txtParallelDistance, lblParallelDistance, chkParallel, txtParallelDA66Code, lblParallelDA66Code,
				txtOwnStartStation, lblOwnStartStation, lblSourceDimension, txtDescription, lblDescription,
				cmbSourceDimension, chkBackwards, chkOwnStation, txtDA66Code, lblDA66Code
			});
			Name = "UsrCtrlTerrain";
			Size = new System.Drawing.Size(410, 126);
			ResumeLayout(false);
		}

		public event BeforeChangingEventHandler BeforeChanging;

		public event AfterChangingEventHandler AfterChanging;

		public void Initialize(ref C123SECTOPT opt)
		{
			_Opt = opt;
			_itfTerr = _Opt.ITerr;
			// With IsLSect set, both Kennzahl rows at y 106 are hidden and the height drops by one
			// 20-pixel row, e.g. 126 to 106; checked arithmetic throws if the height were below
			// 20.
			if (_Opt.IsLSect)
			{
				lblDA66Code.Visible = false;
				txtDA66Code.Visible = false;
				lblParallelDA66Code.Visible = false;
				txtParallelDA66Code.Visible = false;
				base.Size = new System.Drawing.Size(base.Size.Width, checked(base.Size.Height - 20));
			}
			_bIsUpdating = true;
		}

		public void StoreTerrainData()
		{
			// The description is stored through ISect, keyed by the terrain's Name, not through
			// _itfTerr.
			_Opt.ISect.SetTerrainDescription(_itfTerr.Name, txtDescription.Text);
			StoreOwnStation();
			_itfTerr.BorderlineNumber = txtDA66Code.Text;
			StoreParallelTerrain();
		}

		private void DisplayOwnStation()
		{
			bool ownStation = _itfTerr.OwnStation != 0;
			chkOwnStation.Checked = ownStation;
			EnableBackwardsCheck(ownStation);
			EnableOwnStation(ownStation);
			// Asserts that Backwards is only set when own stationing is on: ~Backwards is 0 only
			// when Backwards is -1, and then the ownStation term must be nonzero.
			Debug.Assert(((~_itfTerr.Backwards) | -(ownStation ? 1 : 0)) != 0);
			// Set after EnableBackwardsCheck, which unchecks the box when own stationing is off,
			// so the stored flag is what stays shown.
			chkBackwards.Checked = _itfTerr.Backwards != 0;
		}

		private void StoreOwnStation()
		{
			bool ownStation = chkOwnStation.Checked;
			if (ownStation)
			{
				_itfTerr.OwnStation = 1;
			}
			else
			{
				_itfTerr.OwnStation = 0;
			}
			// Backwards is written only under the same condition that lets EnableBackwardsCheck
			// enable the box: own stationing, Sect2dBase zero and 3D data.
			if (ownStation && _itfTerr.Sect2dBase == 0 && _itfTerr.ThirdDimension != 0)
			{
				if (chkBackwards.Checked)
				{
					_itfTerr.Backwards = 1;
				}
				else
				{
					_itfTerr.Backwards = 0;
				}
			}
			if (ownStation && _itfTerr.ThirdDimension != 0)
			{
				if (Operators.CompareString(txtOwnStartStation.Text, "", TextCompare: false) == 0)
				{
					Debug.Assert(condition: false);
					_itfTerr.OwnStartStation = 0.0;
				}
				else
				{
					_itfTerr.OwnStartStation = Conversions.ToDouble(txtOwnStartStation.Text);
				}
			}
		}

		private void DisplayParallelTerrain()
		{
			bool hasParallel = _itfTerr.HasParallel != 0;
			chkParallel.Checked = hasParallel;
			EnableParallel(hasParallel);
		}

		private void StoreParallelTerrain()
		{
			// When unchecked only HasParallel is cleared; the stored distance and code are left as
			// they were.
			bool @checked = chkParallel.Checked;
			if (@checked)
			{
				_itfTerr.HasParallel = 1;
				_itfTerr.ParallelDistance = Conversions.ToDouble(txtParallelDistance.Text);
				_itfTerr.ParallelBorderlineNumber = txtParallelDA66Code.Text;
			}
			else
			{
				_itfTerr.HasParallel = 0;
			}
		}

		private void chkOwnStation_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_bIsUpdating)
			{
				return;
			}
			// Listeners see BeforeChanging before the interface is written and AfterChanging after
			// it.
			BeforeChangingEventHandler beforeChangingEvent = BeforeChanging;
			if (beforeChangingEvent != null)
			{
				beforeChangingEvent(RuntimeHelpers.GetObjectValue(sender), e);
			}
			bool @checked = chkOwnStation.Checked;
			if (@checked)
			{
				_itfTerr.OwnStation = 1;
			}
			else
			{
				_itfTerr.OwnStation = 0;
			}
			AfterChangingEventHandler afterChangingEvent = AfterChanging;
			if (afterChangingEvent != null)
			{
				afterChangingEvent(RuntimeHelpers.GetObjectValue(sender), e);
			}
			// The flag is raised so unchecking chkBackwards and rewriting the start station text
			// below do not re-enter the handlers.
			_bIsUpdating = true;
			EnableBackwardsCheck(chkOwnStation.Checked);
			EnableOwnStation(chkOwnStation.Checked);
			_bIsUpdating = false;
		}

		private void chkBackwards_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_bIsUpdating)
			{
				return;
			}
			BeforeChangingEventHandler beforeChangingEvent = BeforeChanging;
			if (beforeChangingEvent != null)
			{
				beforeChangingEvent(RuntimeHelpers.GetObjectValue(sender), e);
			}
			Debug.Assert(chkOwnStation.Checked);
			// Mirrors the rule in EnableBackwardsCheck, under which this box can only be clicked
			// when these conditions hold.
			Debug.Assert(_itfTerr.Sect2dBase == 0 && _itfTerr.ThirdDimension != 0);
			if (chkBackwards.Checked)
			{
				_itfTerr.Backwards = 1;
			}
			else
			{
				_itfTerr.Backwards = 0;
			}
			AfterChangingEventHandler afterChangingEvent = AfterChanging;
			if (afterChangingEvent != null)
			{
				afterChangingEvent(RuntimeHelpers.GetObjectValue(sender), e);
			}
		}

		private void chkParallel_CheckedChanged(object sender, System.EventArgs e)
		{
			// This handler ignores _bIsUpdating and raises no events; the interface is written
			// only in StoreParallelTerrain, and checking reloads the fields from the interface.
			EnableParallel(chkParallel.Checked);
		}

		private void EnableDescription(bool bEnable)
		{
			if (!bEnable)
			{
				// Disabling clears the text and resets any marking colour.
				txtDescription.Text = "";
				txtDescription.BackColor = SystemColors.Window;
			}
			lblDescription.Enabled = bEnable;
			txtDescription.Enabled = bEnable;
		}

		private void EnableOwnStationCheck(bool bEnable)
		{
			if (!bEnable)
			{
				chkOwnStation.Checked = false;
			}
			chkOwnStation.Enabled = bEnable;
		}

		private void EnableBackwardsCheck(bool bEnable)
		{
			if (!bEnable)
			{
				chkBackwards.Checked = false;
			}
			// A nonzero Sect2dBase or 2D data keeps the box disabled whatever bEnable is.
			if (_itfTerr.Sect2dBase != 0 || _itfTerr.ThirdDimension == 0)
			{
				chkBackwards.Enabled = false;
			}
			else
			{
				chkBackwards.Enabled = bEnable;
			}
		}

		private void EnableOwnStation(bool bEnable)
		{
			// The start station is editable only for 3D data. For example, 2D with own stationing
			// on leaves the field disabled and empty, and StoreOwnStation then skips it.
			if (_itfTerr.ThirdDimension != 0)
			{
				if (bEnable)
				{
					txtOwnStartStation.Text = _itfTerr.OwnStartStation.ToString(C123SECTOPT.StationFormat);
				}
				else
				{
					txtOwnStartStation.Text = "";
					// Resetting the background removes a red mark left by
					// txtOwnStartStation_TextChanged.
					txtOwnStartStation.BackColor = SystemColors.Window;
				}
				lblOwnStartStation.Enabled = bEnable;
				txtOwnStartStation.Enabled = bEnable;
			}
			else
			{
				lblOwnStartStation.Enabled = false;
				txtOwnStartStation.Enabled = false;
				txtOwnStartStation.Text = "";
				txtOwnStartStation.BackColor = SystemColors.Window;
			}
		}

		private void EnableParallel(bool bEnable)
		{
			EnableParallelDistance(bEnable);
			EnableParallelDA66Code(bEnable);
			if (bEnable)
			{
				// Enabling refills both fields from the interface, discarding any typed values not
				// yet stored.
				txtParallelDistance.Text = _itfTerr.ParallelDistance.ToString(C123SECTOPT.CoordFormat);
				txtParallelDA66Code.Text = _itfTerr.ParallelBorderlineNumber;
			}
		}

		private void EnableParallelDistance(bool bEnable)
		{
			if (!bEnable)
			{
				txtParallelDistance.Text = "";
				txtParallelDistance.BackColor = SystemColors.Window;
			}
			lblParallelDistance.Enabled = bEnable;
			txtParallelDistance.Enabled = bEnable;
		}

		private void EnableParallelDA66Code(bool bEnable)
		{
			if (!bEnable)
			{
				txtParallelDA66Code.Text = "";
				txtParallelDA66Code.BackColor = SystemColors.Window;
			}
			lblParallelDA66Code.Enabled = bEnable;
			txtParallelDA66Code.Enabled = bEnable;
		}
		/// <summary>Shows the active terrain of the terrain interface; change events stay off while filling.</summary>
		public void DisplayTerrainData()
		{
			_bIsUpdating = true;
			txtDescription.Text = _itfTerr.Description;
			// Index 1 is the "3D" item, so a nonzero ThirdDimension selects 3D.
			cmbSourceDimension.SelectedIndex = _itfTerr.ThirdDimension != 0 ? 1 : 0;
			txtDA66Code.Text = _itfTerr.BorderlineNumber;
			DisplayOwnStation();
			DisplayParallelTerrain();
			// The flag is cleared only here, so this call is what activates the change handlers.
			_bIsUpdating = false;
		}

		private void cmbSourceDimension_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (_bIsUpdating)
			{
				return;
			}
			BeforeChangingEventHandler beforeChangingEvent = BeforeChanging;
			if (beforeChangingEvent != null)
			{
				beforeChangingEvent(RuntimeHelpers.GetObjectValue(sender), e);
			}
			// Writes 1 for 3D and 0 for 2D, after which the backwards and start station fields are
			// re-evaluated for the new dimension.
			_itfTerr.ThirdDimension = cmbSourceDimension.SelectedIndex == 1 ? 1 : 0;
			AfterChangingEventHandler afterChangingEvent = AfterChanging;
			if (afterChangingEvent != null)
			{
				afterChangingEvent(RuntimeHelpers.GetObjectValue(sender), e);
			}
			_bIsUpdating = true;
			EnableBackwardsCheck(chkOwnStation.Checked);
			EnableOwnStation(chkOwnStation.Checked);
			_bIsUpdating = false;
		}

		/// <summary>Text that is not a number is marked red; StoreOwnStation converts it.</summary>
		private void txtOwnStartStation_TextChanged(object sender, System.EventArgs e)
		{
			if (_bIsUpdating)
			{
				return;
			}
			txtOwnStartStation.BackColor = Microsoft.VisualBasic.Information.IsNumeric(txtOwnStartStation.Text) ? SystemColors.Window : Color.Red;
		}
	}
}
