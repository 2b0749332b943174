/*
 * Shows the general data of one cross-section object, taken from a C123SECTOPT, and lets the user
 * choose how each terrain is drawn from the longitudinal section. The constructor builds the
 * controls. Initialize must run before DisplayQSGeneralData, because only Initialize sets _itfSect
 * and hands the options to the three child controls. DisplayQSGeneralData fills the text fields
 * and rebuilds the checkable terrain list. Each selection change in that list first writes the
 * combo box and parameter text back into the previously selected item, then loads the newly
 * selected item, so edits to draw type and parameter are kept in the list items.
 */
using System.Diagnostics;

namespace C123GUI
{
    public partial class UsrQSectGenTab : System.Windows.Forms.UserControl
    {
        //UsrQSectGenTab overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // disposing is true only for an explicit Dispose call, so the component container is
            // released then and not during finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Owns the tooltip, because the tooltip is constructed with this container; disposing the
        /// container also releases the tooltip.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// One terrain row. A negative m_iLSectIndex marks a terrain with no longitudinal-section
        /// link. m_iType is used directly as the draw-type combo index, and m_dParam holds the draw
        /// parameter.
        /// </summary>
        private class C123QSectLSectTerrainListboxItem : System.Windows.Forms.ListViewItem
        {

            public short m_iLSectIndex;
            public string m_sTerrName;
            public short m_iType;
            public double m_dParam;
        }

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        internal virtual System.Windows.Forms.GroupBox GroupBox7 { get; set; }
        internal virtual System.Windows.Forms.TextBox txtQSectLSectDrawParam { get; set; }
        internal virtual System.Windows.Forms.Label lblQSectLSectDrawParam { get; set; }
        internal virtual System.Windows.Forms.ComboBox cmbQSectLSectDrawType { get; set; }

        private System.Windows.Forms.ListView _lstQSectLSectTerrains;

        internal virtual System.Windows.Forms.ListView lstQSectLSectTerrains
        {
            get { return _lstQSectLSectTerrains; }
            set
            {
                // The setter moves the SelectedIndexChanged handler from the old list to the new
                // one. Assigning the list in InitializeComponent is therefore what connects the
                // handler.
                System.EventHandler eventHandler = this.lstQSectLSectTerrains_SelectedIndexChanged;
                if (_lstQSectLSectTerrains != null)
                {
                    _lstQSectLSectTerrains.SelectedIndexChanged -= eventHandler;
                }
                _lstQSectLSectTerrains = value;
                if (_lstQSectLSectTerrains != null)
                {
                    _lstQSectLSectTerrains.SelectedIndexChanged += eventHandler;
                }
            }
        }

        internal virtual System.Windows.Forms.ColumnHeader ColumnHeader1 { get; set; }
        internal virtual System.Windows.Forms.TextBox txtDescription { get; set; }
        internal virtual System.Windows.Forms.Label lbDescription { get; set; }
        internal virtual System.Windows.Forms.TextBox txtStation { get; set; }
        internal virtual System.Windows.Forms.Label lblStation { get; set; }
        internal virtual System.Windows.Forms.TextBox txtCurve { get; set; }
        internal virtual System.Windows.Forms.Label lblCurve { get; set; }
        internal virtual System.Windows.Forms.TextBox txtAssociated { get; set; }
        internal virtual System.Windows.Forms.Label lblAssociated { get; set; }
        internal virtual UsrCtrlRefHeight usrRefHeight { get; set; }
        internal virtual UsrCtrlVisibiltyMargins usrVisibiltyMargins { get; set; }
        internal virtual UsrCtrlTableExtensions usrTableExtensions { get; set; }
        internal virtual System.Windows.Forms.Label lblRefHeight { get; set; }
        internal virtual System.Windows.Forms.TextBox txtScaleFactor { get; set; }
        internal virtual System.Windows.Forms.Label lblScaleFactor { get; set; }
        internal virtual System.Windows.Forms.Label lblScaleValue { get; set; }
        internal virtual C123ComboBox cmbScaleValue { get; set; }
        internal virtual System.Windows.Forms.Label lblAssociatedAxis { get; set; }
        internal virtual System.Windows.Forms.ToolTip ttip { get; set; }
        internal virtual System.Windows.Forms.TextBox txtHeightFactor { get; set; }

        internal virtual System.Windows.Forms.Label lblHeightFactor { get; set; }
        /// <summary>
        /// Null until Initialize runs; every display method reads it without a null check.
        /// </summary>
        private Interop.C123YardXRXLib.I123Sect _itfSect;
        private bool _bEnableQSChangeStation;
        /// <summary>
        /// The item whose draw settings are shown in the editors and will be written back on the
        /// next selection change.
        /// </summary>
        private C123QSectLSectTerrainListboxItem pQSectLastSelection;
        private C123SECTOPT _Opt;
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.GroupBox7 = new System.Windows.Forms.GroupBox();
            this.txtQSectLSectDrawParam = new System.Windows.Forms.TextBox();
            this.lblQSectLSectDrawParam = new System.Windows.Forms.Label();
            this.cmbQSectLSectDrawType = new System.Windows.Forms.ComboBox();
            this.lstQSectLSectTerrains = new System.Windows.Forms.ListView();
            this.ColumnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.usrVisibiltyMargins = new UsrCtrlVisibiltyMargins();
            this.usrTableExtensions = new UsrCtrlTableExtensions();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.lbDescription = new System.Windows.Forms.Label();
            this.txtStation = new System.Windows.Forms.TextBox();
            this.lblStation = new System.Windows.Forms.Label();
            this.txtCurve = new System.Windows.Forms.TextBox();
            this.lblCurve = new System.Windows.Forms.Label();
            this.txtAssociated = new System.Windows.Forms.TextBox();
            this.lblAssociated = new System.Windows.Forms.Label();
            this.usrRefHeight = new UsrCtrlRefHeight();
            this.lblRefHeight = new System.Windows.Forms.Label();
            this.txtScaleFactor = new System.Windows.Forms.TextBox();
            this.lblScaleFactor = new System.Windows.Forms.Label();
            this.lblScaleValue = new System.Windows.Forms.Label();
            this.cmbScaleValue = new C123ComboBox();
            this.lblAssociatedAxis = new System.Windows.Forms.Label();
            this.ttip = new System.Windows.Forms.ToolTip(this.components);
            this.txtHeightFactor = new System.Windows.Forms.TextBox();
            this.lblHeightFactor = new System.Windows.Forms.Label();
            this.GroupBox7.SuspendLayout();
            this.SuspendLayout();
            this.GroupBox7.Controls.Add(this.txtQSectLSectDrawParam);
            this.GroupBox7.Controls.Add(this.lblQSectLSectDrawParam);
            this.GroupBox7.Controls.Add(this.cmbQSectLSectDrawType);
            this.GroupBox7.Controls.Add(this.lstQSectLSectTerrains);
            this.GroupBox7.Location = new System.Drawing.Point(7, 243);
            this.GroupBox7.Name = "GroupBox7";
            this.GroupBox7.Size = new System.Drawing.Size(402, 120);
            this.GroupBox7.TabIndex = 64;
            this.GroupBox7.TabStop = false;
            this.GroupBox7.Text = " Darstellung aus Längenschnitt ";
            this.txtQSectLSectDrawParam.Location = new System.Drawing.Point(258, 84);
            this.txtQSectLSectDrawParam.Name = "txtQSectLSectDrawParam";
            this.txtQSectLSectDrawParam.Size = new System.Drawing.Size(64, 20);
            this.txtQSectLSectDrawParam.TabIndex = 3;
            this.txtQSectLSectDrawParam.Text = "txtQSectLSectDrawParam";
            this.lblQSectLSectDrawParam.Location = new System.Drawing.Point(258, 66);
            this.lblQSectLSectDrawParam.Name = "lblQSectLSectDrawParam";
            this.lblQSectLSectDrawParam.Size = new System.Drawing.Size(100, 18);
            this.lblQSectLSectDrawParam.TabIndex = 2;
            this.lblQSectLSectDrawParam.Text = "Parameter:";
            this.cmbQSectLSectDrawType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbQSectLSectDrawType.Items.AddRange(new object[] {
            "Kreis",
            "Kreuz",
            "(Punkt)"});
            this.cmbQSectLSectDrawType.Location = new System.Drawing.Point(258, 30);
            this.cmbQSectLSectDrawType.Name = "cmbQSectLSectDrawType";
            this.cmbQSectLSectDrawType.Size = new System.Drawing.Size(121, 21);
            this.cmbQSectLSectDrawType.TabIndex = 1;
            this.lstQSectLSectTerrains.CheckBoxes = true;
            this.lstQSectLSectTerrains.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ColumnHeader1});
            this.lstQSectLSectTerrains.FullRowSelect = true;
            this.lstQSectLSectTerrains.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lstQSectLSectTerrains.HideSelection = false;
            this.lstQSectLSectTerrains.Location = new System.Drawing.Point(24, 30);
            this.lstQSectLSectTerrains.MultiSelect = false;
            this.lstQSectLSectTerrains.Name = "lstQSectLSectTerrains";
            this.lstQSectLSectTerrains.Size = new System.Drawing.Size(214, 74);
            this.lstQSectLSectTerrains.TabIndex = 0;
            this.lstQSectLSectTerrains.View = System.Windows.Forms.View.Details;
            this.ColumnHeader1.Width = 210;
            this.usrVisibiltyMargins.Location = new System.Drawing.Point(0, 159);
            this.usrVisibiltyMargins.Name = "usrVisibiltyMargins";
            this.usrVisibiltyMargins.Size = new System.Drawing.Size(204, 64);
            this.usrVisibiltyMargins.TabIndex = 69;
            this.usrTableExtensions.Location = new System.Drawing.Point(211, 159);
            this.usrTableExtensions.Name = "usrTableExtensions";
            this.usrTableExtensions.Size = new System.Drawing.Size(204, 64);
            this.usrTableExtensions.TabIndex = 70;
            this.txtDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtDescription.Location = new System.Drawing.Point(101, 2);
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.TabIndex = 72;
            this.txtDescription.Text = "txtDescription";
            this.ttip.SetToolTip(this.txtDescription, "Gibt die Bezeichnung des Querprofils an");
            this.lbDescription.BackColor = System.Drawing.SystemColors.Window;
            this.lbDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbDescription.Location = new System.Drawing.Point(2, 2);
            this.lbDescription.Name = "lbDescription";
            this.lbDescription.Size = new System.Drawing.Size(100, 20);
            this.lbDescription.TabIndex = 71;
            this.lbDescription.Text = "Bezeichnung";
            this.lbDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ttip.SetToolTip(this.lbDescription, "Gibt die Bezeichnung des Querprofils an");
            this.txtStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtStation.Location = new System.Drawing.Point(312, 80);
            this.txtStation.Name = "txtStation";
            this.txtStation.TabIndex = 77;
            this.txtStation.Text = "txtStation";
            this.ttip.SetToolTip(this.txtStation, "Gibt die Stationierung zur Achse an");
            this.lblStation.BackColor = System.Drawing.SystemColors.Window;
            this.lblStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblStation.Location = new System.Drawing.Point(213, 80);
            this.lblStation.Name = "lblStation";
            this.lblStation.Size = new System.Drawing.Size(100, 20);
            this.lblStation.TabIndex = 76;
            this.lblStation.Text = "Station";
            this.lblStation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ttip.SetToolTip(this.lblStation, "Gibt die Stationierung zur Achse an");
            this.txtCurve.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCurve.Location = new System.Drawing.Point(312, 99);
            this.txtCurve.Name = "txtCurve";
            this.txtCurve.TabIndex = 79;
            this.txtCurve.Text = "txtCurve";
            this.ttip.SetToolTip(this.txtCurve, "Gibt die Krümmung der Achse an der Station des Querprofils an");
            this.lblCurve.BackColor = System.Drawing.SystemColors.Window;
            this.lblCurve.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCurve.Location = new System.Drawing.Point(213, 99);
            this.lblCurve.Name = "lblCurve";
            this.lblCurve.Size = new System.Drawing.Size(100, 20);
            this.lblCurve.TabIndex = 78;
            this.lblCurve.Text = "Krümmung";
            this.lblCurve.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ttip.SetToolTip(this.lblCurve, "Gibt die Krümmung der Achse an der Station des Querprofils an");
            this.txtAssociated.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtAssociated.Location = new System.Drawing.Point(101, 48);
            this.txtAssociated.Name = "txtAssociated";
            this.txtAssociated.ReadOnly = true;
            this.txtAssociated.TabIndex = 81;
            this.txtAssociated.Text = "txtAssociated";
            this.ttip.SetToolTip(this.txtAssociated, "Gibt das Achsobjekt an, auf das sich das Querprofil bezieht");
            this.lblAssociated.BackColor = System.Drawing.SystemColors.Window;
            this.lblAssociated.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblAssociated.Location = new System.Drawing.Point(2, 48);
            this.lblAssociated.Name = "lblAssociated";
            this.lblAssociated.Size = new System.Drawing.Size(100, 20);
            this.lblAssociated.TabIndex = 80;
            this.lblAssociated.Text = "lblAssociated";
            this.lblAssociated.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ttip.SetToolTip(this.lblAssociated, "Gibt das Achsobjekt an, auf das sich das Querprofil bezieht");
            this.usrRefHeight.Location = new System.Drawing.Point(101, 131);
            this.usrRefHeight.Name = "usrRefHeight";
            this.usrRefHeight.Size = new System.Drawing.Size(100, 21);
            this.usrRefHeight.TabIndex = 82;
            this.usrRefHeight.Text = "UsrCtrlRefHeight1";
            this.ttip.SetToolTip(this.usrRefHeight, "Legt die Referenzhöhe des Querprofils fest");
            this.lblRefHeight.BackColor = System.Drawing.SystemColors.Window;
            this.lblRefHeight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblRefHeight.Location = new System.Drawing.Point(2, 131);
            this.lblRefHeight.Name = "lblRefHeight";
            this.lblRefHeight.Size = new System.Drawing.Size(100, 21);
            this.lblRefHeight.TabIndex = 83;
            this.lblRefHeight.Text = "Referenzhöhe";
            this.lblRefHeight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ttip.SetToolTip(this.lblRefHeight, "Legt die Referenzhöhe des Querprofils fest");
            this.txtScaleFactor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtScaleFactor.Location = new System.Drawing.Point(101, 80);
            this.txtScaleFactor.Name = "txtScaleFactor";
            this.txtScaleFactor.TabIndex = 85;
            this.txtScaleFactor.Text = "txtScaleFactor";
            this.ttip.SetToolTip(this.txtScaleFactor, "Legt die Skalierung des Querprofils fest");
            this.lblScaleFactor.BackColor = System.Drawing.SystemColors.Window;
            this.lblScaleFactor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblScaleFactor.Location = new System.Drawing.Point(2, 80);
            this.lblScaleFactor.Name = "lblScaleFactor";
            this.lblScaleFactor.Size = new System.Drawing.Size(100, 20);
            this.lblScaleFactor.TabIndex = 84;
            this.lblScaleFactor.Text = "Skalierung";
            this.lblScaleFactor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ttip.SetToolTip(this.lblScaleFactor, "Legt die Skalierung des Querprofils fest");
            this.lblScaleValue.BackColor = System.Drawing.SystemColors.Window;
            this.lblScaleValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblScaleValue.Location = new System.Drawing.Point(213, 131);
            this.lblScaleValue.Name = "lblScaleValue";
            this.lblScaleValue.Size = new System.Drawing.Size(100, 21);
            this.lblScaleValue.TabIndex = 86;
            this.lblScaleValue.Text = "Maßstab";
            this.lblScaleValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ttip.SetToolTip(this.lblScaleValue, "Gibt den Maßstab des Querprofils an (wird nur für die Beschriftung herangezogen)");
            this.cmbScaleValue.BackColor = System.Drawing.SystemColors.Window;
            this.cmbScaleValue.Enabled2 = true;
            this.cmbScaleValue.Items.AddRange(new object[] {
            "10",
            "50",
            "100",
            "200",
            "500",
            "1000",
            "2000",
            "5000",
            "10000"});
            this.cmbScaleValue.Location = new System.Drawing.Point(312, 131);
            this.cmbScaleValue.Name = "cmbScaleValue";
            this.cmbScaleValue.Size = new System.Drawing.Size(100, 21);
            this.cmbScaleValue.TabIndex = 88;
            this.cmbScaleValue.Text = "cmbScaleValue";
            this.ttip.SetToolTip(this.cmbScaleValue, "Gibt den Maßstab des Querprofils an (wird nur für die Beschriftung herangezogen)");
            this.lblAssociatedAxis.Location = new System.Drawing.Point(2, 28);
            this.lblAssociatedAxis.Name = "lblAssociatedAxis";
            this.lblAssociatedAxis.Size = new System.Drawing.Size(100, 20);
            this.lblAssociatedAxis.TabIndex = 89;
            this.lblAssociatedAxis.Text = "Achsbezug";
            this.lblAssociatedAxis.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtHeightFactor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtHeightFactor.Location = new System.Drawing.Point(101, 99);
            this.txtHeightFactor.Name = "txtHeightFactor";
            this.txtHeightFactor.TabIndex = 106;
            this.txtHeightFactor.Text = "txtHeightFactor";
            this.ttip.SetToolTip(this.txtHeightFactor, "Legt die Überhöhung des Querprofils fest");
            this.lblHeightFactor.BackColor = System.Drawing.SystemColors.Window;
            this.lblHeightFactor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHeightFactor.Location = new System.Drawing.Point(2, 99);
            this.lblHeightFactor.Name = "lblHeightFactor";
            this.lblHeightFactor.Size = new System.Drawing.Size(100, 20);
            this.lblHeightFactor.TabIndex = 105;
            this.lblHeightFactor.Text = "Überhöhung";
            this.lblHeightFactor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ttip.SetToolTip(this.lblHeightFactor, "Legt die Überhöhung des Querprofils fest");
            this.Controls.Add(this.txtHeightFactor);
            this.Controls.Add(this.lblHeightFactor);
            this.Controls.Add(this.lblAssociatedAxis);
            this.Controls.Add(this.txtScaleFactor);
            this.Controls.Add(this.lblScaleFactor);
            this.Controls.Add(this.lblScaleValue);
            this.Controls.Add(this.lblRefHeight);
            this.Controls.Add(this.usrRefHeight);
            this.Controls.Add(this.txtAssociated);
            this.Controls.Add(this.lblAssociated);
            this.Controls.Add(this.txtStation);
            this.Controls.Add(this.lblStation);
            this.Controls.Add(this.txtCurve);
            this.Controls.Add(this.lblCurve);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.lbDescription);
            this.Controls.Add(this.usrTableExtensions);
            this.Controls.Add(this.usrVisibiltyMargins);
            this.Controls.Add(this.GroupBox7);
            this.Controls.Add(this.cmbScaleValue);
            this.Name = "UsrQSectGenTab";
            this.Size = new System.Drawing.Size(416, 445);
            this.GroupBox7.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public UsrQSectGenTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The child controls receive a reference to the _Opt field, not to the caller's variable.
        /// </summary>
        public void Initialize(ref C123SECTOPT opt)
        {
            _Opt = opt;
            _itfSect = _Opt.ISect;

            // Initialization
            usrRefHeight.Initialize(ref _Opt);
            usrVisibiltyMargins.Initialize(ref _Opt);
            usrTableExtensions.Initialize(ref _Opt);

            // Cleared so that a later selection change cannot write editor values into an item
            // from an earlier list.
            pQSectLastSelection = null;
        }

        /// <summary>
        /// Requires Initialize to have run first.
        /// </summary>
        public void DisplayQSGeneralData()
        {
            //Querschnittswerte laden und anzeigen
            txtDescription.Text = _itfSect.Description;
            DisplayAssociation();
            txtStation.Text = _itfSect.QSStation.ToString(C123SECTOPT.StationFormat);
            txtCurve.Text = _itfSect.Curve.ToString(C123SECTOPT.CurveFormat);
            txtScaleFactor.Text = _itfSect.ScaleFactor.ToString(C123SECTOPT.ScaleFactorFormat);
            txtHeightFactor.Text = _itfSect.HeightFactor.ToString(C123SECTOPT.ScaleFactorFormat);
            cmbScaleValue.Text = _itfSect.ScaleValue.ToString();
            usrRefHeight.DisplayRefHeight();
            usrVisibiltyMargins.DisplayMargins();
            usrTableExtensions.DisplayTableExtensions();


            //Darstellungsparameter aus Längenschnitt

            short iCount = _itfSect.GetQSectLSectTerrainCount();

            lstQSectLSectTerrains.Items.Clear();
            // Indices run from 0 to iCount - 1, so a count of zero leaves the list empty.
            for (short i = 0; i <= iCount - 1; i++)
            {
                C123QSectLSectTerrainListboxItem newitem = new C123QSectLSectTerrainListboxItem();
                _itfSect.GetQSectLSectTerrain(i,
                    out newitem.m_iLSectIndex, out newitem.m_sTerrName,
                    out string sText, out string sLSectText, out int iDisp,
                    out newitem.m_iType, out newitem.m_dParam);
                newitem.Text = sText;
                // Only linked terrains get the section text appended. For example, "Gelände" with
                // "LS 1" becomes "Gelände, LS 1".
                if (newitem.m_iLSectIndex >= 0)
                    newitem.Text = $"{newitem.Text}, {sLSectText}";
                // Any nonzero display flag checks the row.
                newitem.Checked = iDisp != 0;
                lstQSectLSectTerrains.Items.Add(newitem);
            }
            // After the refill nothing is selected, so this call disables the draw controls and
            // clears them. Before that, it stores the current editor values into
            // pQSectLastSelection.
            QSectLSectTerrains_SelectedIndexChanged();
        }

        private void QSectLSectTerrains_SelectedIndexChanged()
        {
            Debug.Assert(lstQSectLSectTerrains.SelectedItems.Count <= 1);
            if (lstQSectLSectTerrains.SelectedItems == null)
                return;

            C123QSectLSectTerrainListboxItem newitem = null;
            // MultiSelect is off, so at most one item is iterated; with no selection, newitem
            // stays null.
            foreach (System.Windows.Forms.ListViewItem item in lstQSectLSectTerrains.SelectedItems)
                newitem = (C123QSectLSectTerrainListboxItem)item;

            // Must run before pQSectLastSelection is replaced, otherwise the edits made for the
            // previous item would be lost.
            QSStoreLastSelectedLSectTerrain();
            pQSectLastSelection = newitem;
            bool bItemSelected = newitem != null;
            bool bLSectTerrain = false;
            // A selected item whose index is negative still has its values shown, but the editors
            // stay disabled.
            if (bItemSelected)
                if (newitem.m_iLSectIndex >= 0)
                    bLSectTerrain = true;
            cmbQSectLSectDrawType.Enabled = bLSectTerrain;
            lblQSectLSectDrawParam.Enabled = bLSectTerrain;
            txtQSectLSectDrawParam.Enabled = bLSectTerrain;
            if (!bItemSelected)
            {
                cmbQSectLSectDrawType.SelectedIndex = -1;
                txtQSectLSectDrawParam.Text = "";
            }
            else
            {
                // Valid values are -1 through 2, matching the three entries added in
                // InitializeComponent.
                cmbQSectLSectDrawType.SelectedIndex = newitem.m_iType;
                // Formats with two decimals in the current culture; for example, 3.5 is shown as
                // "3.50".
                txtQSectLSectDrawParam.Text = newitem.m_dParam.ToString("#0.00");
            }
        }

        //Probleme:
        //Die SelectedItem-Eigenschaft der zum Zeitpunkt des Aufrufs des Ereignislisteners 
        //SelectedIndexChanged aktiven Listbox ist auf Index 0 gesetzt, da das Ereigniss als Ergebnis 
        //des somit ausgelösten Verlassens der Steuerung (Durch Verschieben der Auswahl) 
        //aufgetreten ist. Das kann man sich zu nutze
        //machen: Die beim letztmaligen Verlassen des Ereignislisteners zuletzt ausgewählte
        //Station und die zugehörigen Daten (QS-Zeichnung in Längsschnitt) wird in der 
        //Variable pQSectLastSelection gehalten.

        //Es ist aber auch möglich - wie z.B. beim Schließen des Fensters -, dass die SelectedItem-
        //Eigenschaft der aktiven Listbox mehrere markierte Elemente enthält. Diese wird hier in
        //jedem Falle auf einen Wert gesetzt. Beim Anzeigen eines neuen Querschnitts ist darauf
        //zu achten, dass dann die großen Listboxen nur ein markiertes Element enthalten, solange
        //der modal gestartete Dialog aktiv ist.

        private void QSStoreLastSelectedLSectTerrain()
        {
            // Nothing is stored when no item was selected before.
            if (pQSectLastSelection != null)
            {
                // An empty combo box stores -1.
                pQSectLastSelection.m_iType = (short)cmbQSectLSectDrawType.SelectedIndex;
                // Text that does not parse under the current culture keeps the previous m_dParam
                // value.
                if (double.TryParse(txtQSectLSectDrawParam.Text, out double dParam))
                    pQSectLastSelection.m_dParam = dParam;
            }
        }

        /// <summary>
        /// Records the flag and sets the enabled state of the station and curve label and text box
        /// pairs.
        /// </summary>
        private void EnableStationAndCurve(bool bEnable)
        {
            _bEnableQSChangeStation = bEnable;

            /* Tab ausgraut (Achse verschoben) */
            if (!bEnable)
            {
                // When disabled, the two text boxes keep the normal window background instead of a
                // changed color.
                txtStation.BackColor = System.Drawing.SystemColors.Window;
                txtCurve.BackColor = System.Drawing.SystemColors.Window;
            }

            lblStation.Enabled = bEnable;
            txtStation.Enabled = bEnable;
            lblCurve.Enabled = bEnable;
            txtCurve.Enabled = bEnable;
        }

        /// <summary>
        /// Wired up through the lstQSectLSectTerrains setter; it only forwards to the parameterless
        /// version.
        /// </summary>
        private void lstQSectLSectTerrains_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            QSectLSectTerrains_SelectedIndexChanged();
        }
        /// <summary>Shows the axis the cross section belongs to; station and curve come from the axis and are not edited here.</summary>
        private void DisplayAssociation()
        {
            txtAssociated.Text = _itfSect.AssociatedAxisDescription;
            // Always disables station and curve, so here they can only be viewed.
            EnableStationAndCurve(false);
        }
    }
}
