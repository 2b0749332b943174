/*
 * A modal Windows Forms dialog for editing one area type's name and its four bounding terrains:
 * upper, lower, left and right. Execute stores the axis data, the name and the section options in
 * fields, fills the controls through DisplayData, and then shows the dialog. The OK handler writes
 * the name and borders through SetAreaType and records the new name, which Execute hands back
 * through its ref parameter. Cancel or Esc, via CancelButton, closes the dialog and leaves the
 * name unchanged.
 */
using System;
using System.Windows.Forms;

namespace C123GUI
{
    public partial class dlgREB21013AreaType : Form
    {
        private const string C123_NO_BORDER = "--";
        private System.ComponentModel.IContainer components;
        private TextBox _txtDescription;
        internal virtual TextBox txtDescription { get => _txtDescription; set => _txtDescription = value; }
        private Label _lblDescription;
        internal virtual Label lblDescription { get => _lblDescription; set => _lblDescription = value; }
        private Label _lblUpperBorder;
        internal virtual Label lblUpperBorder { get => _lblUpperBorder; set => _lblUpperBorder = value; }
        private C123ComboBox _cmbUpperBorder;
        internal virtual C123ComboBox cmbUpperBorder { get => _cmbUpperBorder; set => _cmbUpperBorder = value; }
        private Label _lblLowerBorder;
        internal virtual Label lblLowerBorder { get => _lblLowerBorder; set => _lblLowerBorder = value; }
        private C123ComboBox _cmbLowerBorder;
        internal virtual C123ComboBox cmbLowerBorder { get => _cmbLowerBorder; set => _cmbLowerBorder = value; }
        private Label _lblLeftBorder;
        internal virtual Label lblLeftBorder { get => _lblLeftBorder; set => _lblLeftBorder = value; }
        private C123ComboBox _cmbLeftBorder;
        internal virtual C123ComboBox cmbLeftBorder { get => _cmbLeftBorder; set => _cmbLeftBorder = value; }
        private Label _lblRightBorder;
        internal virtual Label lblRightBorder { get => _lblRightBorder; set => _lblRightBorder = value; }
        private C123ComboBox _cmbRightBorder;
        internal virtual C123ComboBox cmbRightBorder { get => _cmbRightBorder; set => _cmbRightBorder = value; }
        private Label _Label1;
        internal virtual Label Label1 { get => _Label1; set => _Label1 = value; }
        private Button _btnOk;
        internal virtual Button btnOk
        {
            get => _btnOk;
            // Detaches the handler from the previous button before attaching it to the new one, so
            // a reassigned button never fires btnOk_Click twice and the old button stops firing
            // it.
            set
            {
                EventHandler handler = btnOk_Click;
                if (_btnOk != null) _btnOk.Click -= handler;
                _btnOk = value;
                if (_btnOk != null) _btnOk.Click += handler;
            }
        }

        private Button _btnHelp;
        internal virtual Button btnHelp
        {
            get => _btnHelp;
            set
            {
                EventHandler handler = btnHelp_Click;
                if (_btnHelp != null) _btnHelp.Click -= handler;
                _btnHelp = value;
                if (_btnHelp != null) _btnHelp.Click += handler;
            }
        }

        private Button _btnCancel;
        internal virtual Button btnCancel { get => _btnCancel; set => _btnCancel = value; }
        private ToolTip _ttip;
        internal virtual ToolTip ttip { get => _ttip; set => _ttip = value; }
        
        public dlgREB21013AreaType()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// The components container owns the ToolTip, so disposing it here releases the tooltip
        /// too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(dlgREB21013AreaType));
            this.lblUpperBorder = new System.Windows.Forms.Label();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.cmbUpperBorder = new C123GUI.C123ComboBox();
            this.lblLowerBorder = new System.Windows.Forms.Label();
            this.cmbLowerBorder = new C123GUI.C123ComboBox();
            this.lblLeftBorder = new System.Windows.Forms.Label();
            this.cmbLeftBorder = new C123GUI.C123ComboBox();
            this.lblRightBorder = new System.Windows.Forms.Label();
            this.cmbRightBorder = new C123GUI.C123ComboBox();
            this.Label1 = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.ttip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // lblUpperBorder
            // 
            this.lblUpperBorder.BackColor = System.Drawing.SystemColors.Window;
            this.lblUpperBorder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblUpperBorder.Location = new System.Drawing.Point(7, 51);
            this.lblUpperBorder.Name = "lblUpperBorder";
            this.lblUpperBorder.Size = new System.Drawing.Size(100, 21);
            this.lblUpperBorder.TabIndex = 7;
            this.lblUpperBorder.Text = "Oben";
            this.lblUpperBorder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtDescription
            // 
            this.txtDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtDescription.Location = new System.Drawing.Point(106, 10);
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Size = new System.Drawing.Size(101, 20);
            this.txtDescription.TabIndex = 6;
            this.txtDescription.Text = "txtDescription";
            // 
            // lblDescription
            // 
            this.lblDescription.BackColor = System.Drawing.SystemColors.Window;
            this.lblDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDescription.Location = new System.Drawing.Point(7, 10);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(100, 20);
            this.lblDescription.TabIndex = 5;
            this.lblDescription.Text = "Bezeichnung";
            this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbUpperBorder
            // 
            this.cmbUpperBorder.DropDownWidth = 101;
            this.cmbUpperBorder.Items.AddRange(new object[] { "2D", "3D" });
            this.cmbUpperBorder.Location = new System.Drawing.Point(106, 51);
            this.cmbUpperBorder.MaxDropDownItems = 12;
            this.cmbUpperBorder.Name = "cmbUpperBorder";
            this.cmbUpperBorder.Size = new System.Drawing.Size(101, 21);
            this.cmbUpperBorder.TabIndex = 8;
            // 
            // lblLowerBorder
            // 
            this.lblLowerBorder.BackColor = System.Drawing.SystemColors.Window;
            this.lblLowerBorder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblLowerBorder.Location = new System.Drawing.Point(7, 71);
            this.lblLowerBorder.Name = "lblLowerBorder";
            this.lblLowerBorder.Size = new System.Drawing.Size(100, 21);
            this.lblLowerBorder.TabIndex = 9;
            this.lblLowerBorder.Text = "Unten";
            this.lblLowerBorder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbLowerBorder
            // 
            this.cmbLowerBorder.DropDownWidth = 101;
            this.cmbLowerBorder.Items.AddRange(new object[] { "2D", "3D" });
            this.cmbLowerBorder.Location = new System.Drawing.Point(106, 71);
            this.cmbLowerBorder.MaxDropDownItems = 12;
            this.cmbLowerBorder.Name = "cmbLowerBorder";
            this.cmbLowerBorder.Size = new System.Drawing.Size(101, 21);
            this.cmbLowerBorder.TabIndex = 10;
            // 
            // lblLeftBorder
            // 
            this.lblLeftBorder.BackColor = System.Drawing.SystemColors.Window;
            this.lblLeftBorder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblLeftBorder.Location = new System.Drawing.Point(7, 91);
            this.lblLeftBorder.Name = "lblLeftBorder";
            this.lblLeftBorder.Size = new System.Drawing.Size(100, 21);
            this.lblLeftBorder.TabIndex = 11;
            this.lblLeftBorder.Text = "Links";
            this.lblLeftBorder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbLeftBorder
            // 
            this.cmbLeftBorder.DropDownWidth = 101;
            this.cmbLeftBorder.Items.AddRange(new object[] { "2D", "3D" });
            this.cmbLeftBorder.Location = new System.Drawing.Point(106, 91);
            this.cmbLeftBorder.MaxDropDownItems = 12;
            this.cmbLeftBorder.Name = "cmbLeftBorder";
            this.cmbLeftBorder.Size = new System.Drawing.Size(101, 21);
            this.cmbLeftBorder.TabIndex = 12;
            // 
            // lblRightBorder
            // 
            this.lblRightBorder.BackColor = System.Drawing.SystemColors.Window;
            this.lblRightBorder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblRightBorder.Location = new System.Drawing.Point(7, 111);
            this.lblRightBorder.Name = "lblRightBorder";
            this.lblRightBorder.Size = new System.Drawing.Size(100, 21);
            this.lblRightBorder.TabIndex = 13;
            this.lblRightBorder.Text = "Rechts";
            this.lblRightBorder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbRightBorder
            // 
            this.cmbRightBorder.DropDownWidth = 101;
            this.cmbRightBorder.Items.AddRange(new object[] { "2D", "3D" });
            this.cmbRightBorder.Location = new System.Drawing.Point(106, 111);
            this.cmbRightBorder.MaxDropDownItems = 12;
            this.cmbRightBorder.Name = "cmbRightBorder";
            this.cmbRightBorder.Size = new System.Drawing.Size(101, 21);
            this.cmbRightBorder.TabIndex = 14;
            // 
            // Label1
            // 
            this.Label1.Location = new System.Drawing.Point(6, 34);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(100, 17);
            this.Label1.TabIndex = 15;
            this.Label1.Text = "Begrenzungslinien";
            this.Label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(226, 74);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.TabIndex = 22;
            this.btnHelp.Text = "Hilfe";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(226, 42);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 21;
            this.btnCancel.Text = "Abbrechen";
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(226, 10);
            this.btnOk.Name = "btnOk";
            this.btnOk.TabIndex = 20;
            this.btnOk.Text = "Ok";
            // 
            // dlgREB21013AreaType
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(307, 141);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.lblRightBorder);
            this.Controls.Add(this.cmbRightBorder);
            this.Controls.Add(this.lblLeftBorder);
            this.Controls.Add(this.cmbLeftBorder);
            this.Controls.Add(this.lblLowerBorder);
            this.Controls.Add(this.cmbLowerBorder);
            this.Controls.Add(this.lblUpperBorder);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.cmbUpperBorder);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlgREB21013AreaType";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "dlgREB21013AreaType";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Both fields are set only by Execute; DisplayData and the button handlers assume Execute
        /// ran first.
        /// </summary>
        private Interop.C123YardXRXLib.I123AxisData _itfAxData;
        private C123SECTOPT _Opt;

        private string _strAreaType;
        public string AreaType
        {
            get
            {
                return _strAreaType;
            }
        }

        /// <summary>
        /// Only strAreaType is written back. It changes only if OK succeeded, because _strAreaType
        /// is reassigned only in btnOk_Click.
        /// </summary>
        public DialogResult Execute(ref Interop.C123YardXRXLib.I123AxisData itfAxData, ref string strAreaType, ref C123SECTOPT opt)
        {
            _itfAxData = itfAxData;
            _strAreaType = strAreaType;
            _Opt = opt;

            DisplayData();
            DialogResult result = ShowDialog();
            strAreaType = _strAreaType;
            return result;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            _Opt.IApp.CallHelp(110);
        }
        /// <summary>
        /// The order upper, lower, left, right must match the values array in DisplayData and
        /// b[0]..b[3] in btnOk_Click.
        /// </summary>
        private C123ComboBox[] Borders()
        {
            return new[] { cmbUpperBorder, cmbLowerBorder, cmbLeftBorder, cmbRightBorder };
        }

        /// <summary>
        /// Shows the area type (empty name: a new one) with its bounding terrains; the borders offer
        /// the terrains of the active cross section (empty: none).
        /// </summary>
        private void DisplayData()
        {
            string descr = "", upper = "", lower = "", left = "", right = "";
            int isArea;
            // A null or empty name means a new area type: GetAreaType is skipped and all four
            // borders stay "".
            if (!string.IsNullOrEmpty(_strAreaType))
                _itfAxData.GetAreaType(_strAreaType, out descr, out isArea, out upper, out lower, out left, out right);
            txtDescription.Text = _strAreaType ?? "";
            string[] values = { upper, lower, left, right };
            // The terrain list is fetched once and reused for all four combo boxes.
            string[] terrains = (string[])_Opt.ISect.GetTerrains();
            C123ComboBox[] borders = Borders();
            for (int i = 0; i < borders.Length; i++)
            {
                borders[i].Items.Clear();
                // The leading empty item lets the user choose no border, and it is what an empty
                // value selects.
                borders[i].Items.Add("");
                foreach (string t in terrains)
                {
                    // ITerr is positioned by SetTerrain, so Description must be read after it for
                    // each terrain.
                    _Opt.ITerr.SetTerrain(t);
                    borders[i].Items.Add(_Opt.ITerr.Description);
                }
                // A stored border missing from the current section's terrains is appended so it
                // can still be selected. For example, "X" not among the descriptions becomes the
                // last item and is shown as selected.
                if (values[i].Length > 0 && !borders[i].Items.Contains(values[i]))
                    borders[i].Items.Add(values[i]);
                borders[i].SelectedItem = values[i];
            }
        }

        /// <summary>Stores the area type under the name entered (renaming it) with its borders; a name is required.</summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // A name of only spaces trims to empty and is rejected; the dialog stays open.
            string name = txtDescription.Text.Trim();
            if (name.Length == 0)
            {
                MessageBox.Show("Bitte einen Namen für den Flächentyp eingeben.", Text);
                return;
            }
            C123ComboBox[] b = Borders();
            // The old name (empty for a new type) and the new name are passed together, and the
            // border values come from each combo's Text, so typed entries are stored as well.
            _itfAxData.SetAreaType(_strAreaType, name, "Fläche nach REB-VB 21.013", b[0].Text, b[1].Text, b[2].Text, b[3].Text);
            _strAreaType = name;
            // Setting DialogResult closes the modal dialog, and ShowDialog in Execute returns OK.
            DialogResult = DialogResult.OK;
        }
    }
}
