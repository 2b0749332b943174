/*
 * Runs a modal dialog that collects stations along a road axis, the reference surfaces and their
 * parallels, the profile widths and the grid layout, and hands them to m_pComMgr.IQSectMultiInsert
 * when the user confirms. The constructor reads saved settings through C123Defaults, then ShowData
 * fills the combo boxes and the station list from m_pComMgr and the current IQSectMultiInsert
 * contents. Rows are edited in place: selecting a row copies it into the station and description
 * boxes, and the next selection change or StoreLastSelection writes them back. Sub dialogs for
 * grid, parallels and multiple stations change the m_ fields, which btnOk_Click finally pushes
 * into IQSectMultiInsert and saves as defaults. The window position is kept apart, in
 * m_pComMgr.Defaults, on load and close.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;


namespace WELBEBEX
{
	public class CDlg123QS_ : System.Windows.Forms.Form
	{
		#region Declarations
		/// <summary>
		/// Registry path handed to m_Default in the constructor; the C123_RN_ value names are read
		/// and written under it.
		/// </summary>
		public static string	C123_QSECT_REG_KEY							=	@"Software\talnorio\QSect";
		public static string	C123_RN_QSECT_MI_FILL_ROWS_FIRST				=	"Multi_Insert_Fill_Rows_First";
		public static string	C123_RN_QSECT_MI_MAX_ROW_COLUMN				=	"Multi_Insert_Max_Row_Column";
		public static string	C123_RN_QSECT_MI_ROW_DISTANCE				=	"Multi_Insert_Row_Distance";
		public static string	C123_RN_QSECT_MI_COLUMN_DISTANCE				=	"Multi_Insert_Column_Distance";

		private const short		C123HELP_QSECT_DRAW_SURFACE					=	100;

		/// <summary>
		/// Value names for the dialog position; these go to m_pComMgr.Defaults, not to m_Default.
		/// </summary>
		private const string	QS_MULTI_INSERT_FORM_POS_X					=	"QSectMultiInsertPosX";
		private const string	QS_MULTI_INSERT_FORM_POS_Y					=	"QSectMultiInsertPosY";
		private const short		C123HELP_QS_MULTI_INSERT					=	97;
		private const string	C123_RN_QSECT_MI_LEFT_WIDTH					=	"Multi_Insert_Left_Width";
		private const string	C123_RN_QSECT_MI_RIGHT_WIDTH				=	"Multi_Insert_Right_Width";
		private const string	C123_RN_QSECT_MI_SURFACE_0_BL_CODE			=	"Multi_Insert_Surface0_Borderline_Code";
		private const string	C123_RN_QSECT_MI_SURFACE_0_PARA_DRAW		=	"Multi_Insert_Surface0_Paralell_Draw";
		private const string	C123_RN_QSECT_MI_SURFACE_0_PARA_DISTANCE	=	"Multi_Insert_Surface0_Paralell_Distance";
		private const string	C123_RN_QSECT_MI_SURFACE_0_PARA_BL_CODE		=	"Multi_Insert_Surface0_Paralell_Borderline_Code";
		private const string	C123_RN_QSECT_MI_USE_SURFACE1				=	"Multi_Insert_Use_Surface1";
		private const string	C123_RN_QSECT_MI_SURFACE_1_BL_CODE			=	"Multi_Insert_Surface1_Borderline_Code";
		private const string	C123_RN_QSECT_MI_SURFACE_1_PARA_DRAW		=	"Multi_Insert_Surface1_Paralell_Draw";
		private const string	C123_RN_QSECT_MI_SURFACE_1_PARA_DISTANCE	=	"Multi_Insert_Surface1_Paralell_Distance";
		private const string	C123_RN_QSECT_MI_SURFACE_1_PARA_BL_CODE		=	"Multi_Insert_Surface1_Paralell_Borderline_Code";
		private const string	C123_RN_QSECT_MI_INTERVALL					=	"Multi_Insert_Intervall";
		private const string	C123_RN_QSECT_MI_START_INDEX				=	"Multi_Insert_Start_Index";
		private const string	C123_RN_QSECT_MI_PREFIX						=	"Multi_Insert_Prefix";
		private const string	C123_RN_QSECT_MI_SUFFIX						=	"Multi_Insert_Suffix";

		private ComManager		m_pComMgr;
		/// <summary>
		/// Settings store for this dialog, bound to C123_QSECT_REG_KEY in the constructor.
		/// </summary>
		private C123Defaults	m_Default;

		/// <summary>
		/// Grid settings, changed only through CDlg123QS_Grid and saved only in btnOk_Click.
		/// </summary>
		private bool			m_bFillRowsFirst;
		private short			m_iMaxRowsCols;
		private double			m_dRowDistance;
		private double			m_dColumnDistance;

		/// <summary>
		/// Parallel for the first surface; btnSurface0Paralell_Click changes these and saves them
		/// as defaults at once.
		/// </summary>
		private	bool			m_bDrawParalell0;
		private double			m_dParaDist0;
		private string			m_sBorderlineCodePara0;

		/// <summary>
		/// Parallel for the second surface, handled the same way by btnSurface1Paralell_Click.
		/// </summary>
		private	bool			m_bDrawParalell1;
		private double			m_dParaDist1;
		private string			m_sBorderlineCodePara1;

		/// <summary>
		/// Row whose values are shown in the station and description boxes; null when no single row
		/// is selected.
		/// </summary>
		private ListViewItem m_pLastSelection;

		#endregion Declarations

        #region Control Declarations
        private ListView lstQSects; 
        private ColumnHeader hdrStation; 
        private ColumnHeader hdrDescription; 
        internal Label lblAxis; 
        private CUsrComboBox cmbAxis; 
        private Button btnPickAxis; 
        internal Label lblSurface0; 
        private CUsrComboBox cmbSurface0; 
        private Button btnPickSurface0; 
        private Button btnSurface0Paralell; 
        internal Label lblSurface1; 
        private CUsrComboBox cmbSurface1; 
        private Button btnPickSurface1; 
        private Button btnSurface1Paralell; 
        private Button btnAdd; 
        private Button btnRemove; 
        internal TextBox txtQSectDescription; 
        internal Label lblQSectDescription; 
        internal TextBox txtQSectStation; 
        internal Label lblQSectStation; 
        internal TextBox txtSurface0REBCode; 
        internal Label lblSurface0REBCode; 
        internal TextBox txtSurface1REBCode; 
        internal Label lblSurface1REBCode; 
        internal TextBox txtLeftWidth; 
        internal Label lblLeftWidth; 
        internal TextBox txtRightWidth; 
        internal Label lblRightWidth; 
        private Button btnRowCols; 
        private Button btnMultiAdd; 
        internal Button btnHelp; 
        internal Button btnCancel; 
        internal Button btnOk; 
        private ImageList imgLstRowCols;
        private ImageList imgLstParalells;
        private ToolTip ToolTip;
        private System.ComponentModel.IContainer components;
        #endregion Control Declarations
        
		#region Constructors
		public CDlg123QS_(ComManager pComMgr)
		{
			// Has to run first, since ShowData fills the controls it creates.
			InitializeComponent();

			m_pComMgr = pComMgr;
			
			m_Default	= new C123Defaults();
			m_Default.Key = CDlg123QS_.C123_QSECT_REG_KEY;

			// These settings live in fields; the border codes and widths are read later in
			// ShowData straight into the text boxes.
			m_bFillRowsFirst	=	m_Default.Boolean(C123_RN_QSECT_MI_FILL_ROWS_FIRST);
			m_iMaxRowsCols		=	(short) m_Default.Int(C123_RN_QSECT_MI_MAX_ROW_COLUMN);
			m_dRowDistance		=	m_Default.Double(C123_RN_QSECT_MI_ROW_DISTANCE);
			m_dColumnDistance	=	m_Default.Double(C123_RN_QSECT_MI_COLUMN_DISTANCE);

			m_bDrawParalell0	=	m_Default.Boolean(C123_RN_QSECT_MI_SURFACE_0_PARA_DRAW);		
			m_dParaDist0		=	m_Default.Double(C123_RN_QSECT_MI_SURFACE_0_PARA_DISTANCE);
			m_sBorderlineCodePara0 = m_Default.String(C123_RN_QSECT_MI_SURFACE_0_PARA_BL_CODE);		

			m_bDrawParalell1	=	m_Default.Boolean(C123_RN_QSECT_MI_SURFACE_1_PARA_DRAW);		
			m_dParaDist1		=	m_Default.Double(C123_RN_QSECT_MI_SURFACE_1_PARA_DISTANCE);
			m_sBorderlineCodePara1 = m_Default.String(C123_RN_QSECT_MI_SURFACE_1_PARA_BL_CODE);	
	
			m_pLastSelection	= null;


			// Preselect the axis and first surface that IQSectMultiInsert currently holds.
			int iCurrAxisIndex	= m_pComMgr.IQSectMultiInsert.AxisIndex;
			int iCurrSurfaceIndex	= m_pComMgr.IQSectMultiInsert.Surface0Index;

			ShowData(iCurrAxisIndex, iCurrSurfaceIndex);
		}
		#endregion Constructors

		#region Diverse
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.ListViewItem listViewItem = new System.Windows.Forms.ListViewItem(new System.Windows.Forms.ListViewItem.ListViewSubItem[] {
            new System.Windows.Forms.ListViewItem.ListViewSubItem(null, "ain\'t it funny", System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))))}, -1);
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CDlg123QS_));
            this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.txtSurface1REBCode = new System.Windows.Forms.TextBox();
            this.lblSurface1REBCode = new System.Windows.Forms.Label();
            this.txtQSectDescription = new System.Windows.Forms.TextBox();
            this.lblQSectDescription = new System.Windows.Forms.Label();
            this.txtQSectStation = new System.Windows.Forms.TextBox();
            this.lblQSectStation = new System.Windows.Forms.Label();
            this.txtSurface0REBCode = new System.Windows.Forms.TextBox();
            this.lblSurface0REBCode = new System.Windows.Forms.Label();
            this.txtLeftWidth = new System.Windows.Forms.TextBox();
            this.lblLeftWidth = new System.Windows.Forms.Label();
            this.txtRightWidth = new System.Windows.Forms.TextBox();
            this.lblRightWidth = new System.Windows.Forms.Label();
            this.lstQSects = new System.Windows.Forms.ListView();
            this.hdrStation = new System.Windows.Forms.ColumnHeader();
            this.hdrDescription = new System.Windows.Forms.ColumnHeader();
            this.lblSurface1 = new System.Windows.Forms.Label();
            this.cmbSurface1 = new CUsrComboBox();
            this.lblSurface0 = new System.Windows.Forms.Label();
            this.cmbSurface0 = new CUsrComboBox();
            this.lblAxis = new System.Windows.Forms.Label();
            this.cmbAxis = new CUsrComboBox();
            this.btnSurface1Paralell = new System.Windows.Forms.Button();
            this.imgLstParalells = new System.Windows.Forms.ImageList(this.components);
            this.btnPickSurface1 = new System.Windows.Forms.Button();
            this.btnSurface0Paralell = new System.Windows.Forms.Button();
            this.btnPickSurface0 = new System.Windows.Forms.Button();
            this.btnPickAxis = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnRowCols = new System.Windows.Forms.Button();
            this.imgLstRowCols = new System.Windows.Forms.ImageList(this.components);
            this.btnMultiAdd = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtSurface1REBCode
            // 
            this.txtSurface1REBCode.BackColor = System.Drawing.Color.White;
            this.txtSurface1REBCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSurface1REBCode.Enabled = false;
            this.txtSurface1REBCode.Location = new System.Drawing.Point(331, 140);
            this.txtSurface1REBCode.Name = "txtSurface1REBCode";
            this.txtSurface1REBCode.TabIndex = 21;
            this.txtSurface1REBCode.Text = "txtSurface1REBCode";
            this.ToolTip.SetToolTip(this.txtSurface1REBCode, "Gibt die Kennzahl der Geländelinie nach REB-VB 21.013 an");
            // 
            // lblSurface1REBCode
            // 
            this.lblSurface1REBCode.BackColor = System.Drawing.SystemColors.Window;
            this.lblSurface1REBCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblSurface1REBCode.Enabled = false;
            this.lblSurface1REBCode.Location = new System.Drawing.Point(232, 140);
            this.lblSurface1REBCode.Name = "lblSurface1REBCode";
            this.lblSurface1REBCode.Size = new System.Drawing.Size(100, 20);
            this.lblSurface1REBCode.TabIndex = 20;
            this.lblSurface1REBCode.Text = "REB Kennzahl";
            this.lblSurface1REBCode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ToolTip.SetToolTip(this.lblSurface1REBCode, "Gibt die Kennzahl der Geländelinie nach REB-VB 21.013 an");
            // 
            // txtQSectDescription
            // 
            this.txtQSectDescription.BackColor = System.Drawing.Color.White;
            this.txtQSectDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtQSectDescription.Enabled = false;
            this.txtQSectDescription.Location = new System.Drawing.Point(111, 379);
            this.txtQSectDescription.Name = "txtQSectDescription";
            this.txtQSectDescription.TabIndex = 7;
            this.txtQSectDescription.Text = "txtQSectDescription";
            this.ToolTip.SetToolTip(this.txtQSectDescription, "Gibt die Bezeichnung des gewählten Querprofils an");
            // 
            // lblQSectDescription
            // 
            this.lblQSectDescription.BackColor = System.Drawing.SystemColors.Window;
            this.lblQSectDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblQSectDescription.Enabled = false;
            this.lblQSectDescription.Location = new System.Drawing.Point(12, 379);
            this.lblQSectDescription.Name = "lblQSectDescription";
            this.lblQSectDescription.Size = new System.Drawing.Size(100, 20);
            this.lblQSectDescription.TabIndex = 6;
            this.lblQSectDescription.Text = "Bezeichnung";
            this.lblQSectDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ToolTip.SetToolTip(this.lblQSectDescription, "Gibt die Bezeichnung des gewählten Querprofils an");
            // 
            // txtQSectStation
            // 
            this.txtQSectStation.BackColor = System.Drawing.Color.White;
            this.txtQSectStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtQSectStation.Enabled = false;
            this.txtQSectStation.Location = new System.Drawing.Point(111, 360);
            this.txtQSectStation.Name = "txtQSectStation";
            this.txtQSectStation.TabIndex = 5;
            this.txtQSectStation.Text = "txtQSectStation";
            this.ToolTip.SetToolTip(this.txtQSectStation, "Gibt die Stationierung des gewählten Querprofils an");
            // 
            // lblQSectStation
            // 
            this.lblQSectStation.BackColor = System.Drawing.SystemColors.Window;
            this.lblQSectStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblQSectStation.Enabled = false;
            this.lblQSectStation.Location = new System.Drawing.Point(12, 360);
            this.lblQSectStation.Name = "lblQSectStation";
            this.lblQSectStation.Size = new System.Drawing.Size(100, 20);
            this.lblQSectStation.TabIndex = 4;
            this.lblQSectStation.Text = "Station";
            this.lblQSectStation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ToolTip.SetToolTip(this.lblQSectStation, "Gibt die Stationierung des gewählten Querprofils an");
            // 
            // txtSurface0REBCode
            // 
            this.txtSurface0REBCode.BackColor = System.Drawing.Color.White;
            this.txtSurface0REBCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSurface0REBCode.Location = new System.Drawing.Point(331, 76);
            this.txtSurface0REBCode.Name = "txtSurface0REBCode";
            this.txtSurface0REBCode.TabIndex = 15;
            this.txtSurface0REBCode.Text = "txtSurface0REBCode";
            this.ToolTip.SetToolTip(this.txtSurface0REBCode, "Gibt die Kennzahl der Geländelinie nach REB-VB 21.013 an");
            // 
            // lblSurface0REBCode
            // 
            this.lblSurface0REBCode.BackColor = System.Drawing.SystemColors.Window;
            this.lblSurface0REBCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblSurface0REBCode.Location = new System.Drawing.Point(232, 76);
            this.lblSurface0REBCode.Name = "lblSurface0REBCode";
            this.lblSurface0REBCode.Size = new System.Drawing.Size(100, 20);
            this.lblSurface0REBCode.TabIndex = 14;
            this.lblSurface0REBCode.Text = "REB Kennzahl";
            this.lblSurface0REBCode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ToolTip.SetToolTip(this.lblSurface0REBCode, "Gibt die Kennzahl der Geländelinie nach REB-VB 21.013 an");
            // 
            // txtLeftWidth
            // 
            this.txtLeftWidth.BackColor = System.Drawing.Color.White;
            this.txtLeftWidth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtLeftWidth.Location = new System.Drawing.Point(331, 178);
            this.txtLeftWidth.Name = "txtLeftWidth";
            this.txtLeftWidth.TabIndex = 24;
            this.txtLeftWidth.Text = "txtLeftWidth";
            this.ToolTip.SetToolTip(this.txtLeftWidth, "Gibt die Ausdehnung an, die die Querprofile links zur Achse haben");
            // 
            // lblLeftWidth
            // 
            this.lblLeftWidth.BackColor = System.Drawing.SystemColors.Window;
            this.lblLeftWidth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblLeftWidth.Location = new System.Drawing.Point(232, 178);
            this.lblLeftWidth.Name = "lblLeftWidth";
            this.lblLeftWidth.Size = new System.Drawing.Size(100, 20);
            this.lblLeftWidth.TabIndex = 23;
            this.lblLeftWidth.Text = "Breite Links";
            this.lblLeftWidth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ToolTip.SetToolTip(this.lblLeftWidth, "Gibt die Ausdehnung an, die die Querprofile links zur Achse haben");
            // 
            // txtRightWidth
            // 
            this.txtRightWidth.BackColor = System.Drawing.Color.White;
            this.txtRightWidth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRightWidth.Location = new System.Drawing.Point(331, 197);
            this.txtRightWidth.Name = "txtRightWidth";
            this.txtRightWidth.TabIndex = 26;
            this.txtRightWidth.Text = "txtRightWidth";
            this.ToolTip.SetToolTip(this.txtRightWidth, "Gibt die Ausdehnung an, die die Querprofile rechts zur Achse haben");
            // 
            // lblRightWidth
            // 
            this.lblRightWidth.BackColor = System.Drawing.SystemColors.Window;
            this.lblRightWidth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblRightWidth.Location = new System.Drawing.Point(232, 197);
            this.lblRightWidth.Name = "lblRightWidth";
            this.lblRightWidth.Size = new System.Drawing.Size(100, 20);
            this.lblRightWidth.TabIndex = 25;
            this.lblRightWidth.Text = "Breite Rechts";
            this.lblRightWidth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ToolTip.SetToolTip(this.lblRightWidth, "Gibt die Ausdehnung an, die die Querprofile rechts zur Achse haben");
            // 
            // lstQSects
            // 
            this.lstQSects.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstQSects.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.hdrStation,
            this.hdrDescription});
            this.lstQSects.FullRowSelect = true;
            this.lstQSects.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lstQSects.HideSelection = false;
            this.lstQSects.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem});
            this.lstQSects.Location = new System.Drawing.Point(12, 12);
            this.lstQSects.MultiSelect = false;
            this.lstQSects.Name = "lstQSects";
            this.lstQSects.Size = new System.Drawing.Size(200, 341);
            this.lstQSects.TabIndex = 0;
            this.ToolTip.SetToolTip(this.lstQSects, "Liste der Querprofile, die eingefügt werden");
            this.lstQSects.View = System.Windows.Forms.View.Details;
            this.lstQSects.SelectedIndexChanged += new System.EventHandler(this.lstQSects_SelectedIndexChanged);
            // 
            // hdrStation
            // 
            this.hdrStation.Text = "Station";
            this.hdrStation.Width = 72;
            // 
            // hdrDescription
            // 
            this.hdrDescription.Text = "Bezeichnung";
            this.hdrDescription.Width = 128;
            // 
            // lblSurface1
            // 
            this.lblSurface1.BackColor = System.Drawing.SystemColors.Window;
            this.lblSurface1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblSurface1.Enabled = false;
            this.lblSurface1.Location = new System.Drawing.Point(232, 114);
            this.lblSurface1.Name = "lblSurface1";
            this.lblSurface1.Size = new System.Drawing.Size(100, 21);
            this.lblSurface1.TabIndex = 17;
            this.lblSurface1.Text = "Gelände 2";
            this.lblSurface1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ToolTip.SetToolTip(this.lblSurface1, "Gibt einen zweiten Geländehorizont an, der in die Querprofile eingefügt wird");
            // 
            // cmbSurface1
            // 
            this.cmbSurface1.BackColor = System.Drawing.Color.White;
            this.cmbSurface1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSurface1.DropDownWidth = 100;
            this.cmbSurface1.Enabled = false;
            this.cmbSurface1.Items.AddRange(new object[] {
            "0",
            "0.0",
            "0.00",
            "0.000",
            "0.0000",
            "0.00000",
            "0.000000",
            "0.0000000",
            "0.00000000"});
            this.cmbSurface1.Location = new System.Drawing.Point(331, 114);
            this.cmbSurface1.Name = "cmbSurface1";
            this.cmbSurface1.Size = new System.Drawing.Size(100, 21);
            this.cmbSurface1.TabIndex = 18;
            this.ToolTip.SetToolTip(this.cmbSurface1, "Gibt einen zweiten Geländehorizont an, der in die Querprofile eingefügt wird");
            // 
            // lblSurface0
            // 
            this.lblSurface0.BackColor = System.Drawing.SystemColors.Window;
            this.lblSurface0.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblSurface0.Location = new System.Drawing.Point(232, 50);
            this.lblSurface0.Name = "lblSurface0";
            this.lblSurface0.Size = new System.Drawing.Size(100, 21);
            this.lblSurface0.TabIndex = 11;
            this.lblSurface0.Text = "Urgelände";
            this.lblSurface0.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ToolTip.SetToolTip(this.lblSurface0, "Gibt das (Ur-)Geländemodell an, auf das sich die Querprofile beziehen");
            // 
            // cmbSurface0
            // 
            this.cmbSurface0.BackColor = System.Drawing.Color.White;
            this.cmbSurface0.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSurface0.DropDownWidth = 100;
            this.cmbSurface0.Items.AddRange(new object[] {
            "0",
            "0.0",
            "0.00",
            "0.000",
            "0.0000",
            "0.00000",
            "0.000000",
            "0.0000000",
            "0.00000000"});
            this.cmbSurface0.Location = new System.Drawing.Point(331, 50);
            this.cmbSurface0.Name = "cmbSurface0";
            this.cmbSurface0.Size = new System.Drawing.Size(100, 21);
            this.cmbSurface0.TabIndex = 12;
            this.ToolTip.SetToolTip(this.cmbSurface0, "Gibt das (Ur-)Geländemodell an, auf das sich die Querprofile beziehen");
            // 
            // lblAxis
            // 
            this.lblAxis.BackColor = System.Drawing.SystemColors.Window;
            this.lblAxis.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblAxis.Location = new System.Drawing.Point(232, 12);
            this.lblAxis.Name = "lblAxis";
            this.lblAxis.Size = new System.Drawing.Size(100, 21);
            this.lblAxis.TabIndex = 8;
            this.lblAxis.Text = "Achse";
            this.lblAxis.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ToolTip.SetToolTip(this.lblAxis, "Gibt die Achse an, auf die sich die Querprofile beziehen");
            // 
            // cmbAxis
            // 
            this.cmbAxis.BackColor = System.Drawing.Color.White;
            this.cmbAxis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAxis.DropDownWidth = 100;
            this.cmbAxis.Items.AddRange(new object[] {
            "0",
            "0.0",
            "0.00",
            "0.000",
            "0.0000",
            "0.00000",
            "0.000000",
            "0.0000000",
            "0.00000000"});
            this.cmbAxis.Location = new System.Drawing.Point(331, 12);
            this.cmbAxis.Name = "cmbAxis";
            this.cmbAxis.Size = new System.Drawing.Size(100, 21);
            this.cmbAxis.TabIndex = 9;
            this.ToolTip.SetToolTip(this.cmbAxis, "Gibt die Achse an, auf die sich die Querprofile beziehen");
            // 
            // btnSurface1Paralell
            // 
            this.btnSurface1Paralell.Enabled = false;
            this.btnSurface1Paralell.Image = ((System.Drawing.Image)(resources.GetObject("btnSurface1Paralell.Image")));
            this.btnSurface1Paralell.ImageIndex = 0;
            this.btnSurface1Paralell.ImageList = this.imgLstParalells;
            this.btnSurface1Paralell.Location = new System.Drawing.Point(435, 138);
            this.btnSurface1Paralell.Name = "btnSurface1Paralell";
            this.btnSurface1Paralell.Size = new System.Drawing.Size(26, 25);
            this.btnSurface1Paralell.TabIndex = 22;
            this.ToolTip.SetToolTip(this.btnSurface1Paralell, "Legt fest, ob eine Paralelle zum zweiten Geländehorizont eingefügt werden soll");
            this.btnSurface1Paralell.Click += new System.EventHandler(this.btnSurface1Paralell_Click);
            // 
            // imgLstParalells
            // 
            this.imgLstParalells.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imgLstParalells.ImageSize = new System.Drawing.Size(21, 22);
            this.imgLstParalells.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgLstParalells.ImageStream")));
            this.imgLstParalells.TransparentColor = System.Drawing.Color.Transparent;
            // blank placeholders for the images 0 and 1 (Mono cannot read an image list from a resource)
            this.imgLstParalells.Images.AddStrip(new System.Drawing.Bitmap(42, 22));
            // 
            // btnPickSurface1
            // 
            this.btnPickSurface1.Enabled = false;
            this.btnPickSurface1.Image = ((System.Drawing.Image)(resources.GetObject("btnPickSurface1.Image")));
            this.btnPickSurface1.Location = new System.Drawing.Point(435, 112);
            this.btnPickSurface1.Name = "btnPickSurface1";
            this.btnPickSurface1.Size = new System.Drawing.Size(26, 25);
            this.btnPickSurface1.TabIndex = 19;
            this.ToolTip.SetToolTip(this.btnPickSurface1, "Wählt das zweite Geländemodell aus der Zeichnung");
            this.btnPickSurface1.Click += new System.EventHandler(this.btnPickSurface1_Click);
            // 
            // btnSurface0Paralell
            // 
            this.btnSurface0Paralell.Image = ((System.Drawing.Image)(resources.GetObject("btnSurface0Paralell.Image")));
            this.btnSurface0Paralell.ImageIndex = 0;
            this.btnSurface0Paralell.ImageList = this.imgLstParalells;
            this.btnSurface0Paralell.Location = new System.Drawing.Point(435, 74);
            this.btnSurface0Paralell.Name = "btnSurface0Paralell";
            this.btnSurface0Paralell.Size = new System.Drawing.Size(26, 25);
            this.btnSurface0Paralell.TabIndex = 16;
            this.ToolTip.SetToolTip(this.btnSurface0Paralell, "Legt fest, ob eine Paralelle (z.B. Humusschicht) eingefügt werden soll");
            this.btnSurface0Paralell.Click += new System.EventHandler(this.btnSurface0Paralell_Click);
            // 
            // btnPickSurface0
            // 
            this.btnPickSurface0.Image = ((System.Drawing.Image)(resources.GetObject("btnPickSurface0.Image")));
            this.btnPickSurface0.Location = new System.Drawing.Point(435, 48);
            this.btnPickSurface0.Name = "btnPickSurface0";
            this.btnPickSurface0.Size = new System.Drawing.Size(26, 25);
            this.btnPickSurface0.TabIndex = 13;
            this.ToolTip.SetToolTip(this.btnPickSurface0, "Wählt das Bezugs-Geländemodell aus der Zeichnung");
            this.btnPickSurface0.Click += new System.EventHandler(this.btnPickSurface0_Click);
            // 
            // btnPickAxis
            // 
            this.btnPickAxis.Image = ((System.Drawing.Image)(resources.GetObject("btnPickAxis.Image")));
            this.btnPickAxis.Location = new System.Drawing.Point(435, 10);
            this.btnPickAxis.Name = "btnPickAxis";
            this.btnPickAxis.Size = new System.Drawing.Size(26, 25);
            this.btnPickAxis.TabIndex = 10;
            this.ToolTip.SetToolTip(this.btnPickAxis, "Wählt die Bezugs-Achse aus der Zeichnung");
            this.btnPickAxis.Click += new System.EventHandler(this.btnPickAxis_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Image = ((System.Drawing.Image)(resources.GetObject("btnRemove.Image")));
            this.btnRemove.Location = new System.Drawing.Point(217, 328);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(26, 25);
            this.btnRemove.TabIndex = 3;
            this.ToolTip.SetToolTip(this.btnRemove, "Löscht das gewählte Querprofil aus der Liste");
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Image = ((System.Drawing.Image)(resources.GetObject("btnAdd.Image")));
            this.btnAdd.Location = new System.Drawing.Point(217, 298);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(26, 25);
            this.btnAdd.TabIndex = 2;
            this.ToolTip.SetToolTip(this.btnAdd, "Fügt ein neues Querprofil in die Liste ein");
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRowCols
            // 
            this.btnRowCols.Image = ((System.Drawing.Image)(resources.GetObject("btnRowCols.Image")));
            this.btnRowCols.ImageIndex = 0;
            this.btnRowCols.ImageList = this.imgLstRowCols;
            this.btnRowCols.Location = new System.Drawing.Point(264, 268);
            this.btnRowCols.Name = "btnRowCols";
            this.btnRowCols.Size = new System.Drawing.Size(100, 85);
            this.btnRowCols.TabIndex = 27;
            this.ToolTip.SetToolTip(this.btnRowCols, "Legt den Raster fest, in dem die Querprofile in die Zeichnung eingefügt werden");
            this.btnRowCols.Click += new System.EventHandler(this.btnRowCols_Click);
            // 
            // imgLstRowCols
            // 
            this.imgLstRowCols.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imgLstRowCols.ImageSize = new System.Drawing.Size(81, 73);
            this.imgLstRowCols.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgLstRowCols.ImageStream")));
            this.imgLstRowCols.TransparentColor = System.Drawing.Color.Transparent;
            this.imgLstRowCols.Images.AddStrip(new System.Drawing.Bitmap(162, 73));
            // 
            // btnMultiAdd
            // 
            this.btnMultiAdd.BackColor = System.Drawing.SystemColors.Control;
            this.btnMultiAdd.Image = ((System.Drawing.Image)(resources.GetObject("btnMultiAdd.Image")));
            this.btnMultiAdd.Location = new System.Drawing.Point(217, 268);
            this.btnMultiAdd.Name = "btnMultiAdd";
            this.btnMultiAdd.Size = new System.Drawing.Size(26, 25);
            this.btnMultiAdd.TabIndex = 1;
            this.ToolTip.SetToolTip(this.btnMultiAdd, "Fügt mehrere Querprofile in die Liste ein");
            this.btnMultiAdd.Click += new System.EventHandler(this.btnMultiAdd_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(386, 376);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.TabIndex = 30;
            this.btnHelp.Text = "Hilfe";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(386, 344);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 29;
            this.btnCancel.Text = "Abbrechen";
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(386, 312);
            this.btnOk.Name = "btnOk";
            this.btnOk.TabIndex = 28;
            this.btnOk.Text = "Ok";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // CDlg123QS_
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(472, 410);
            this.Controls.Add(this.btnSurface1Paralell);
            this.Controls.Add(this.btnPickSurface1);
            this.Controls.Add(this.btnSurface0Paralell);
            this.Controls.Add(this.btnPickSurface0);
            this.Controls.Add(this.btnPickAxis);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.txtSurface1REBCode);
            this.Controls.Add(this.lblSurface1REBCode);
            this.Controls.Add(this.btnRowCols);
            this.Controls.Add(this.btnMultiAdd);
            this.Controls.Add(this.txtQSectDescription);
            this.Controls.Add(this.lblQSectDescription);
            this.Controls.Add(this.txtQSectStation);
            this.Controls.Add(this.lblQSectStation);
            this.Controls.Add(this.txtSurface0REBCode);
            this.Controls.Add(this.lblSurface0REBCode);
            this.Controls.Add(this.txtLeftWidth);
            this.Controls.Add(this.lblLeftWidth);
            this.Controls.Add(this.txtRightWidth);
            this.Controls.Add(this.lblRightWidth);
            this.Controls.Add(this.lstQSects);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblSurface1);
            this.Controls.Add(this.cmbSurface1);
            this.Controls.Add(this.lblSurface0);
            this.Controls.Add(this.cmbSurface0);
            this.Controls.Add(this.lblAxis);
            this.Controls.Add(this.cmbAxis);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CDlg123QS_";
            this.ShowInTaskbar = false;
            this.Text = "Querprofile erstellen";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CDlg123QS_Closing);
            this.Load += new System.EventHandler(this.CDlg123QS_Load);
            this.ResumeLayout(false);

		}
		#endregion
		#endregion Diverse

		#region Members
		/// <summary>
		/// Rebuilds the three combo boxes and the station list. The boxes hold C123ViewComboBoxItem
		/// objects, so later code casts SelectedItem back and reads Index, which is the index
		/// m_pComMgr uses and not the position in the box.
		/// </summary>
		private void ShowData(int iCurrAxisIndex, int iCurrSurfaceIndex)
		{
			cmbAxis.Items.Clear();
			cmbSurface0.Items.Clear();
			cmbSurface1.Items.Clear();

			// Box positions of the preselected axis and surface; they stay 0 when the wanted index
			// is not found, so the first entry is chosen.
			int iAxisIndexIndex = 0; 
			int iSurfaceIndexIndex = 0; 

			ArrayList axisIndices	= m_pComMgr.AxisIndices;
			for (int i=0; i<axisIndices.Count; i++)
			{
				int iIndex = (int) axisIndices[i];
	
				// The axis object is fetched through SetActiveAxis to read its description.
				CRoadAxis pAxis = m_pComMgr.SetActiveAxis((short) iIndex);
				C123ViewComboBoxItem item	= new C123ViewComboBoxItem();
				item.Index = iIndex;
				item.Description = pAxis.Description;
				int iItemIndex	= cmbAxis.Items.Add(item);
				if (iIndex == iCurrAxisIndex) 
					iAxisIndexIndex = iItemIndex;
			}
			cmbAxis.SelectedIndex	= iAxisIndexIndex;

			// The leading '<kein>' entry makes positions in cmbSurface1 one higher than in
			// cmbSurface0 for the same surface; btnOk_Click treats position 0 as no second
			// surface.
			cmbSurface1.Items.Add("<kein>");
			ArrayList surfaceIndices	= m_pComMgr.SurfaceIndices;
			for (int i=0; i<surfaceIndices.Count; i++)
			{
				int	iSurfaceIndex	=(int) surfaceIndices[i];

				C123ViewComboBoxItem item	=	new C123ViewComboBoxItem();
				item.Index	=	iSurfaceIndex;
				// Surfaces are shown one-based, so surface index 0 becomes "DGM 1".
				item.Description	=	"DGM " + Convert.ToString(iSurfaceIndex + 1);
				int	iSurfaceIndex1	=	cmbSurface0.Items.Add(item);
				cmbSurface1.Items.Add(item);
				if (iSurfaceIndex == iCurrSurfaceIndex) 
					iSurfaceIndexIndex = iSurfaceIndex1;
			}
			cmbSurface0.SelectedIndex	=	iSurfaceIndexIndex;
			cmbSurface1.SelectedIndex	=	0;

			// Image 0 shows a parallel switched on, image 1 switched off; the click handlers use
			// the same mapping.
			btnSurface0Paralell.ImageIndex	=	(m_bDrawParalell0) ? 0 : 1;
			btnSurface1Paralell.ImageIndex	=	(m_bDrawParalell1) ? 0 : 1;

			// Load the stations already held by IQSectMultiInsert, one row each with station text
			// and description.
			int	iQSectCount	= m_pComMgr.IQSectMultiInsert.GetQSectInsertCount();

			for (int i=0; i<iQSectCount; i++)
			{
				double	dStation;
				string	sDescription;
				m_pComMgr.IQSectMultiInsert.GetQSect(i, out dStation, out sDescription);

				ListViewItem	pListViewItem	=	new ListViewItem();
				pListViewItem.Text			=	dStation.ToString(ComManager.StationMask);
				pListViewItem.SubItems.Add(sDescription);
				lstQSects.Items.Add(pListViewItem);
			}
			// Drops the item InitializeComponent puts into the list; the loop above only appends,
			// so that item is still at position 0.
			lstQSects.Items.Remove(lstQSects.Items[0]);

			txtSurface0REBCode.Text	= m_Default.String(C123_RN_QSECT_MI_SURFACE_0_BL_CODE);
			txtSurface1REBCode.Text	= m_Default.String(C123_RN_QSECT_MI_SURFACE_1_BL_CODE);
			txtLeftWidth.Text		= m_Default.Double(C123_RN_QSECT_MI_LEFT_WIDTH).ToString(ComManager.DistanceMask);
			txtRightWidth.Text		= m_Default.Double(C123_RN_QSECT_MI_RIGHT_WIDTH).ToString(ComManager.DistanceMask);
			// No row is selected yet, so the edit boxes start empty and stay disabled as set in
			// InitializeComponent.
			txtQSectStation.Text	= "";
			txtQSectDescription.Text= "";
			// Image 1 stands for rows first, image 0 for columns first, matching btnRowCols_Click.
			btnRowCols.ImageIndex	=	(m_bFillRowsFirst) ? 1 : 0;
		}

		/// <summary>
		/// Writes the edit boxes back into m_pLastSelection so pending edits reach the list before
		/// it is read; it repeats the write-back that lstQSects_SelectedIndexChanged does before
		/// switching rows.
		/// </summary>
		private void StoreLastSelection()
		{
			if (m_pLastSelection != null)
			{
				// Only acts while a row is being edited; a non numeric station text is not taken,
				// the row keeps its station.
				double dStation;
				if (double.TryParse(txtQSectStation.Text, out dStation))
					m_pLastSelection.Text = dStation.ToString(ComManager.StationMask);

				// Rows normally carry the description as sub item 1; one is added if a row has
				// only its station text.
				if (m_pLastSelection.SubItems.Count > 1)
				{
					m_pLastSelection.SubItems[1].Text = txtQSectDescription.Text;
				}
				else
				{
					m_pLastSelection.SubItems.Add(txtQSectDescription.Text);
				}
			}
		}
		/// <summary>
		/// Runs from the Closing handler, so the position is saved whether the dialog ends with Ok
		/// or Cancel.
		/// </summary>
		private void StoreLocation()
		{
			m_pComMgr.Defaults.SetInteger(QS_MULTI_INSERT_FORM_POS_X, this.DesktopLocation.X);
			m_pComMgr.Defaults.SetInteger(QS_MULTI_INSERT_FORM_POS_Y, this.DesktopLocation.Y);
		}

		/// <summary>
		/// Runs from the Load handler and puts the dialog where StoreLocation left it.
		/// </summary>
		private void RestoreLocation()
		{
			int x = m_pComMgr.Defaults.Int(QS_MULTI_INSERT_FORM_POS_X);
			int y = m_pComMgr.Defaults.Int(QS_MULTI_INSERT_FORM_POS_Y);

			this.SetDesktopLocation(x, y);
		}

		#endregion Members

		#region Event Handlers

		/// <summary>
		/// Checks the list, pushes all settings and stations into IQSectMultiInsert, saves
		/// defaults, and only then closes with OK.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Nothing can be drawn without a station, so the dialog stays open.
			if (lstQSects.Items.Count == 0)
			{ // Es sind keine QSects vorhanden
				MessageBox.Show("Bitte wählen Sie zumindest eine Station, an der ein Querprofil gezeichnet werden soll.");
				return;
			}

			// Flush the row being edited into the list before the list is read below.
			StoreLastSelection();

			// The casts rely on ShowData having filled the combo boxes with C123ViewComboBoxItem
			// objects.
			object	selItem			=	cmbAxis.SelectedItem;
			C123ViewComboBoxItem item;
			item						=	(C123ViewComboBoxItem) selItem;
			m_pComMgr.IQSectMultiInsert.AxisIndex	=	item.Index;

			item						=	(C123ViewComboBoxItem) cmbSurface0.SelectedItem;
			m_pComMgr.IQSectMultiInsert.Surface0Index	=	item.Index;
			m_pComMgr.IQSectMultiInsert.Surface0BorderlineCode	=	txtSurface0REBCode.Text;
			m_Default.SetString(C123_RN_QSECT_MI_SURFACE_0_BL_CODE, txtSurface0REBCode.Text);
			// The short flags use 1 for on and 0 for off; distance and code are only set here
			// while the parallel is on.
			m_pComMgr.IQSectMultiInsert.Surface0Paralell	=	(short) ((m_bDrawParalell0) ? 1 : 0);
			if (m_bDrawParalell0)
			{
				m_pComMgr.IQSectMultiInsert.Surface0ParalellDistance	=	m_dParaDist0;
				m_pComMgr.IQSectMultiInsert.Surface0ParalellBorderlineCode = m_sBorderlineCodePara0;
			}

			// Position 0 is the '<kein>' entry, so only a real surface turns UseSurface1 on.
			if (cmbSurface1.SelectedIndex > 0)
			{
				item						=	(C123ViewComboBoxItem) cmbSurface1.SelectedItem;
				m_pComMgr.IQSectMultiInsert.Surface1Index	=	item.Index;
				m_pComMgr.IQSectMultiInsert.Surface1BorderlineCode	=	txtSurface1REBCode.Text;
				m_Default.SetString(C123_RN_QSECT_MI_SURFACE_1_BL_CODE, txtSurface1REBCode.Text);
				m_pComMgr.IQSectMultiInsert.UseSurface1	=	1;
				m_pComMgr.IQSectMultiInsert.Surface1Paralell	=	(short) ((m_bDrawParalell1) ? 1 : 0);
				if (m_bDrawParalell1)
				{
					m_pComMgr.IQSectMultiInsert.Surface1ParalellDistance	=	m_dParaDist1;
					m_pComMgr.IQSectMultiInsert.Surface1ParalellBorderlineCode = m_sBorderlineCodePara1;
				}
			}
			else
			{
				m_pComMgr.IQSectMultiInsert.UseSurface1					=	0;
			}

			// A non numeric width keeps the dialog open, as in the grid dialog.
			double	dLeftWidth;
			if (!double.TryParse(txtLeftWidth.Text, out dLeftWidth))
				return;
			// Each width reaches IQSectMultiInsert and the defaults only after it parses; the
			// settings set above are already written when a later width is rejected.
			m_pComMgr.IQSectMultiInsert.LeftWidth	=	dLeftWidth;
			m_Default.SetDouble(C123_RN_QSECT_MI_LEFT_WIDTH, dLeftWidth);
			double	dRightWidth;
			if (!double.TryParse(txtRightWidth.Text, out dRightWidth))
				return;
			m_pComMgr.IQSectMultiInsert.RightWidth	=	dRightWidth;
			m_Default.SetDouble(C123_RN_QSECT_MI_RIGHT_WIDTH, dRightWidth);

			
			// Grid values come from the m_ fields, which only the grid dialog changes.
			m_pComMgr.IQSectMultiInsert.FillRowsFirst	=	(short) ((m_bFillRowsFirst) ? 1 : 0);
			m_Default.SetBoolean(C123_RN_QSECT_MI_FILL_ROWS_FIRST, m_bFillRowsFirst);
			m_pComMgr.IQSectMultiInsert.RowColSize = m_iMaxRowsCols;
			m_Default.SetInteger(C123_RN_QSECT_MI_MAX_ROW_COLUMN, m_iMaxRowsCols);
			m_pComMgr.IQSectMultiInsert.RowDistance = m_dRowDistance;
			m_Default.SetDouble(C123_RN_QSECT_MI_ROW_DISTANCE, m_dRowDistance);
			m_pComMgr.IQSectMultiInsert.ColumnDistance = m_dColumnDistance;
			m_Default.SetDouble(C123_RN_QSECT_MI_COLUMN_DISTANCE, m_dColumnDistance);

			// The list replaces the held stations as a whole: ResetQSects first, then one AddQSect
			// per row in list order.
			m_pComMgr.IQSectMultiInsert.ResetQSects();
			foreach (ListViewItem item1 in lstQSects.Items)
			{
				double dStation	=	Convert.ToDouble(item1.Text);
				string dDescription = "";
				if (item1.SubItems.Count > 1)
				{
					dDescription = item1.SubItems[1].Text;
				}
				m_pComMgr.IQSectMultiInsert.AddQSect(item1.SubItems[1].Text, dStation);
			}

			// Setting DialogResult before Close lets the caller of ShowDialog see OK; the Closing
			// handler still stores the position.
			this.DialogResult	=	DialogResult.OK;
			Close();
		}

		/// <summary>
		/// The grid dialog gets the current values and writes them back into the four fields only
		/// on OK; nothing is saved as a default until btnOk_Click.
		/// </summary>
		private void btnRowCols_Click(object sender, System.EventArgs e)
		{
			CDlg123QS_Grid pDlg	=	new CDlg123QS_Grid(m_pComMgr, m_bFillRowsFirst, m_iMaxRowsCols, m_dRowDistance, m_dColumnDistance);
			if (pDlg.ShowDialog() == DialogResult.OK)
			{
				pDlg.GetData(out m_bFillRowsFirst, out m_iMaxRowsCols, out m_dRowDistance, out m_dColumnDistance);
				btnRowCols.ImageIndex	=	(m_bFillRowsFirst) ? 1 : 0;
			}
		}

		/// <summary>
		/// Keeps the edit boxes bound to the single selected row. The first block writes the boxes
		/// back into the row edited so far; the rest enables the boxes only when exactly one row is
		/// selected and loads that row. With MultiSelect off, any other count means nothing is
		/// selected, and m_pLastSelection becomes null so no later write-back goes to an old row.
		/// </summary>
		private void lstQSects_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (m_pLastSelection != null)
			{
				double dStation;
				if (double.TryParse(txtQSectStation.Text, out dStation))
					m_pLastSelection.Text = dStation.ToString(ComManager.StationMask);

				if (m_pLastSelection.SubItems.Count > 1)
				{
					m_pLastSelection.SubItems[1].Text = txtQSectDescription.Text;
				}
				else
				{
					m_pLastSelection.SubItems.Add(txtQSectDescription.Text);
				}
			}

			ListView.SelectedListViewItemCollection	pListViewCollection	= lstQSects.SelectedItems;

			lblQSectStation.Enabled			=	(pListViewCollection.Count == 1);
			lblQSectDescription.Enabled		=	(pListViewCollection.Count == 1);
			txtQSectStation.Enabled			=	(pListViewCollection.Count == 1);
			txtQSectDescription.Enabled		=	(pListViewCollection.Count == 1);

			if (pListViewCollection.Count != 1)
			{
				txtQSectStation.Text = "";
				txtQSectDescription.Text = "";
				m_pLastSelection = null;
			}
			else
			{
				m_pLastSelection = pListViewCollection[0];

				txtQSectStation.Text = m_pLastSelection.Text;
				if (m_pLastSelection.SubItems.Count > 1)
				{
					txtQSectDescription.Text = m_pLastSelection.SubItems[1].Text;
				}
			}
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// Stations are picked on the axis chosen in cmbAxis, made active here.
			C123ViewComboBoxItem item = (C123ViewComboBoxItem) cmbAxis.SelectedItem;
			CRoadAxis pAxis = m_pComMgr.SetActiveAxis((short)item.Index);

			// PickStation returns false when no station was picked, and the list is then left as
			// it is.
			double dStation;
			bool bPicked = pAxis.PickStation(this, out dStation);	
			if (bPicked)
			{
				ListViewItem pListViewItem				=	new ListViewItem();
				pListViewItem.Text						=	dStation.ToString(ComManager.StationMask);
				// An empty description keeps sub item 1 present for btnOk_Click.
				pListViewItem.SubItems.Add("");
				// The new row becomes the selected one, and focus then moves to the description
				// box so a name can be typed at once.
				pListViewItem.Selected					=	true;

				lstQSects.Items.Add(pListViewItem);
				txtQSectDescription.Select();
			}
		}

		/// <summary>
		/// Removes the one selected row and selects the row that moves into its place. Example:
		/// with rows 0, 1, 2 and row 1 removed, the former row 2 is now at position 1 and gets
		/// selected; removing row 2 of three leaves position 2 empty, so nothing is selected.
		/// </summary>
		private void btnRemove_Click(object sender, System.EventArgs e)
		{
			ListView.SelectedListViewItemCollection	pListViewCollection	= lstQSects.SelectedItems;
			if (pListViewCollection.Count != 1)
				return;

			m_pLastSelection	= pListViewCollection[0];
			int	iIndex			= m_pLastSelection.Index;
			lstQSects.Items.Remove(m_pLastSelection);
			// Cleared before the next row is selected, so the selection handler does not write the
			// edit boxes into the removed row.
			m_pLastSelection	= null;

			if (lstQSects.Items.Count > iIndex)
			{
				ListViewItem pListViewItem	= lstQSects.Items[iIndex];
				if (pListViewItem != null)
				{
					pListViewItem.Selected = true;
				}
			}
		}

		/// <summary>
		/// Opens CDlg123QS_Multiple seeded with the chosen axis' start and end station and the
		/// saved interval, start index, prefix and suffix, then appends one row per generated
		/// station after the existing rows.
		/// </summary>
		private void btnMultiAdd_Click(object sender, System.EventArgs e)
		{
			StoreLastSelection();

			object selItem = cmbAxis.SelectedItem;
			C123ViewComboBoxItem item;
			item = (C123ViewComboBoxItem) selItem;

			CRoadAxis pAxis = m_pComMgr.SetActiveAxis((short)item.Index);
			System.Diagnostics.Debug.Assert(pAxis != null);
			if (pAxis == null)
				return;

			double	dMin			= pAxis.StartStation;
			double	dMax			= pAxis.EndStation;
			double	dInterval		= m_Default.Double(CDlg123QS_.C123_RN_QSECT_MI_INTERVALL);
			int		iStartIndex		= m_Default.Int(CDlg123QS_.C123_RN_QSECT_MI_START_INDEX);
			string	sPrefix			= m_Default.String(CDlg123QS_.C123_RN_QSECT_MI_PREFIX);
			string	sSuffix			= m_Default.String(CDlg123QS_.C123_RN_QSECT_MI_SUFFIX);

			CDlg123QS_Multiple pDlg = new CDlg123QS_Multiple(this, m_pComMgr, dMin, dMax, 
					dInterval, iStartIndex, sPrefix, sSuffix);
			if (pDlg.ShowDialog() == DialogResult.OK)
			{
				pDlg.GetData(out dMin, out dMax, out dInterval, out iStartIndex, out sPrefix, out sSuffix);

				// Rows are only generated when the range is not reversed and the interval is above
				// zero (otherwise the loop would never end). Example: start 0, end 100, interval 20,
				// start index 1, prefix "QP" gives stations 0, 20, 40, 60, 80, 100 named QP1 to QP6.
				if (dMax >= dMin && dInterval > 0)
				{
					int iNumber = 0;
					for (	double	dStation = dMin;
							dStation <= dMax;
							dStation += dInterval)
					{
						int iCurrStationIndex	=	iStartIndex + iNumber;
						ListViewItem	pListViewItem	=	new ListViewItem();
						pListViewItem.Text				=	dStation.ToString(ComManager.StationMask);
						pListViewItem.SubItems.Add(sPrefix + iCurrStationIndex.ToString() + sSuffix);
						lstQSects.Items.Add(pListViewItem);

						iNumber++;
					}
				}

				// The sub dialog's values become the next defaults even when no rows were
				// generated.
				m_Default.SetDouble(CDlg123QS_.C123_RN_QSECT_MI_INTERVALL, dInterval);
				m_Default.SetInteger(CDlg123QS_.C123_RN_QSECT_MI_START_INDEX, iStartIndex);
				m_Default.SetString(CDlg123QS_.C123_RN_QSECT_MI_PREFIX, sPrefix);
				m_Default.SetString(CDlg123QS_.C123_RN_QSECT_MI_SUFFIX, sSuffix);
			}
		}

		/// <summary>
		/// Lets the user pick an axis in the drawing and selects the box entry with the same Index;
		/// an index not in the box leaves the selection unchanged.
		/// </summary>
		private void btnPickAxis_Click(object sender, System.EventArgs e)
		{
			int iIndex;
			if (m_pComMgr.PickRoadAxis(this, out iIndex))
			{
				foreach (C123ViewComboBoxItem item in cmbAxis.Items)
				{
					if (item.Index != iIndex) 
						continue;

					cmbAxis.SelectedItem = item;
					break;
				}
			}
		}
		/// <summary>
		/// Same matching as btnPickAxis_Click, for the reference surface box.
		/// </summary>
		private void btnPickSurface0_Click(object sender, System.EventArgs e)
		{
			int iIndex; 
			if (m_pComMgr.PickSurface(this, out iIndex))
			{
				foreach (C123ViewComboBoxItem item in cmbSurface0.Items)
				{
					if (item.Index != iIndex) 
						continue;

					cmbSurface0.SelectedItem = item;
					break;
				}
			}
		}

		/// <summary>
		/// Unlike the grid values, the parallel settings are saved as defaults as soon as the sub
		/// dialog closes with OK; distance and code are only saved while the parallel is on.
		/// </summary>
		private void btnSurface0Paralell_Click(object sender, System.EventArgs e)
		{
			CDlg123QS_Paralell pDlg	=	new CDlg123QS_Paralell(m_pComMgr, m_bDrawParalell0, m_dParaDist0, m_sBorderlineCodePara0);
			if (pDlg.ShowDialog() == DialogResult.OK)
			{
				pDlg.GetData(out m_bDrawParalell0, out m_dParaDist0, out m_sBorderlineCodePara0);

				m_Default.SetBoolean(C123_RN_QSECT_MI_SURFACE_0_PARA_DRAW, m_bDrawParalell0);
				if (m_bDrawParalell0)
				{
					m_Default.SetDouble(C123_RN_QSECT_MI_SURFACE_0_PARA_DISTANCE, m_dParaDist0);
					m_Default.SetString(C123_RN_QSECT_MI_SURFACE_0_PARA_BL_CODE, m_sBorderlineCodePara0);
				}

				btnSurface0Paralell.ImageIndex	=	(m_bDrawParalell0) ? 0 : 1;
			}
		}

		/// <summary>
		/// Same matching as btnPickSurface0_Click, for the second surface box.
		/// </summary>
		private void btnPickSurface1_Click(object sender, System.EventArgs e)
		{
			int iIndex; 
			if (m_pComMgr.PickSurface(this, out iIndex))
			{
				foreach (C123ViewComboBoxItem item in cmbSurface1.Items)
				{
					if (item.Index != iIndex) 
						continue;

					cmbSurface1.SelectedItem = item;
					break;
				}
			}
		}
		/// <summary>
		/// Same flow as btnSurface0Paralell_Click for the second surface, under the Surface1 value
		/// names.
		/// </summary>
		private void btnSurface1Paralell_Click(object sender, System.EventArgs e)
		{
			CDlg123QS_Paralell pDlg	=	new CDlg123QS_Paralell(m_pComMgr, m_bDrawParalell1, m_dParaDist1, m_sBorderlineCodePara1);
			if (pDlg.ShowDialog() == DialogResult.OK)
			{
				pDlg.GetData(out m_bDrawParalell1, out m_dParaDist1, out m_sBorderlineCodePara1);

				m_Default.SetBoolean(C123_RN_QSECT_MI_SURFACE_1_PARA_DRAW, m_bDrawParalell1);
				if (m_bDrawParalell1)
				{
					m_Default.SetDouble(C123_RN_QSECT_MI_SURFACE_1_PARA_DISTANCE, m_dParaDist1);
					m_Default.SetString(C123_RN_QSECT_MI_SURFACE_1_PARA_BL_CODE, m_sBorderlineCodePara1);
				}

				btnSurface1Paralell.ImageIndex	=	(m_bDrawParalell1) ? 0 : 1;
			}
		}

		private void CDlg123QS_Load(object sender, System.EventArgs e)
		{
			RestoreLocation();
		}
		private void CDlg123QS_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			StoreLocation();
		}
	    private void btnHelp_Click(object sender, System.EventArgs e)
        {
			// Opens help for the topic given by C123HELP_QSECT_DRAW_SURFACE through the
			// application object.
			m_pComMgr.IApp.CallHelp(C123HELP_QSECT_DRAW_SURFACE);
 		}
		#endregion Event Handlers

	}
}
