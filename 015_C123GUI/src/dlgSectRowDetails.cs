/*
 * Shows a dialog for one section table row where the user chooses the kinds of stations at which
 * the row shows its values, and for height-difference rows also a reference terrain, a sign mode
 * and a correction value. Initialize stores the options structure and a multi-update callback,
 * takes the row interface from opt.IRow and calls DisplayData. DisplayData shows a checkbox only
 * for reasons the row reports as possible and stacks the visible ones 26 pixels apart. On Ok,
 * btnOk_Click checks the correction text, StoreData writes the choices back to this row and,
 * through the callback, to other rows, and StoreLocation saves the window position that the Load
 * handler restores. Initialize has to run before the form loads, because RestoreLocation reads its
 * defaults through _Opt.
 */
namespace C123GUI
{
    
    
    public partial class dlgSectRowDetails : global::System.Windows.Forms.Form
    {
        /// <summary>
        /// Row interface cast from _Opt.IRow in Initialize. Every read and write of reason flags
        /// and height-difference details goes through it. StoreData points it at other rows by name
        /// inside the callback and then points it back at this row.
        /// </summary>
        private Interop.C123YardXRXLib.Co123SectTableRow _itfRow;
        /// <summary>
        /// Options for user input reasons.
        /// </summary>
        private global::C123GUI.C123SECTOPT _Opt;
        /// <summary>
        /// Flags for the different states of a reason.
        /// </summary>
        private const short C123_STRR_NOT_POSSIBLE = 0;
        /// <summary>
        /// Flags for the different states of a reason.
        /// </summary>
        private const short C123_STRR_POSSIBLE = 1;
        /// <summary>
        /// Flags for the different states of a reason.
        /// </summary>
        private const short C123_STRR_ENABLED = 16;
        /// <summary>
        /// Flags for the different states of a reason.
        /// </summary>
        private const short C123_STRR_DISABLED = 0;
        /// <summary>
        /// Vertical distance between rows.
        /// </summary>
        /// <remarks>
        /// Adapt if UI-elements are added or removed!
        /// </remarks>
        private const int C123_STRR_ROW_HEIGHT = 26;
        /// <summary>
        /// symbolic constant for name of gradient instead of default terrain.
        /// </summary>
        private const string C123_TERR_GRADIENT = "*GRADIENT";
        /// <summary>
        /// Owns the ToolTip component created in InitializeComponent, so that Dispose releases it
        /// together with the form.
        /// </summary>
        private global::System.ComponentModel.IContainer components;
        /// <summary>
        /// Registry value name of the horizontal form position.
        /// </summary>
        private const string FORM_POS_X = "SectRowDetailOptPosX";
        /// <summary>
        /// Registry value name of the vertical form position.
        /// </summary>
        private const string FORM_POS_Y = "SectRowDetailOptPosY";
        /// <summary>
        /// Callback passed to Initialize. StoreData calls it with this row's name and an action
        /// that takes another row name, points _itfRow at that row and writes the same eight reason
        /// flags there.
        /// </summary>
        private global::System.Action<string, global::System.Action<string>> multiUpdate;

        [global::System.Diagnostics.DebuggerNonUserCode()]
        public dlgSectRowDetails()
        {
            // The handler is attached before InitializeComponent runs. On load it moves the form
            // to the position stored by StoreLocation.
            this.Load += new global::System.EventHandler(this.dlgSectRowDetails_Load);
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Each control is reached through a property that wraps a private field and has a
        /// synchronized setter. Only the btnOk setter does more than store the value: it also wires
        /// up the Click event.
        /// </summary>
        internal virtual global::System.Windows.Forms.CheckBox chkOwnTerrainVertices
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this._chkOwnTerrainVertices;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._chkOwnTerrainVertices = value;
            }
        }

        internal virtual global::System.Windows.Forms.CheckBox chkOtherTerrainVertices
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this._chkOtherTerrainVertices;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._chkOtherTerrainVertices = value;
            }
        }

        internal virtual global::System.Windows.Forms.CheckBox chkCustomProps
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this._chkCustomProps;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._chkCustomProps = value;
            }
        }

        internal virtual global::System.Windows.Forms.CheckBox chkRegularProps
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this._chkRegularProps;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._chkRegularProps = value;
            }
        }

        internal virtual global::System.Windows.Forms.CheckBox chkQSects
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this._chkQSects;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._chkQSects = value;
            }
        }

        internal virtual global::System.Windows.Forms.CheckBox chkAllTerrainVertices
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this._chkAllTerrainVertices;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._chkAllTerrainVertices = value;
            }
        }

        internal virtual global::System.Windows.Forms.Button btnHelp
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this._btnHelp;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._btnHelp = value;
            }
        }

        internal virtual global::System.Windows.Forms.Button btnCancel
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this._btnCancel;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._btnCancel = value;
            }
        }

        internal virtual global::System.Windows.Forms.Button btnOk
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this._btnOk;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                // A fresh delegate to btnOk_Click still removes the handler from the old button,
                // because delegates compare equal by target and method. Replacing the button
                // therefore moves the handler to the new button without attaching it twice.
                global::System.EventHandler value_Click = new global::System.EventHandler(this.btnOk_Click);
                if (this._btnOk != null)
                {
                    this._btnOk.Click -= value_Click;
                }

                this._btnOk = value;
                if (this._btnOk != null)
                {
                    this._btnOk.Click += value_Click;
                }
            }
        }

        internal virtual global::System.Windows.Forms.CheckBox chkGradientProps
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this._chkGradientProps;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._chkGradientProps = value;
            }
        }

        internal virtual global::System.Windows.Forms.Label lbl2ndTerrain
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this._lbl2ndTerrain;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._lbl2ndTerrain = value;
            }
        }

        internal virtual global::C123GUI.C123ComboBox cmb2ndTerrain
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this._cmb2ndTerrain;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._cmb2ndTerrain = value;
            }
        }

        internal virtual global::System.Windows.Forms.ToolTip ToolTip
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this._ToolTip;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._ToolTip = value;
            }
        }

        internal virtual global::System.Windows.Forms.Label lblPropReasonTitle
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this._lblPropReasonTitle;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._lblPropReasonTitle = value;
            }
        }

        internal virtual global::System.Windows.Forms.Label lblTerrDiffSign
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this._lblTerrDiffSign;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._lblTerrDiffSign = value;
            }
        }

        internal virtual global::C123GUI.C123ComboBox cmbTerrDiffSign
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this._cmbTerrDiffSign;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._cmbTerrDiffSign = value;
            }
        }

        internal virtual global::System.Windows.Forms.TextBox txtCorrectionValue
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this._txtCorrectionValue;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._txtCorrectionValue = value;
            }
        }

        internal virtual global::System.Windows.Forms.Label lblCorrectionValue
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this._lblCorrectionValue;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._lblCorrectionValue = value;
            }
        }

        internal virtual global::System.Windows.Forms.CheckBox chkVisibilityMargins
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this._chkVisibilityMargins;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._chkVisibilityMargins = value;
            }
        }

        /// <summary>
        /// The designer Y positions of the eight reason checkboxes are 30, 56, 82, 108, 134, 160,
        /// 186 and 212, which are 26 apart, the same as C123_STRR_ROW_HEIGHT. DisplayData replaces
        /// all of them except the first, and it also replaces the positions of the
        /// height-difference controls. The order of the items in cmbTerrDiffSign is the sign code
        /// that StoreData stores. btnOk has DialogResult OK, so clicking it closes the modal dialog
        /// unless the handler resets the form's DialogResult.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new global::System.ComponentModel.Container();
            var resources = new global::System.Resources.ResourceManager(typeof(global::C123GUI.dlgSectRowDetails));
            this.chkOwnTerrainVertices = new global::System.Windows.Forms.CheckBox();
            this.chkOtherTerrainVertices = new global::System.Windows.Forms.CheckBox();
            this.chkVisibilityMargins = new global::System.Windows.Forms.CheckBox();
            this.chkCustomProps = new global::System.Windows.Forms.CheckBox();
            this.chkRegularProps = new global::System.Windows.Forms.CheckBox();
            this.chkQSects = new global::System.Windows.Forms.CheckBox();
            this.chkAllTerrainVertices = new global::System.Windows.Forms.CheckBox();
            this.btnHelp = new global::System.Windows.Forms.Button();
            this.btnCancel = new global::System.Windows.Forms.Button();
            this.btnOk = new global::System.Windows.Forms.Button();
            this.chkGradientProps = new global::System.Windows.Forms.CheckBox();
            this.lbl2ndTerrain = new global::System.Windows.Forms.Label();
            this.cmb2ndTerrain = new global::C123GUI.C123ComboBox();
            this.ToolTip = new global::System.Windows.Forms.ToolTip(this.components);
            this.lblPropReasonTitle = new global::System.Windows.Forms.Label();
            this.lblTerrDiffSign = new global::System.Windows.Forms.Label();
            this.cmbTerrDiffSign = new global::C123GUI.C123ComboBox();
            this.txtCorrectionValue = new global::System.Windows.Forms.TextBox();
            this.lblCorrectionValue = new global::System.Windows.Forms.Label();
            this.SuspendLayout();
            // chkOwnTerrainVertices
            // 
            this.chkOwnTerrainVertices.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            this.chkOwnTerrainVertices.Location = new global::System.Drawing.Point(17, 56);
            this.chkOwnTerrainVertices.Name = "chkOwnTerrainVertices";
            this.chkOwnTerrainVertices.Size = new global::System.Drawing.Size(250, 24);
            this.chkOwnTerrainVertices.TabIndex = 0;
            this.chkOwnTerrainVertices.Text = "Geländepunkte an eigener Geländelinie";
            this.ToolTip.SetToolTip(this.chkOwnTerrainVertices, "Stellt Werte an Punkten der eigenen Geländelinie dar");
            // 
            // chkOtherTerrainVertices
            // 
            this.chkOtherTerrainVertices.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            this.chkOtherTerrainVertices.Location = new global::System.Drawing.Point(17, 82);
            this.chkOtherTerrainVertices.Name = "chkOtherTerrainVertices";
            this.chkOtherTerrainVertices.Size = new global::System.Drawing.Size(250, 24);
            this.chkOtherTerrainVertices.TabIndex = 1;
            this.chkOtherTerrainVertices.Text = "Geländepunkten an weiteren Geländelinien";
            this.ToolTip.SetToolTip(this.chkOtherTerrainVertices, "Stellt Werte an Punkten aller anderen Geländelinien dar");
            // 
            // chkVisibilityMargins
            // 
            this.chkVisibilityMargins.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            this.chkVisibilityMargins.Location = new global::System.Drawing.Point(17, 160);
            this.chkVisibilityMargins.Name = "chkVisibilityMargins";
            this.chkVisibilityMargins.Size = new global::System.Drawing.Size(250, 24);
            this.chkVisibilityMargins.TabIndex = 2;
            this.chkVisibilityMargins.Text = "Anfang/Ende des sichtbaren Bereichs";
            this.ToolTip.SetToolTip(this.chkVisibilityMargins, "Stellt Werte an Anfang und Ende des sichtbaren Bereichs dar");
            // 
            // chkCustomProps
            // 
            this.chkCustomProps.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            this.chkCustomProps.Location = new global::System.Drawing.Point(17, 134);
            this.chkCustomProps.Name = "chkCustomProps";
            this.chkCustomProps.Size = new global::System.Drawing.Size(250, 24);
            this.chkCustomProps.TabIndex = 3;
            this.chkCustomProps.Text = "Benutzerdefinierte Stützstellen";
            this.ToolTip.SetToolTip(this.chkCustomProps, "Stellt Werte an benutzerdefinierten Stützstellen dar");
            // 
            // chkRegularProps
            // 
            this.chkRegularProps.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            this.chkRegularProps.Location = new global::System.Drawing.Point(17, 108);
            this.chkRegularProps.Name = "chkRegularProps";
            this.chkRegularProps.Size = new global::System.Drawing.Size(250, 24);
            this.chkRegularProps.TabIndex = 4;
            this.chkRegularProps.Text = "Regelmäßige Stützstellen";
            this.ToolTip.SetToolTip(this.chkRegularProps, "Stellt Werte im regelmäßigen Intervall dar");
            // 
            // chkQSects
            // 
            this.chkQSects.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            this.chkQSects.Location = new global::System.Drawing.Point(17, 186);
            this.chkQSects.Name = "chkQSects";
            this.chkQSects.Size = new global::System.Drawing.Size(250, 24);
            this.chkQSects.TabIndex = 5;
            this.chkQSects.Text = "Stützstellen zu Querprofilen";
            this.ToolTip.SetToolTip(this.chkQSects, "Stellt Werte an Stellen der Querprofile dar");
            // 
            // chkAllTerrainVertices
            // 
            this.chkAllTerrainVertices.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            this.chkAllTerrainVertices.Location = new global::System.Drawing.Point(17, 30);
            this.chkAllTerrainVertices.Name = "chkAllTerrainVertices";
            this.chkAllTerrainVertices.Size = new global::System.Drawing.Size(250, 24);
            this.chkAllTerrainVertices.TabIndex = 7;
            this.chkAllTerrainVertices.Text = "Punkte an Geländelinien";
            this.ToolTip.SetToolTip(this.chkAllTerrainVertices, "Stellt Werte an allen Geländepunkten dar");
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new global::System.Drawing.Point(325, 76);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new global::System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 13;
            this.btnHelp.Text = "Hilfe";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new global::System.Drawing.Point(325, 44);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new global::System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "Abbrechen";
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = global::System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new global::System.Drawing.Point(325, 12);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new global::System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 11;
            this.btnOk.Text = "Ok";
            // 
            // chkGradientProps
            // 
            this.chkGradientProps.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            this.chkGradientProps.Location = new global::System.Drawing.Point(17, 212);
            this.chkGradientProps.Name = "chkGradientProps";
            this.chkGradientProps.Size = new global::System.Drawing.Size(250, 24);
            this.chkGradientProps.TabIndex = 14;
            this.chkGradientProps.Text = "Hauptpunkte der Gradiente";
            this.ToolTip.SetToolTip(this.chkGradientProps, "Stellt Werte an den Hauptpunkten der Gradiente dar");
            // 
            // lbl2ndTerrain
            // 
            this.lbl2ndTerrain.BackColor = global::System.Drawing.SystemColors.Window;
            this.lbl2ndTerrain.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbl2ndTerrain.Location = new global::System.Drawing.Point(12, 246);
            this.lbl2ndTerrain.Name = "lbl2ndTerrain";
            this.lbl2ndTerrain.Size = new global::System.Drawing.Size(100, 21);
            this.lbl2ndTerrain.TabIndex = 102;
            this.lbl2ndTerrain.Text = "Höhendifferenz zu";
            this.lbl2ndTerrain.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.ToolTip.SetToolTip(this.lbl2ndTerrain, "Berechnet Werte aus Höhendifferenz zu angegebenem Gelände bzw. Gradiente");
            // 
            // cmb2ndTerrain
            // 
            this.cmb2ndTerrain.BackColor = global::System.Drawing.SystemColors.Window;
            this.cmb2ndTerrain.Enabled2 = true;
            this.cmb2ndTerrain.Location = new global::System.Drawing.Point(111, 246);
            this.cmb2ndTerrain.Name = "cmb2ndTerrain";
            this.cmb2ndTerrain.Size = new global::System.Drawing.Size(100, 21);
            this.cmb2ndTerrain.TabIndex = 103;
            this.cmb2ndTerrain.Text = "cmb2ndTerrain";
            this.ToolTip.SetToolTip(this.cmb2ndTerrain, "Berechnet Werte aus Höhendifferenz zu angegebenem Gelände bzw. Gradiente");
            // 
            // lblPropReasonTitle
            // 
            this.lblPropReasonTitle.Location = new global::System.Drawing.Point(12, 12);
            this.lblPropReasonTitle.Name = "lblPropReasonTitle";
            this.lblPropReasonTitle.Size = new global::System.Drawing.Size(257, 23);
            this.lblPropReasonTitle.TabIndex = 104;
            this.lblPropReasonTitle.Text = "Zahlenwerte der Stationierung:";
            // 
            // lblTerrDiffSign
            // 
            this.lblTerrDiffSign.BackColor = global::System.Drawing.SystemColors.Window;
            this.lblTerrDiffSign.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblTerrDiffSign.Location = new global::System.Drawing.Point(12, 271);
            this.lblTerrDiffSign.Name = "lblTerrDiffSign";
            this.lblTerrDiffSign.Size = new global::System.Drawing.Size(100, 21);
            this.lblTerrDiffSign.TabIndex = 105;
            this.lblTerrDiffSign.Text = "Vorzeichen";
            this.lblTerrDiffSign.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.ToolTip.SetToolTip(this.lblTerrDiffSign, "Gibt dem errechneten Wert das angegebene Vorzeichen bzw. stellt Werte ohne Vorzei" +
        "chen dar (absolut)");
            // 
            // cmbTerrDiffSign
            // 
            this.cmbTerrDiffSign.BackColor = global::System.Drawing.SystemColors.Window;
            this.cmbTerrDiffSign.Enabled2 = true;
            this.cmbTerrDiffSign.Items.AddRange(new object[] {
            "Absoluter Wert",
            "Eigene - Referenz",
            "Referenz - Eigene"});
            this.cmbTerrDiffSign.Location = new global::System.Drawing.Point(111, 271);
            this.cmbTerrDiffSign.Name = "cmbTerrDiffSign";
            this.cmbTerrDiffSign.Size = new global::System.Drawing.Size(100, 21);
            this.cmbTerrDiffSign.TabIndex = 106;
            this.cmbTerrDiffSign.Text = "cmbTerrDiffSign";
            this.ToolTip.SetToolTip(this.cmbTerrDiffSign, "Gibt dem errechneten Wert das angegebene Vorzeichen bzw. stellt Werte ohne Vorzei" +
        "chen dar (absolut)");
            // 
            // txtCorrectionValue
            // 
            this.txtCorrectionValue.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCorrectionValue.Location = new global::System.Drawing.Point(111, 291);
            this.txtCorrectionValue.Name = "txtCorrectionValue";
            this.txtCorrectionValue.Size = new global::System.Drawing.Size(100, 20);
            this.txtCorrectionValue.TabIndex = 108;
            this.txtCorrectionValue.Text = "txtCorrectionValue";
            this.ToolTip.SetToolTip(this.txtCorrectionValue, "Addiert den angegebenen Wert zum errechneten Wert");
            // 
            // lblCorrectionValue
            // 
            this.lblCorrectionValue.BackColor = global::System.Drawing.SystemColors.Window;
            this.lblCorrectionValue.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCorrectionValue.Location = new global::System.Drawing.Point(12, 291);
            this.lblCorrectionValue.Name = "lblCorrectionValue";
            this.lblCorrectionValue.Size = new global::System.Drawing.Size(100, 20);
            this.lblCorrectionValue.TabIndex = 107;
            this.lblCorrectionValue.Text = "Korrekturwert";
            this.lblCorrectionValue.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.ToolTip.SetToolTip(this.lblCorrectionValue, "Addiert den angegebenen Wert zum errechneten Wert");
            // 
            // dlgSectRowDetails
            // 
            this.AutoScaleBaseSize = new global::System.Drawing.Size(5, 13);
            this.ClientSize = new global::System.Drawing.Size(411, 324);
            this.Controls.Add(this.txtCorrectionValue);
            this.Controls.Add(this.lblCorrectionValue);
            this.Controls.Add(this.lblTerrDiffSign);
            this.Controls.Add(this.cmbTerrDiffSign);
            this.Controls.Add(this.lblPropReasonTitle);
            this.Controls.Add(this.lbl2ndTerrain);
            this.Controls.Add(this.cmb2ndTerrain);
            this.Controls.Add(this.chkGradientProps);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.chkAllTerrainVertices);
            this.Controls.Add(this.chkQSects);
            this.Controls.Add(this.chkRegularProps);
            this.Controls.Add(this.chkCustomProps);
            this.Controls.Add(this.chkVisibilityMargins);
            this.Controls.Add(this.chkOtherTerrainVertices);
            this.Controls.Add(this.chkOwnTerrainVertices);
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((global::System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlgSectRowDetails";
            this.ShowInTaskbar = false;
            this.Text = "dlgSectRowDetails";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Initializes the dialog.
        /// </summary>
        public void Initialize(ref global::C123GUI.C123SECTOPT opt, global::System.Action<string, global::System.Action<string>> multiUpdate)
        {
            // Stores the callback and the options, then fills the controls at once. The dialog
            // therefore shows whichever row opt.IRow points at when this is called.
            this.multiUpdate = multiUpdate;
            this._Opt = opt;
            this._itfRow = (Interop.C123YardXRXLib.Co123SectTableRow)this._Opt.IRow;
            this.DisplayData();
        }

        /// <summary>
        /// Stores the user selection and saves the option variable.
        /// </summary>
        public void StoreData()
        {
            // Each reason becomes 16 (C123_STRR_ENABLED) only when its checkbox is both visible
            // and checked. A box that DisplayData hid because the reason is not possible yields 0,
            // whatever its Checked state is. The possible bit (1) is never written back, only 16
            // or 0.
            short allTerrainVertices;

            if (this.chkAllTerrainVertices.Visible && this.chkAllTerrainVertices.Checked)
            {
                allTerrainVertices = C123_STRR_ENABLED;
            }
            else
            {
                allTerrainVertices = C123_STRR_DISABLED;
            }

            short ownTerrainVertices;

            if (this.chkOwnTerrainVertices.Visible && this.chkOwnTerrainVertices.Checked)
            {
                ownTerrainVertices = C123_STRR_ENABLED;
            }
            else
            {
                ownTerrainVertices = C123_STRR_DISABLED;
            }

            short otherTerrainVertices;

            if (this.chkOtherTerrainVertices.Visible && this.chkOtherTerrainVertices.Checked)
            {
                otherTerrainVertices = C123_STRR_ENABLED;
            }
            else
            {
                otherTerrainVertices = C123_STRR_DISABLED;
            }

            short regularProps;

            if (this.chkRegularProps.Visible && this.chkRegularProps.Checked)
            {
                regularProps = C123_STRR_ENABLED;
            }
            else
            {
                regularProps = C123_STRR_DISABLED;
            }

            short customProps;

            if (this.chkCustomProps.Visible && this.chkCustomProps.Checked)
            {
                customProps = C123_STRR_ENABLED;
            }
            else
            {
                customProps = C123_STRR_DISABLED;
            }

            short visibilityMargins;

            if (this.chkVisibilityMargins.Visible && this.chkVisibilityMargins.Checked)
            {
                visibilityMargins = C123_STRR_ENABLED;
            }
            else
            {
                visibilityMargins = C123_STRR_DISABLED;
            }

            short qSects;

            if (this.chkQSects.Visible && this.chkQSects.Checked)
            {
                qSects = C123_STRR_ENABLED;
            }
            else
            {
                qSects = C123_STRR_DISABLED;
            }

            short gradientProps;

            if (this.chkGradientProps.Visible && this.chkGradientProps.Checked)
            {
                gradientProps = C123_STRR_ENABLED;
            }
            else
            {
                gradientProps = C123_STRR_DISABLED;
            }

            // This row is written first. The callback below then repeats the same values for the
            // other rows.
            this._itfRow.SetReasons(allTerrainVertices, ownTerrainVertices, otherTerrainVertices, regularProps, customProps, visibilityMargins, qSects, gradientProps);
            // The name is read before the callback runs, because the callback moves _itfRow to
            // other rows and this name is needed to move it back afterwards.
            string strRow = this._itfRow.Name;
            // The lambda captures the eight local flag values. Each row name the callback hands in
            // is selected on _itfRow with SetTableRow and then receives the identical SetReasons
            // call.
            this.multiUpdate(strRow, x => 
            {
                this._itfRow.SetTableRow(x);
            
                this._itfRow.SetReasons(allTerrainVertices, ownTerrainVertices, otherTerrainVertices, regularProps, customProps, visibilityMargins, qSects, gradientProps);
            });
            // The callback leaves the row of the last other station set; the details below belong
            // to this station's row.
            this._itfRow.SetTableRow(strRow);
            // The same TypeInt == 8 test appears in DisplayData and btnOk_Click. It decides
            // whether the reference terrain, sign and correction are written.
            bool hasHeightDiff = this._itfRow.TypeInt == 8;

            if (hasHeightDiff)
            {
                // SelectedItem is null when DisplayData found no matching entry and left the
                // selection at -1. In that case the stored reference terrain is left unchanged.
                var otherTerrainItem = (global::C123GUI.UsrTerrTab.TerrainListBoxItem)this.cmb2ndTerrain.SelectedItem;
                if (otherTerrainItem != null)
                {
                    // For the gradient entry this stores the name C123_TERR_GRADIENT rather than a
                    // terrain name.
                    this._itfRow.OtherTerrainForHeightDiff = otherTerrainItem._strName;
                }

                short diffSign;
                double correction = 0d;

                // An empty box means a correction of 0. Text that is not a number does not get here:
                // btnOk_Click keeps the dialog open on it.
                if (txtCorrectionValue.Text.Length > 0)
                    correction = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(txtCorrectionValue.Text);

                // The combo index is stored directly as the sign code: 0 for the first item
                // (absolute value), 1 for own minus reference, 2 for reference minus own.
                // DisplayData maps codes 1 and 2 back to the same indices and every other code to
                // 0.
                diffSign = System.Convert.ToInt16(cmbTerrDiffSign.SelectedIndex);

                // Sign and correction are written together, after the reference terrain, and only
                // on this row. The multi-update callback does not carry them to other rows.
                this._itfRow.SetHeightDiffDetails(diffSign, correction);
            }
        }

        /// <summary>
        /// Displays the options given in the options variable ready for user input.
        /// </summary>
        public void DisplayData()
        {
            // The dialog title is the row's description, so the designer text "dlgSectRowDetails"
            // never shows at run time.
            this.Text = this._itfRow.Description;

            // Show possibe reasons
            short allTerrainVertices;
            short ownTerrainVertices;
            short otherTerrainVertices;
            short regularProps;
            short customProps;
            short visibilityMargins;
            short qSects;
            short gradientProps;

            // Each out value is a bit set. Bit 1 (C123_STRR_POSSIBLE) controls whether the
            // checkbox is visible, and bit 16 (C123_STRR_ENABLED) controls whether it is checked.
            // For example, 17 gives a visible, checked box, 1 gives a visible, unchecked box, and
            // 16 alone gives a hidden box.
            this._itfRow.GetReasons(out allTerrainVertices, out ownTerrainVertices, out otherTerrainVertices, out regularProps, out customProps, out visibilityMargins, out qSects, out gradientProps);

            // 30 is the designer Y of the first checkbox row. Each visible reason takes the
            // current value and adds 26. Example: if only regular and cross-section reasons are
            // possible, chkRegularProps moves to 30, chkQSects to 56, and nextY ends at 82.
            int nextY = 30;

            bool allTerrainVerticesPossible = (0 != (allTerrainVertices & C123_STRR_POSSIBLE));
            bool allTerrainVerticesEnabled = (0 != (allTerrainVertices & C123_STRR_ENABLED));

            // chkAllTerrainVertices is never moved, because it is always first and its designer Y
            // already equals the starting nextY of 30.
            this.chkAllTerrainVertices.Visible = allTerrainVerticesPossible;
            if (allTerrainVerticesPossible)
            {
                this.chkAllTerrainVertices.Checked = allTerrainVerticesEnabled;
                nextY = checked(nextY + C123_STRR_ROW_HEIGHT);
            }

            bool ownTerrainVerticesPossible = (0 != (ownTerrainVertices & C123_STRR_POSSIBLE));
            bool ownTerrainVerticesEnabled = (0 != (ownTerrainVertices & C123_STRR_ENABLED));

            this.chkOwnTerrainVertices.Visible = ownTerrainVerticesPossible;
            if (ownTerrainVerticesPossible)
            {
                this.chkOwnTerrainVertices.Checked = ownTerrainVerticesEnabled;
                this.chkOwnTerrainVertices.Location = new global::System.Drawing.Point(this.chkOwnTerrainVertices.Location.X, nextY);
                nextY = checked(nextY + C123_STRR_ROW_HEIGHT);
            }

            bool otherTerrainVerticesPossible = (0 != (otherTerrainVertices & C123_STRR_POSSIBLE));
            bool otherTerrainVerticesEnabled = (0 != (otherTerrainVertices & C123_STRR_ENABLED));

            this.chkOtherTerrainVertices.Visible = otherTerrainVerticesPossible;
            if (otherTerrainVerticesPossible)
            {
                this.chkOtherTerrainVertices.Checked = otherTerrainVerticesEnabled;
                this.chkOtherTerrainVertices.Location = new global::System.Drawing.Point(this.chkOtherTerrainVertices.Location.X, nextY);
                nextY = checked(nextY + C123_STRR_ROW_HEIGHT);
            }

            bool regularPropsPossible = (0 != (regularProps & C123_STRR_POSSIBLE));
            bool regularPropsEnabled = (0 != (regularProps & C123_STRR_ENABLED));

            this.chkRegularProps.Visible = regularPropsPossible;
            if (regularPropsPossible)
            {
                this.chkRegularProps.Checked = regularPropsEnabled;
                this.chkRegularProps.Location = new global::System.Drawing.Point(this.chkRegularProps.Location.X, nextY);
                nextY = checked(nextY + C123_STRR_ROW_HEIGHT);
            }

            bool customPropsPossible = (0 != (customProps & C123_STRR_POSSIBLE));
            bool customPropsEnabled = (0 != (customProps & C123_STRR_ENABLED));

            this.chkCustomProps.Visible = customPropsPossible;
            if (customPropsPossible)
            {
                this.chkCustomProps.Checked = customPropsEnabled;
                this.chkCustomProps.Location = new global::System.Drawing.Point(this.chkCustomProps.Location.X, nextY);
                nextY = checked(nextY + C123_STRR_ROW_HEIGHT);
            }

            bool visibilityMarginsPossible = (0 != (visibilityMargins & C123_STRR_POSSIBLE));
            bool visibilityMarginsEnabled = (0 != (visibilityMargins & C123_STRR_ENABLED));

            this.chkVisibilityMargins.Visible = visibilityMarginsPossible;
            if (visibilityMarginsPossible)
            {
                this.chkVisibilityMargins.Checked = visibilityMarginsEnabled;
                this.chkVisibilityMargins.Location = new global::System.Drawing.Point(this.chkVisibilityMargins.Location.X, nextY);
                nextY = checked(nextY + C123_STRR_ROW_HEIGHT);
            }

            bool qSectsPossible = (0 != (qSects & C123_STRR_POSSIBLE));
            bool qSectsEnabled = (0 != (qSects & C123_STRR_ENABLED));

            this.chkQSects.Visible = qSectsPossible;
            if (qSectsPossible)
            {
                this.chkQSects.Checked = qSectsEnabled;
                this.chkQSects.Location = new global::System.Drawing.Point(this.chkQSects.Location.X, nextY);
                nextY = checked(nextY + C123_STRR_ROW_HEIGHT);
            }

            bool gradientPropsPossible = (0 != (gradientProps & C123_STRR_POSSIBLE));
            bool gradientPropsEnabled = (0 != (gradientProps & C123_STRR_ENABLED));

            this.chkGradientProps.Visible = gradientPropsPossible;
            if (gradientPropsPossible)
            {
                this.chkGradientProps.Checked = gradientPropsEnabled;
                this.chkGradientProps.Location = new global::System.Drawing.Point(this.chkGradientProps.Location.X, nextY);
                nextY = checked(nextY + C123_STRR_ROW_HEIGHT);
            }

            // Visibility of the four terrain and sign controls follows the row type. The
            // correction label and text box are not toggled here, only moved in the branch below.
            bool hasHeightDiff = this._itfRow.TypeInt == 8;

            this.lbl2ndTerrain.Visible = hasHeightDiff;
            this.cmb2ndTerrain.Visible = hasHeightDiff;
            this.lblTerrDiffSign.Visible = hasHeightDiff;
            this.cmbTerrDiffSign.Visible = hasHeightDiff;

            if (hasHeightDiff)
            {
                string baseTerrain = this._itfRow.BaseTerrain;
                string otherTerrain = this._itfRow.OtherTerrainForHeightDiff;

                // The list is cleared first, so calling DisplayData again does not duplicate
                // entries.
                this.cmb2ndTerrain.Items.Clear();
                // Create List of all terrain objects that are not the base object.

                string[] terrains = (string[])this._Opt.ISect.GetTerrains();
                int selectedIndex = -1;

                // UBound gives the last index. For an empty array it is -1, the loop does not run,
                // and at most the gradient entry is offered.
                int lastIndex = Microsoft.VisualBasic.Information.UBound(terrains, 1);

                // Binary (case-sensitive) comparison. Only the row's own base terrain is left out
                // of the list, and every other terrain from the section is offered as a reference.
                for (int i = 0; i <= lastIndex; i = checked(i + 1))
                    if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(baseTerrain, terrains[i], false) != 0)
                    {
                        // ITerr is pointed at this terrain first, so that the Description read two
                        // lines later belongs to the same terrain.
                        this._Opt.ITerr.SetTerrain(terrains[i]);
                        var item = new global::C123GUI.UsrTerrTab.TerrainListBoxItem();
                        item._strName = terrains[i];
                        item._strDescr = this._Opt.ITerr.Description;
                        int index = this.cmb2ndTerrain.Items.Add(item);
                        // Marks the stored reference terrain so it can be preselected. If no entry
                        // matches, selectedIndex stays -1 and nothing is selected.
                        if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(otherTerrain, terrains[i], false) == 0)
                        {
                            selectedIndex = index;
                        }
                    }

                // The gradient is offered as a pseudo-terrain named C123_TERR_GRADIENT, and only
                // when _Opt.IsLSect is true and the section reports a non-zero HasGradient. It
                // always comes after the real terrains.
                if (this._Opt.IsLSect && this._Opt.ISect.HasGradient != 0)
                {
                    var gradientItem = new global::C123GUI.UsrTerrTab.TerrainListBoxItem();
                    gradientItem._strName = C123_TERR_GRADIENT;
                    gradientItem._strDescr = "Gradiente";
                    // "Gradient" by default (constant!)

                    int index = this.cmb2ndTerrain.Items.Add(gradientItem);
                    if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(otherTerrain, C123_TERR_GRADIENT, false) == 0)
                    {
                        selectedIndex = index;
                    }
                }

                // When neither a terrain nor the gradient matched the stored reference, this sets
                // -1 and the combo shows no selection.
                this.cmb2ndTerrain.SelectedIndex = selectedIndex;

                short sign;
                double correction;

                // Codes 1 and 2 select the matching item. Any other code, including 0 and values
                // out of range, falls back to the first item, the absolute value.
                this._itfRow.GetHeightDiffDetails(out sign, out correction);

                if ((sign == 1))
                {
                    this.cmbTerrDiffSign.SelectedIndex = 1;
                }
                else if ((sign == 2))
                {
                    this.cmbTerrDiffSign.SelectedIndex = 2;
                }
                else
                {
                    this.cmbTerrDiffSign.SelectedIndex = 0;
                }

                // The correction is shown in the same coordinate format the options use, so that
                // btnOk_Click can parse it again with IsNumeric.
                this.txtCorrectionValue.Text = correction.ToString(global::C123GUI.C123SECTOPT.CoordFormat);

                // These positions replace the designer positions. They start at 220 and move down
                // when the visible reason checkboxes reach below that, and must move if rows are added.
                int offsetY = global::System.Math.Max(0, nextY - 220);
                // Example: with all eight reasons visible, nextY = 30 + 8 × 26 = 238, so offsetY =
                // 18. The rows then sit at 238, 263 and 283, and the form is 341 high. With seven
                // or fewer reasons visible, nextY is at most 212 and offsetY stays 0.
                this.lbl2ndTerrain.Location = new global::System.Drawing.Point(12, 220 + offsetY);
                this.cmb2ndTerrain.Location = new global::System.Drawing.Point(111, 220 + offsetY);
                this.lblTerrDiffSign.Location = new global::System.Drawing.Point(12, 245 + offsetY);
                this.cmbTerrDiffSign.Location = new global::System.Drawing.Point(111, 245 + offsetY);

                this.lblCorrectionValue.Location = new global::System.Drawing.Point(12, 265 + offsetY);
                this.txtCorrectionValue.Location = new global::System.Drawing.Point(111, 265 + offsetY);

                this.Size = new global::System.Drawing.Size(417, 323 + offsetY);
            }
            // Change Size
            else
            {
                // Rows without height difference get a fixed form height of 242, however many
                // reason checkboxes are visible.
                this.Size = new global::System.Drawing.Size(417, 242);
            }
            // Change Size
        }

        /// <summary>
        /// Restores the location of the form.
        /// </summary>
        private void RestoreLocation()
        {
            // Defaults takes the value name by ref, so a local variable is passed. Both
            // coordinates are read under the names FORM_POS_X and FORM_POS_Y and applied together.
            string argName = FORM_POS_X;
            int xPos = this._Opt.Defaults.Int(ref argName);
            argName = FORM_POS_Y;
            int yPos = this._Opt.Defaults.Int(ref argName);
            this.SetDesktopLocation(xPos, yPos);
        }

        /// <summary>
        /// Saves the location of the form.
        /// </summary>
        private void StoreLocation()
        {
            // Writes the current desktop position under the same two names that RestoreLocation
            // reads. It is called only from btnOk_Click, so closing with Cancel leaves the stored
            // position as it was.
            string argName = FORM_POS_X;
            var argdefaultValue = this.DesktopLocation.X;
            this._Opt.Defaults.SetRegInteger(ref argName, argdefaultValue);
            argName = FORM_POS_Y;
            var argdefaultValue1 = this.DesktopLocation.Y;
            this._Opt.Defaults.SetRegInteger(ref argName, argdefaultValue1);
        }

        /// <summary>
        /// Runs before the form closes with the button's OK result. For height-difference rows,
        /// non-empty text that IsNumeric rejects (for example "abc") sets DialogResult to None. The
        /// dialog then stays open with the focus in the text box, and nothing is stored. Empty text
        /// passes, and StoreData treats it as 0.
        /// </summary>
        private void btnOk_Click(object sender, global::System.EventArgs e)
        {
            if (this._itfRow.TypeInt == 8 && this.txtCorrectionValue.Text.Length > 0 && !Microsoft.VisualBasic.Information.IsNumeric(this.txtCorrectionValue.Text))
            {
                this.DialogResult = global::System.Windows.Forms.DialogResult.None;
                this.txtCorrectionValue.Focus();
                return;
            }

            // The data is stored before the position. Both happen only after the correction text
            // has passed the check above.
            this.StoreData();
            this.StoreLocation();
        }

        /// <summary>
        /// Restores the saved window position. This relies on Initialize having set _Opt before the
        /// form is shown.
        /// </summary>
        private void dlgSectRowDetails_Load(object sender, global::System.EventArgs e)
        {
            this.RestoreLocation();
        }

        /// <summary>
        /// Backing fields for the control properties. InitializeComponent assigns them through
        /// those properties, and this is how btnOk gets its Click handler.
        /// </summary>
        private global::System.Windows.Forms.CheckBox _chkOwnTerrainVertices;

        private global::System.Windows.Forms.CheckBox _chkOtherTerrainVertices;

        private global::System.Windows.Forms.CheckBox _chkCustomProps;

        private global::System.Windows.Forms.CheckBox _chkRegularProps;

        private global::System.Windows.Forms.CheckBox _chkQSects;

        private global::System.Windows.Forms.CheckBox _chkAllTerrainVertices;

        private global::System.Windows.Forms.Button _btnHelp;

        private global::System.Windows.Forms.Button _btnCancel;

        private global::System.Windows.Forms.Button _btnOk;

        private global::System.Windows.Forms.CheckBox _chkGradientProps;

        private global::System.Windows.Forms.Label _lbl2ndTerrain;

        private global::C123GUI.C123ComboBox _cmb2ndTerrain;

        private global::System.Windows.Forms.ToolTip _ToolTip;

        private global::System.Windows.Forms.Label _lblPropReasonTitle;

        private global::System.Windows.Forms.Label _lblTerrDiffSign;

        private global::C123GUI.C123ComboBox _cmbTerrDiffSign;

        private global::System.Windows.Forms.TextBox _txtCorrectionValue;

        private global::System.Windows.Forms.Label _lblCorrectionValue;

        private global::System.Windows.Forms.CheckBox _chkVisibilityMargins;
    }
}
