/*
 * A Windows Forms dialog for per-cross-section quantity calculation on one axis group, working
 * over the I123AxisData interface taken from _Opt. On load it lists the axis groups and selects
 * the first one. Each group change activates that group, rebuilds _Elling and refills the
 * area/length type list and the account positions. Picking a type shows its billing settings and
 * one row per cross section, whose check state decides which rows the running calculation uses.
 * _bIsUpdating keeps handlers from reacting to the dialog's own control changes, and StoreAreaType
 * must run before any change of selection, because it writes back whatever _Elling._pActiveArea
 * and the editing controls hold at that moment.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using static Microsoft.VisualBasic.Conversion;
using System.ComponentModel;

using Interop.C123YardXRXLib;

using Interaction = Microsoft.VisualBasic.Interaction;

namespace C123GUI
{
	public partial class dlg123QSElling : System.Windows.Forms.Form
	{

		#region "Win Form Designer generated code"

		/// <summary>
		/// Load is subscribed before InitializeComponent, and the control properties below wire the
		/// other handlers while InitializeComponent assigns them.
		/// </summary>
		public dlg123QSElling() : base()
		{
			Load += dlg123QSElling_Load;
			InitializeComponent();
		}

		//Form overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
            // Only a managed dispose releases the component container, which owns the tooltip
            // created in InitializeComponent.
            if (disposing)
                if (components != null)
                    components.Dispose();
			base.Dispose(disposing);
		}

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		private Button _btnHelp;

        /// <summary>
        /// Each control property with a handler follows one pattern: the setter unhooks the handler
        /// from the old control and hooks it to the new one, so assigning a control is enough to
        /// wire or move its events.
        /// </summary>
        internal virtual Button btnHelp
		{
			get { return _btnHelp; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = btnHelp_Click;
				var withBlock = _btnHelp;
				if (withBlock != null)
				{
					withBlock.Click -= obj;
				}
				_btnHelp = value;
				withBlock = _btnHelp;
				if (withBlock != null)
				{
					withBlock.Click += obj;
				}
			}
		}
        private Button _btnOk;

        internal virtual Button btnOk
		{
			get { return _btnOk; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = btnOk_Click;
				var withBlock = _btnOk;
				if (withBlock != null)
				{
					withBlock.Click -= obj;
				}
				_btnOk = value;
				withBlock = _btnOk;
				if (withBlock != null)
				{
					withBlock.Click += obj;
				}
			}
		}
        private Label _Label1;

        internal virtual Label Label1
		{
			get { return _Label1; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_Label1 = value;
			}
		}
        private ComboBox _cmbAxisGroups;

        internal virtual ComboBox cmbAxisGroups
		{
			get { return _cmbAxisGroups; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = cmbAxisGroups_SelectedValueChanged;
				var withBlock = _cmbAxisGroups;
				if (withBlock != null)
				{
					withBlock.SelectedValueChanged -= obj;
				}
				_cmbAxisGroups = value;
				withBlock = _cmbAxisGroups;
				if (withBlock != null)
				{
					withBlock.SelectedValueChanged += obj;
				}
			}
		}
        private Label _Label3;

        internal virtual Label Label3
		{
			get { return _Label3; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_Label3 = value;
			}
		}
        private ListView _lstQSectAreas;

        internal virtual ListView lstQSectAreas
		{
			get { return _lstQSectAreas; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				ItemCheckEventHandler obj = lstQSectAreas_ItemCheck;
				var withBlock = _lstQSectAreas;
				if (withBlock != null)
				{
					withBlock.ItemCheck -= obj;
				}
				_lstQSectAreas = value;
				withBlock = _lstQSectAreas;
				if (withBlock != null)
				{
					withBlock.ItemCheck += obj;
				}
			}
		}
        private ColumnHeader _hdrQSect;

        internal virtual ColumnHeader hdrQSect
		{
			get { return _hdrQSect; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_hdrQSect = value;
			}
		}
        private ColumnHeader _hdrAreaSize;

        internal virtual ColumnHeader hdrAreaSize
		{
			get { return _hdrAreaSize; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_hdrAreaSize = value;
			}
		}
        private ColumnHeader _hdrStation;

        internal virtual ColumnHeader hdrStation
		{
			get { return _hdrStation; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_hdrStation = value;
			}
		}
        private ColumnHeader _hdrRadius;

        internal virtual ColumnHeader hdrRadius
		{
			get { return _hdrRadius; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_hdrRadius = value;
			}
		}
        private ColumnHeader _hdrSingleVol;

        internal virtual ColumnHeader hdrSingleVol
		{
			get { return _hdrSingleVol; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_hdrSingleVol = value;
			}
		}
        private ColumnHeader _hdrTotalVol;

        internal virtual ColumnHeader hdrTotalVol
		{
			get { return _hdrTotalVol; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_hdrTotalVol = value;
			}
		}
        private ColumnHeader _hdrDistance;

        internal virtual ColumnHeader hdrDistance
		{
			get { return _hdrDistance; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_hdrDistance = value;
			}
		}
        private ColumnHeader _hdrInclude;

        internal virtual ColumnHeader hdrInclude
		{
			get { return _hdrInclude; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_hdrInclude = value;
			}
		}
        private ColumnHeader _hdrCorrection;

        internal virtual ColumnHeader hdrCorrection
		{
			get { return _hdrCorrection; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_hdrCorrection = value;
			}
		}
        private Button _btnNullQSectsEdit;

        internal virtual Button btnNullQSectsEdit
		{
			get { return _btnNullQSectsEdit; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = btnNullQSectsEdit_Click;
				var withBlock = _btnNullQSectsEdit;
				if (withBlock != null)
				{
					withBlock.Click -= obj;
				}
				_btnNullQSectsEdit = value;
				withBlock = _btnNullQSectsEdit;
				if (withBlock != null)
				{
					withBlock.Click += obj;
				}
			}
		}
        private Button _btnSummery;

        internal virtual Button btnSummery
		{
			get { return _btnSummery; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = btnSummery_Click;
				var withBlock = _btnSummery;
				if (withBlock != null)
				{
					withBlock.Click -= obj;
				}
				_btnSummery = value;
				withBlock = _btnSummery;
				if (withBlock != null)
				{
					withBlock.Click += obj;
				}
			}
		}
        private ToolTip _ttip;

        internal virtual ToolTip ttip
		{
			get { return _ttip; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_ttip = value;
			}
		}
        private Button _btnNewREB21013;

        internal virtual Button btnNewREB21013
		{
			get { return _btnNewREB21013; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = btnNewREB21013_Click;
				var withBlock = _btnNewREB21013;
				if (withBlock != null)
				{
					withBlock.Click -= obj;
				}
				_btnNewREB21013 = value;
				withBlock = _btnNewREB21013;
				if (withBlock != null)
				{
					withBlock.Click += obj;
				}
			}
		}
        private ListBox _lstAreaTypes;

        internal virtual ListBox lstAreaTypes
		{
			get { return _lstAreaTypes; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = lstAreaTypes_SelectedIndexChanged;
				var withBlock = _lstAreaTypes;
				if (withBlock != null)
				{
					withBlock.SelectedIndexChanged -= obj;
				}
				_lstAreaTypes = value;
				withBlock = _lstAreaTypes;
				if (withBlock != null)
				{
					withBlock.SelectedIndexChanged += obj;
				}
			}
		}
        private TextBox _txtLengthWidth;

        internal virtual TextBox txtLengthWidth
		{
			get { return _txtLengthWidth; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_txtLengthWidth = value;
			}
		}
        private Label _Label4;

        internal virtual Label Label4
		{
			get { return _Label4; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_Label4 = value;
			}
		}
        private CheckBox _chkNegative;

        internal virtual CheckBox chkNegative
		{
			get { return _chkNegative; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_chkNegative = value;
			}
		}
        private ComboBox _cmbAreaPosition;

        internal virtual ComboBox cmbAreaPosition
		{
			get { return _cmbAreaPosition; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_cmbAreaPosition = value;
			}
		}
        private Label _Label2;

        internal virtual Label Label2
		{
			get { return _Label2; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_Label2 = value;
			}
		}
        private Button _btnEditREB21013;

        internal virtual Button btnEditREB21013
		{
			get { return _btnEditREB21013; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = btnEditREB21013_Click;
				var withBlock = _btnEditREB21013;
				if (withBlock != null)
				{
					withBlock.Click -= obj;
				}
				_btnEditREB21013 = value;
				withBlock = _btnEditREB21013;
				if (withBlock != null)
				{
					withBlock.Click += obj;
				}
			}
		}
        private Label _lblAreaTypeDescription;

        internal virtual Label lblAreaTypeDescription
		{
			get { return _lblAreaTypeDescription; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_lblAreaTypeDescription = value;
			}
		}
        private Button _btnDeleteREB21013;

        internal virtual Button btnDeleteREB21013
		{
			get { return _btnDeleteREB21013; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = btnDeleteREB21013_Click;
				var withBlock = _btnDeleteREB21013;
				if (withBlock != null)
				{
					withBlock.Click -= obj;
				}
				_btnDeleteREB21013 = value;
				withBlock = _btnDeleteREB21013;
				if (withBlock != null)
				{
					withBlock.Click += obj;
				}
			}
		}

		/// <summary>
		/// Builds the layout. The cross-section list gets its columns in a fixed order: check
		/// column, cross section, station, then the value columns. UpdateDisplay fills the first
		/// three by position, so a reordered column list would misalign the rows.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(dlg123QSElling));
			this.btnHelp = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.Label1 = new System.Windows.Forms.Label();
			this.cmbAxisGroups = new System.Windows.Forms.ComboBox();
			this.Label3 = new System.Windows.Forms.Label();
			this.lstQSectAreas = new System.Windows.Forms.ListView();
			this.hdrInclude = new System.Windows.Forms.ColumnHeader();
			this.hdrQSect = new System.Windows.Forms.ColumnHeader();
			this.hdrStation = new System.Windows.Forms.ColumnHeader();
			this.hdrAreaSize = new System.Windows.Forms.ColumnHeader();
			this.hdrDistance = new System.Windows.Forms.ColumnHeader();
			this.hdrRadius = new System.Windows.Forms.ColumnHeader();
			this.hdrCorrection = new System.Windows.Forms.ColumnHeader();
			this.hdrSingleVol = new System.Windows.Forms.ColumnHeader();
			this.hdrTotalVol = new System.Windows.Forms.ColumnHeader();
			this.btnSummery = new System.Windows.Forms.Button();
			this.btnNullQSectsEdit = new System.Windows.Forms.Button();
			this.ttip = new System.Windows.Forms.ToolTip(this.components);
			this.btnNewREB21013 = new System.Windows.Forms.Button();
			this.txtLengthWidth = new System.Windows.Forms.TextBox();
			this.Label4 = new System.Windows.Forms.Label();
			this.chkNegative = new System.Windows.Forms.CheckBox();
			this.cmbAreaPosition = new System.Windows.Forms.ComboBox();
			this.Label2 = new System.Windows.Forms.Label();
			this.btnEditREB21013 = new System.Windows.Forms.Button();
			this.btnDeleteREB21013 = new System.Windows.Forms.Button();
			this.lstAreaTypes = new System.Windows.Forms.ListBox();
			this.lblAreaTypeDescription = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new System.Drawing.Point(478, 108);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.TabIndex = 10;
			this.btnHelp.Text = "Hilfe";
			this.ttip.SetToolTip(this.btnHelp, "Zeigt die Hilfe-Datei an");
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(478, 12);
			this.btnOk.Name = "btnOk";
			this.btnOk.TabIndex = 8;
			this.btnOk.Text = "Schließen";
			this.ttip.SetToolTip(this.btnOk, "Schließt den Dialog");
			// 
			// Label1
			// 
			this.Label1.Location = new System.Drawing.Point(12, 12);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(100, 21);
			this.Label1.TabIndex = 11;
			this.Label1.Text = "Objekt-Gruppe:";
			this.Label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbAxisGroups
			// 
			this.cmbAxisGroups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAxisGroups.Location = new System.Drawing.Point(120, 12);
			this.cmbAxisGroups.MaxDropDownItems = 24;
			this.cmbAxisGroups.Name = "cmbAxisGroups";
			this.cmbAxisGroups.Size = new System.Drawing.Size(330, 21);
			this.cmbAxisGroups.TabIndex = 13;
			// 
			// Label3
			// 
			this.Label3.Location = new System.Drawing.Point(12, 44);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(105, 21);
			this.Label3.TabIndex = 16;
			this.Label3.Text = "Flächen/Längentyp";
			this.Label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lstQSectAreas
			// 
			this.lstQSectAreas.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lstQSectAreas.CheckBoxes = true;
			this.lstQSectAreas.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.hdrInclude,
			this.hdrQSect,
			this.hdrStation,
			this.hdrAreaSize,
			this.hdrDistance,
			this.hdrRadius,
			this.hdrCorrection,
			this.hdrSingleVol,
			this.hdrTotalVol});
			this.lstQSectAreas.FullRowSelect = true;
			this.lstQSectAreas.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lstQSectAreas.HideSelection = false;
			this.lstQSectAreas.Location = new System.Drawing.Point(0, 198);
			this.lstQSectAreas.MultiSelect = false;
			this.lstQSectAreas.Name = "lstQSectAreas";
			this.lstQSectAreas.Size = new System.Drawing.Size(565, 253);
			this.lstQSectAreas.TabIndex = 17;
			this.lstQSectAreas.View = System.Windows.Forms.View.Details;
			// 
			// hdrInclude
			// 
			this.hdrInclude.Text = "";
			this.hdrInclude.Width = 24;
			// 
			// hdrQSect
			// 
			this.hdrQSect.Text = "Querprofil";
			// 
			// hdrStation
			// 
			this.hdrStation.Text = "Station";
			this.hdrStation.Width = 55;
			// 
			// hdrAreaSize
			// 
			this.hdrAreaSize.Text = "Fläche";
			this.hdrAreaSize.Width = 55;
			// 
			// hdrDistance
			// 
			this.hdrDistance.Text = "YS";
			this.hdrDistance.Width = 55;
			// 
			// hdrRadius
			// 
			this.hdrRadius.Text = "Radius";
			// 
			// hdrCorrection
			// 
			this.hdrCorrection.Text = "Korr-Faktor";
			this.hdrCorrection.Width = 65;
			// 
			// hdrSingleVol
			// 
			this.hdrSingleVol.Text = "Einzelmasse";
			this.hdrSingleVol.Width = 75;
			// 
			// hdrTotalVol
			// 
			this.hdrTotalVol.Text = "Gesamtmasse";
			this.hdrTotalVol.Width = 75;
			// 
			// btnSummery
			// 
			this.btnSummery.Location = new System.Drawing.Point(478, 44);
			this.btnSummery.Name = "btnSummery";
			this.btnSummery.TabIndex = 18;
			this.btnSummery.Text = "Übersicht";
			this.ttip.SetToolTip(this.btnSummery, "Öffnet die Übersicht gegliedert nach den einzelnen Abrechnungspositionen");
			// 
			// btnNullQSectsEdit
			// 
			this.btnNullQSectsEdit.Location = new System.Drawing.Point(478, 76);
			this.btnNullQSectsEdit.Name = "btnNullQSectsEdit";
			this.btnNullQSectsEdit.TabIndex = 19;
			this.btnNullQSectsEdit.Text = "Nullprofile";
			this.ttip.SetToolTip(this.btnNullQSectsEdit, "Öffnet den Dialog zur Verwaltung der Nullprofile");
			// 
			// btnNewREB21013
			// 
			this.btnNewREB21013.Image = ((System.Drawing.Image)(resources.GetObject("btnNewREB21013.Image")));
			this.btnNewREB21013.Location = new System.Drawing.Point(217, 64);
			this.btnNewREB21013.Name = "btnNewREB21013";
			this.btnNewREB21013.Size = new System.Drawing.Size(26, 25);
			this.btnNewREB21013.TabIndex = 21;
			this.ttip.SetToolTip(this.btnNewREB21013, "Fügt einen neuen Flächentyp nach REB-VB 21.013 hinzu");
			// 
			// txtLengthWidth
			// 
			this.txtLengthWidth.Location = new System.Drawing.Point(390, 144);
			this.txtLengthWidth.Name = "txtLengthWidth";
			this.txtLengthWidth.Size = new System.Drawing.Size(60, 20);
			this.txtLengthWidth.TabIndex = 27;
			this.txtLengthWidth.Text = "";
			this.ttip.SetToolTip(this.txtLengthWidth, "Behandelt durch Angabe eines Wertes einen Längentyp als Volumen");
			// 
			// Label4
			// 
			this.Label4.Location = new System.Drawing.Point(336, 144);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(44, 20);
			this.Label4.TabIndex = 26;
			this.Label4.Text = "Dicke:";
			this.Label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ttip.SetToolTip(this.Label4, "Behandelt durch Angabe eines Wertes einen Längentyp als Volumen");
			// 
			// chkNegative
			// 
			this.chkNegative.Location = new System.Drawing.Point(261, 142);
			this.chkNegative.Name = "chkNegative";
			this.chkNegative.Size = new System.Drawing.Size(69, 24);
			this.chkNegative.TabIndex = 25;
			this.chkNegative.Text = "Negativ";
			this.ttip.SetToolTip(this.chkNegative, "Gibt dem Flächen/Längentyp in der Summierung ein negatives Vorzeichen");
			// 
			// cmbAreaPosition
			// 
			this.cmbAreaPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAreaPosition.Location = new System.Drawing.Point(260, 109);
			this.cmbAreaPosition.MaxDropDownItems = 24;
			this.cmbAreaPosition.Name = "cmbAreaPosition";
			this.cmbAreaPosition.Size = new System.Drawing.Size(190, 21);
			this.cmbAreaPosition.TabIndex = 24;
			this.ttip.SetToolTip(this.cmbAreaPosition, "Bestimmt die zugehörige Abrechnungsposition nach REB-VB 23.003");
			// 
			// Label2
			// 
			this.Label2.Location = new System.Drawing.Point(260, 89);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(133, 21);
			this.Label2.TabIndex = 23;
			this.Label2.Text = "Abrechnungsposition:";
			this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ttip.SetToolTip(this.Label2, "Bestimmt die zugehörige Abrechnungsposition nach REB-VB 23.003");
			// 
			// btnEditREB21013
			// 
			this.btnEditREB21013.Image = ((System.Drawing.Image)(resources.GetObject("btnEditREB21013.Image")));
			this.btnEditREB21013.Location = new System.Drawing.Point(217, 93);
			this.btnEditREB21013.Name = "btnEditREB21013";
			this.btnEditREB21013.Size = new System.Drawing.Size(26, 25);
			this.btnEditREB21013.TabIndex = 28;
			this.ttip.SetToolTip(this.btnEditREB21013, "Bearbeitet einen Flächentyp nach REB-VB 21.013");
			// 
			// btnDeleteREB21013
			// 
			this.btnDeleteREB21013.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteREB21013.Image")));
			this.btnDeleteREB21013.Location = new System.Drawing.Point(217, 122);
			this.btnDeleteREB21013.Name = "btnDeleteREB21013";
			this.btnDeleteREB21013.Size = new System.Drawing.Size(26, 25);
			this.btnDeleteREB21013.TabIndex = 30;
			this.ttip.SetToolTip(this.btnDeleteREB21013, "Entfernt einen Flächentyp nach REB-VB 21.013");
			// 
			// lstAreaTypes
			// 
			this.lstAreaTypes.Location = new System.Drawing.Point(12, 64);
			this.lstAreaTypes.Name = "lstAreaTypes";
			this.lstAreaTypes.Size = new System.Drawing.Size(201, 121);
			this.lstAreaTypes.TabIndex = 22;
			// 
			// lblAreaTypeDescription
			// 
			this.lblAreaTypeDescription.Location = new System.Drawing.Point(260, 64);
			this.lblAreaTypeDescription.Name = "lblAreaTypeDescription";
			this.lblAreaTypeDescription.Size = new System.Drawing.Size(190, 23);
			this.lblAreaTypeDescription.TabIndex = 29;
			this.lblAreaTypeDescription.Text = "Label5";
			// 
			// dlg123QSElling
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(565, 452);
			this.Controls.Add(this.btnDeleteREB21013);
			this.Controls.Add(this.lblAreaTypeDescription);
			this.Controls.Add(this.btnEditREB21013);
			this.Controls.Add(this.txtLengthWidth);
			this.Controls.Add(this.Label4);
			this.Controls.Add(this.chkNegative);
			this.Controls.Add(this.cmbAreaPosition);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.lstAreaTypes);
			this.Controls.Add(this.btnNewREB21013);
			this.Controls.Add(this.btnNullQSectsEdit);
			this.Controls.Add(this.btnSummery);
			this.Controls.Add(this.lstQSectAreas);
			this.Controls.Add(this.Label3);
			this.Controls.Add(this.cmbAxisGroups);
			this.Controls.Add(this.Label1);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnOk);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(573, 350);
			this.Name = "dlg123QSElling";
			this.ShowInTaskbar = false;
			this.Text = "Massenberechnung nach Elling";
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Keys under which _Opt.Defaults keeps the last dialog position between sessions.
		/// </summary>
		private const string FORM_POS_X = "QSEllingPosX"; //form position x\y key
		private const string FORM_POS_Y = "QSEllingPosY";
		/// <summary>
		/// UpdateDisplay shows one of these three descriptions, chosen from the active type's kind
		/// and border lines.
		/// </summary>
		private const string AREATYPE_DESCR_BORDERLINE = "Fläche nach REB-VB 21.013";
		private const string AREATYPE_DESCR_AREA = "Fläche nach REB-VB 21.003";
		private const string AREATYPE_DESCR_LENGTH = "Länge nach REB-VB 21.033";

		/// <summary>
		/// Created anew on every load and passed by reference to the child dialogs, so their
		/// changes are seen here after they close.
		/// </summary>
		public C123Elling _Elling;

		private I123AxisData _itf123AxData;
		/// <summary>
		/// While true, selection and check handlers return at once; UpdateDisplay saves and
		/// restores it so that nested calls keep the caller's setting.
		/// </summary>
		private bool _bIsUpdating; //don't react on selection changes
		private C123SECTOPT _Opt;

		/// <summary>
		/// Must be called before the form is shown, since Load reads _Opt.IAxData and
		/// RestoreLocation reads _Opt.Defaults.
		/// </summary>
		public void Initialize(ref C123SECTOPT opt)
		{
			_Opt = opt;
		}

		/// <summary>
		/// Moves the form to the stored position; it runs at the end of Load, after the first group
		/// has been filled in.
		/// </summary>
		private void RestoreLocation()
		{
			string sKey = FORM_POS_X;
			int x = _Opt.Defaults.Int(ref sKey);
			sKey = FORM_POS_Y;
			int y = _Opt.Defaults.Int(ref sKey);
			SetDesktopLocation(x, y);
		}

		/// <summary>
		/// Writes the current desktop position under the same keys RestoreLocation reads; only the
		/// close button calls it.
		/// </summary>
		private void StoreLocation()
		{
			string sKey = FORM_POS_X;
			_Opt.Defaults.SetRegInteger(ref sKey, DesktopLocation.X);
			sKey = FORM_POS_Y;
			_Opt.Defaults.SetRegInteger(ref sKey, DesktopLocation.Y);
		}

		/// <summary>
		/// Combo entry for one axis group: the combo shows m_sDescription through ToString, and
		/// m_iIndex is the axis number later passed to SetActive.
		/// </summary>
		public class C123AxDataCmbItem
		{
			public string m_sDescription;
			public int m_iIndex;
			public override string ToString()
			{
				return m_sDescription;
			}
		}

		/// <summary>
		/// Switches to the selected axis group. The previous type's settings are saved first, while
		/// _pActiveArea and the controls still describe it; then the group is activated, rebuilt
		/// and the lists are refilled. The new type and edit buttons also call this to reload after
		/// the type editor closes.
		/// </summary>
		private void cmbAxisGroups_SelectedValueChanged(object sender, EventArgs e)
		{
			_bIsUpdating = true; //avoid changes storage

		    StoreAreaType(); //store previous changes

            //reset areatype list
            lstAreaTypes.Items.Clear();

			//retrieve active axis item
			var Item = (C123AxDataCmbItem) cmbAxisGroups.Items[cmbAxisGroups.SelectedIndex];

			//activate axis objects
			_itf123AxData.SetActive((short) Item.m_iIndex);

            //trigger the rebuild of the internal cross profile structure
            _Elling.RebuildAll();

            //account position
            FillAccountPosComboBox();

			//populate combobox with area types
			int iCount = _Elling._aAreaTypes.Count;
			if (iCount > 0)
			{
				// Names are read late-bound from each entry's _strName, so the list holds plain
				// strings that UpdateDisplay later matches by name.
				for (var i = 0; i <= iCount - 1; i++)
					lstAreaTypes.Items.Add(NewLateBinding.LateGet(_Elling._aAreaTypes[i], null, "_strName", new object[0], null, null, null));
				// This fires SelectedIndexChanged, but the guard makes that handler return, so
				// only the UpdateDisplay call below builds the display.
				lstAreaTypes.SelectedIndex = 0;
			}

			UpdateDisplay();
			// The flag is cleared here whatever its value was before, so a later selection change
			// in the type list is handled normally.
			_bIsUpdating = false; //avoid changes storage

		}

		/// <summary>
		/// Index 0 is always the "&lt;kein&gt;" entry, so account position i sits at combo index i
		/// + 1; UpdateDisplay relies on this offset.
		/// </summary>
		private void FillAccountPosComboBox()
		{
			cmbAreaPosition.Items.Clear();
			cmbAreaPosition.Items.Add("<kein>");
			for (var i = 0; i <= _Elling._aAccountPos.Count - 1; i++)
				cmbAreaPosition.Items.Add(_Elling._aAccountPos[i]);
		}

		/// <summary>
		/// The save must come before UpdateDisplay: UpdateDisplay replaces _pActiveArea with the
		/// newly selected type and overwrites the controls, so saving afterwards would write the
		/// old values to the new type.
		/// </summary>
		private void lstAreaTypes_SelectedIndexChanged(object sender, EventArgs e)
		{
			//don't react on SelectedIndexChanged events triggered by us settings lstAreaTypes.SelectedIndex
			if (_bIsUpdating)
				return;

			_bIsUpdating = true; //avoid changes storage

		    StoreAreaType(); //store previous changes
		                     	    
		    UpdateDisplay();
		    _bIsUpdating = false; //avoid changes storage
		}

		/// <summary>
		/// Length types get length and area captions instead of area and volume captions, because a
		/// length summed over the cross sections gives an area.
		/// </summary>
		public void UpdateColHeaders(bool bArea)
		{
			if (bArea)
			{
				hdrAreaSize.Text = "Fläche";
				hdrSingleVol.Text = "Einzelmasse";
				hdrTotalVol.Text = "Gesamtmasse";
			}
			else
			{
				hdrAreaSize.Text = "Länge";
				hdrSingleVol.Text = "Einzelfläche";
				hdrTotalVol.Text = "Gesamtfläche";
			}
		}

		/// <summary>
		/// Walks the rows top to bottom. Each row whose cross section has the active type is
		/// calculated with the last checked row above it as predecessor. Unchecked rows are
		/// calculated too but never become a predecessor. dblCalcSum ends up as the value of the
		/// last checked row.
		/// </summary>
		public void CalculateResults()
		{
			ListViewItem curItem;
			ListViewItem lastItem = null;

			C123AreaType areaType = _Elling._pActiveArea;
			double dblCalcSum = 0.0;

			for (var i = 0; i <= lstQSectAreas.Items.Count - 1; i++)
			{
				curItem = lstQSectAreas.Items[i];
				var qs = (C123EllingQSectBase) curItem.Tag;

				//can we consume the value?
				if (qs.HasArea(areaType._strName))
				{
					// With checked rows A, B and an unchecked row C between them: C and B both get
					// A as predecessor, and only B then replaces A.
					double value = qs.CalculateResults(curItem, lastItem);

					//checked item?
					if (curItem.Checked)
					{
						lastItem = curItem;
						dblCalcSum = value;
					}

				}
			}

			// Debug check only: the running result must match the axis data's own sum for this
			// type to within 0.1.
			Debug.Assert(Math.Abs(dblCalcSum - _Elling._itfAxData.GetAreaTypeSum(areaType._strName)) < 0.1, "VB result " + dblCalcSum + " <> " + _Elling._itfAxData.GetAreaTypeSum(areaType._strName) + " COM result");
		}

		/// <summary>
		/// Vetoes checks that aren't allowed, stores allowed ones on the cross section and
		/// recalculates.
		/// </summary>
		private void lstQSectAreas_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (_bIsUpdating)
				return;

			//items with gray forecolor can't be checked
			ListViewItem li = lstQSectAreas.Items[e.Index];
			// Gray text marks rows whose cross section lacks the active type, as set in
			// UpdateDisplay; such rows are always forced unchecked.
			if (li.ForeColor.ToString() == System.Drawing.SystemColors.GrayText.ToString())
			{
				e.NewValue = CheckState.Unchecked;
				return;
			}

			//test if area is available
			var qs = (C123EllingQSectBase) li.Tag;
			C123AreaType areaType = _Elling._pActiveArea;
			if (e.NewValue == CheckState.Checked & !qs.HasArea(areaType._strName))
			{
				e.NewValue = CheckState.Unchecked;
				return;
			}

			Debug.Assert(qs.HasArea(areaType._strName));

			// During ItemCheck the item still holds its old state, so Checked is set by hand
			// before the recalculation reads it. The guard stops the event this raises from
			// entering the handler again.
			_bIsUpdating = true; //disable ItemCheck event from ListView

            //store new checked state
			li.Checked = (int) e.NewValue != 0;
            // Any state other than Unchecked, such as Indeterminate, is stored as checked.
            qs.StoreChecked(areaType._strName, (int)e.NewValue != 0);

            //trigger recalc
            CalculateResults();
			_bIsUpdating = false;
		}


		/// <summary>
		/// Opens the application's help at a fixed topic number.
		/// </summary>
		private void btnHelp_Click(object sender, EventArgs e)
		{
			_Opt.IApp.CallHelp(110);
		}

		/// <summary>
		/// Current settings are saved first, so the null-section dialog works on up-to-date data.
		/// </summary>
		private void btnNullQSectsEdit_Click(object sender, EventArgs e)
		{
			//save changes
			StoreAreaType();

			//fire dialog
			var frm = new dlgNullQSects();
			frm.ShowInTaskbar = false;

			// Both arguments are passed by reference, so the dialog can replace the objects and
			// this form then uses them.
			frm.Initialize(ref _Elling, ref _Opt);
			DialogResult result = frm.ShowDialog();

		    // Rebuilds the rows, since the null-section changes may have added or changed cross
		    // sections.
		    UpdateDisplay();
		}

		/// <summary>
		/// The summary dialog may change the account positions, so the combo is refilled before
		/// UpdateDisplay selects the active type's position again.
		/// </summary>
		private void btnSummery_Click(object sender, EventArgs e)
		{
			//save changes
			StoreAreaType();

			//fire dialog
			var frm = new dlgAccountPositions();
			frm.Initialize(ref _Elling, ref _itf123AxData, ref _Opt);
			frm.ShowDialog();

			//fill account position combobox
			FillAccountPosComboBox();

            UpdateDisplay();
		}

		/// <summary>
		/// The button carries DialogResult.OK, so the form closes once this handler has saved the
		/// type settings and the position.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			//save changes
			StoreAreaType();
			StoreLocation();
		}

		/// <summary>
		/// No save is made here, but the reload through the axis group handler starts with
		/// StoreAreaType, which writes the current type's settings back.
		/// </summary>
		private void btnNewREB21013_Click(object sender, EventArgs e)
		{
			//call area type editor
			var frm = new dlgREB21013AreaType();
			// A ref local standing for the field itself, so a replacement by Execute lands in
			// _itf123AxData.
			ref I123AxisData axData = ref _itf123AxData;
			string sAreaDescription = "";
			// An empty description asks the editor to create a new type.
			if (frm.Execute(ref axData, ref sAreaDescription, ref _Opt) == DialogResult.OK)
            {
                //refresh display
                cmbAxisGroups_SelectedValueChanged(RuntimeHelpers.GetObjectValue(sender), e);
                // This runs after the reload has cleared the guard, so the selection change is
                // handled normally: it saves the first type and shows the new one, provided
                // frm.AreaType equals a listed name.
                lstAreaTypes.SelectedItem = frm.AreaType;
            }

        }

		private void btnEditREB21013_Click(object sender, EventArgs e)
		{
			//save changes
			StoreAreaType();

			//call area type editor
			var frm = new dlgREB21013AreaType();
			// The selected name tells the editor which type to edit; the same reload and reselect
			// as for a new type follow.
			string sAreaDescription = Conversions.ToString(lstAreaTypes.SelectedItem);
			if (frm.Execute(ref _itf123AxData, ref sAreaDescription, ref _Opt) == DialogResult.OK)
            {
                //refresh display
                cmbAxisGroups_SelectedValueChanged(RuntimeHelpers.GetObjectValue(sender), e);
                lstAreaTypes.SelectedItem = frm.AreaType;
            }

        }
		/// <summary>Lists the axis groups; selecting the first one fills the dialog.</summary>
		private void dlg123QSElling_Load(object sender, EventArgs e)
		{
			// Load needs Initialize to have been called already, because everything here comes
			// from _Opt.
			_itf123AxData = _Opt.IAxData;
			_Elling = new C123Elling(_itf123AxData, _Opt);
			cmbAxisGroups.Items.Clear();
			// Setting SelectedIndex to 0 below raises SelectedValueChanged, which builds the first
			// group's display; with no groups the lists stay empty.
			foreach (short i in _itf123AxData.GetAxes())
				cmbAxisGroups.Items.Add(new C123AxDataCmbItem { m_iIndex = i, m_sDescription = _itf123AxData.GetAxisDescription(i) });
			if (cmbAxisGroups.Items.Count > 0)
				cmbAxisGroups.SelectedIndex = 0;
			RestoreLocation();
		}

		/// <summary>Writes the active area type's billing settings (position, sign, width) back.</summary>
		private void StoreAreaType()
		{
			// Returns without doing anything when no dialog state exists yet or no type is active,
			// as on the first group selection and after a delete.
			C123AreaType areaType = _Elling == null ? null : _Elling._pActiveArea;
			if (areaType == null)
				return;
			// The "<kein>" entry is a string, not a C123AccountPos, so it gives null and is stored
			// as an empty position number.
			var pos = cmbAreaPosition.SelectedItem as C123AccountPos;
			areaType._strAccountPos = pos == null ? "" : pos._strPosNr;
			areaType._bNegative = chkNegative.Checked;
			double d;
			// Text that doesn't parse in the current culture leaves the width unchanged, so a
			// cleared box keeps the old value.
			if (double.TryParse(txtLengthWidth.Text, out d))
				areaType._dLengthWidth = d;
			// The sign goes over as 1 or 0; every call also writes the position and width to the
			// axis data.
			_itf123AxData.SetAreaTypeBilling(areaType._strName, areaType._strAccountPos, areaType._bNegative ? 1 : 0, areaType._dLengthWidth);
		}

		/// <summary>
		/// Shows the area type selected in the list: its description and billing settings, and the
		/// axis group's cross sections (null sections included) with their quantities.
		/// </summary>
		private void UpdateDisplay()
		{
			// The old guard value is restored at the end instead of false, so a caller that set
			// the guard keeps it set.
			bool bUpdating = _bIsUpdating;
			_bIsUpdating = true;
			lstQSectAreas.Items.Clear();
			// The active type is resolved by name from the list selection; when no name matches it
			// becomes null, and the cross-section list stays empty.
			_Elling._pActiveArea = _Elling._aAreaTypes.Cast<C123AreaType>().FirstOrDefault(t => t._strName == Conversions.ToString(lstAreaTypes.SelectedItem));
			C123AreaType areaType = _Elling._pActiveArea;
			btnEditREB21013.Enabled = areaType != null;
			btnDeleteREB21013.Enabled = areaType != null;
			if (areaType != null)
			{
				string upper, lower, left, right, descr;
				int isArea;
				_itf123AxData.GetAreaType(areaType._strName, out descr, out isArea, out upper, out lower, out left, out right);
				// Length types always get the length text. Area types with an upper or lower
				// border line get the 21.013 text, others the 21.003 text.
				lblAreaTypeDescription.Text = !areaType._bArea ? AREATYPE_DESCR_LENGTH : upper.Length > 0 || lower.Length > 0 ? AREATYPE_DESCR_BORDERLINE : AREATYPE_DESCR_AREA;
				UpdateColHeaders(areaType._bArea);
				// Starts at "<kein>"; a position whose number matches moves the selection to its
				// index plus one, and with duplicate numbers the last match wins.
				cmbAreaPosition.SelectedIndex = 0;
				for (int i = 0; i < _Elling._aAccountPos.Count; i++)
					if (((C123AccountPos)_Elling._aAccountPos[i])._strPosNr == areaType._strAccountPos)
						cmbAreaPosition.SelectedIndex = i + 1;
				chkNegative.Checked = areaType._bNegative;
				// Formatted with three decimals, e.g. 0.25 becomes "0.250" in the current
				// culture's notation.
				txtLengthWidth.Text = areaType._dLengthWidth.ToString("#0.000");
				foreach (C123EllingQSectBase qs in _Elling._aQSects)
				{
					// The empty item text fills the check column; description and station fill the
					// next two columns, and the item keeps its cross section in Tag for later
					// handlers.
					var item = new ListViewItem("");
					item.SubItems.Add(qs._strDescription);
					item.SubItems.Add(qs.GetStation().ToString("#0.000"));
					item.Tag = qs;
					bool has = qs.HasArea(areaType._strName);
					// Rows without the type are shown gray and unchecked; ItemCheck later refuses
					// to check them.
					item.Checked = has && qs.IsChecked(areaType._strName);
					if (!has)
						item.ForeColor = System.Drawing.SystemColors.GrayText;
					lstQSectAreas.Items.Add(item);
				}
				// Filled once all rows exist, since each row's calculation needs the last checked
				// row above it.
				CalculateResults();
			}
			else
				lblAreaTypeDescription.Text = "";
			_bIsUpdating = bUpdating;
		}

		/// <summary>Deletes the selected area type of the axis group.</summary>
		private void btnDeleteREB21013_Click(object sender, EventArgs e)
		{
			// Removes the active type after a yes/no confirmation.
			C123AreaType areaType = _Elling._pActiveArea;
			if (areaType == null)
				return;
			if (MessageBox.Show("Flächentyp \"" + areaType._strName + "\" löschen?", Text, MessageBoxButtons.YesNo) != DialogResult.Yes)
				return;
			_itf123AxData.RemoveAreaType(areaType._strName);
			// Clearing the active type makes the StoreAreaType call inside the reload return, so
			// no billing settings are written for the removed name.
			_Elling._pActiveArea = null;
			// Reloads the current group, which refills the type list without the removed type and
			// selects the first remaining one.
			cmbAxisGroups_SelectedValueChanged(sender, e);
		}
	}
}
