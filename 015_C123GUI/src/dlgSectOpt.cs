/*
 * Edits the options of either L-sections (IsLSect) or Q-sections (IsQSect) held in a C123SECTOPT.
 * Initialize picks the general page for that kind and loads every page. It then lists all sections
 * of the kind, sorted by sort index, and selects the current one. The section selected in the list
 * is made the active section of _Opt.ISect; the general page reads and writes it directly, while
 * the other pages refresh and store through their own methods. On each tab or section change, the
 * page in _iLastSelTab is first stored into the still-active section, then the new section is
 * activated and the page redisplayed. _bUpdating silences the list and tab handlers during
 * programmatic changes, and static fields keep the autozoom choice and the Q-section dialog size
 * between instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using static System.Math;

using Interop.C123YardXRXLib;
namespace C123GUI
{
    public partial class dlgSectOpt : Form
    {     
        // Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose (disposing true);
            // base.Dispose runs in both cases.
            if (disposing)
            {
                if (!(components == null))
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }






        /// <summary>
        /// The setter unhooks CheckedChanged from the old checkbox before hooking it on the new
        /// one, so reassigning the control never leaves two subscriptions; Synchronized locks on
        /// the dialog instance while swapping. The other event-wired control properties below
        /// follow the same pattern.
        /// </summary>
        internal virtual CheckBox CheckBoxAutoZoom
        {
            get
            {
                return _CheckBoxAutoZoom;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = CheckBoxAutoZoom_CheckedChanged;

                if (_CheckBoxAutoZoom != null)
                {
                    _CheckBoxAutoZoom.CheckedChanged -= eventHandler;
                }

                _CheckBoxAutoZoom = value;

                if (_CheckBoxAutoZoom != null)
                {
                    _CheckBoxAutoZoom.CheckedChanged += eventHandler;
                }
            }
        }

        private CheckBox _CheckBoxAutoZoom;

        /// <summary>
        /// Holds the ToolTip created in InitializeComponent and is disposed in Dispose.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// _bUpdating starts true so that tab and list change events raised while the form is built
        /// and filled are ignored. Only a completed Initialize clears it, so without that call, or
        /// when Initialize returns early for a section of neither kind, tab and list changes do
        /// nothing.
        /// </summary>
        public dlgSectOpt()
        {

            // closing and the Load handler both read _Opt, so Initialize has to be called before
            // the dialog is shown.
            FormClosing += (object a0, FormClosingEventArgs a1) => closing();
            Load += new EventHandler(dlgSectOpt_Load);



            // -1 means no page yet; Initialize sets it to 0 once the general page is filled, and
            // any save before that matches no switch case.
            _iLastSelTab = -1;
            _bUpdating = true;

            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }


        /// <summary>
        /// Switching pages runs tabMain_SelectedIndexChanged, which stores the page that was
        /// visible before redisplaying the new one.
        /// </summary>
        internal virtual TabControl tabMain
        {
            get
            {
                return _tabMain;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = tabMain_SelectedIndexChanged;

                if (_tabMain != null)
                {
                    _tabMain.SelectedIndexChanged -= eventHandler;
                }

                _tabMain = value;

                if (_tabMain != null)
                {
                    _tabMain.SelectedIndexChanged += eventHandler;
                }
            }
        }

        private TabControl _tabMain;

        internal virtual TabPage tabGeneral
        {
            get
            {
                return _tabGeneral;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tabGeneral = value;
            }
        }

        private TabPage _tabGeneral;

        internal virtual TabPage tabTerrains
        {
            get
            {
                return _tabTerrains;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tabTerrains = value;
            }
        }

        private TabPage _tabTerrains;

        internal virtual TabPage tabRows
        {
            get
            {
                return _tabRows;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tabRows = value;
            }
        }

        private TabPage _tabRows;

        internal virtual TabPage tabProps
        {
            get
            {
                return _tabProps;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tabProps = value;
            }
        }

        private TabPage _tabProps;

        internal virtual TabPage tabAreas
        {
            get
            {
                return _tabAreas;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tabAreas = value;
            }
        }

        private TabPage _tabAreas;

        internal virtual UsrTerrTab usrTerrTab
        {
            get
            {
                return _usrTerrTab;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _usrTerrTab = value;
            }
        }

        private UsrTerrTab _usrTerrTab;

        internal virtual usrRowTab usrRowTab
        {
            get
            {
                return _usrRowTab;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _usrRowTab = value;
            }
        }

        private usrRowTab _usrRowTab;

        internal virtual UsrPropTab usrPropTab
        {
            get
            {
                return _usrPropTab;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _usrPropTab = value;
            }
        }

        private UsrPropTab _usrPropTab;

        internal virtual UsrAreaTab usrAreaTab
        {
            get
            {
                return _usrAreaTab;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _usrAreaTab = value;
            }
        }

        private UsrAreaTab _usrAreaTab;

        /// <summary>
        /// Each user selection saves the visible page into the previously active section, then
        /// activates the newly selected one.
        /// </summary>
        internal virtual ListBox lstSections
        {
            get
            {
                return _lstSections;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = lstSections_SelectedIndexChanged;

                if (_lstSections != null)
                {
                    _lstSections.SelectedIndexChanged -= eventHandler;
                }

                _lstSections = value;

                if (_lstSections != null)
                {
                    _lstSections.SelectedIndexChanged += eventHandler;
                }
            }
        }

        private ListBox _lstSections;

        internal virtual Button btnPrevSection
        {
            get
            {
                return _btnPrevSection;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnPrevSection_Click;

                if (_btnPrevSection != null)
                {
                    _btnPrevSection.Click -= eventHandler;
                }

                _btnPrevSection = value;

                if (_btnPrevSection != null)
                {
                    _btnPrevSection.Click += eventHandler;
                }
            }
        }

        private Button _btnPrevSection;

        internal virtual Button btnNextSection
        {
            get
            {
                return _btnNextSection;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnNextSection_Click;

                if (_btnNextSection != null)
                {
                    _btnNextSection.Click -= eventHandler;
                }

                _btnNextSection = value;

                if (_btnNextSection != null)
                {
                    _btnNextSection.Click += eventHandler;
                }
            }
        }

        private Button _btnNextSection;

        internal virtual Button btnZoom
        {
            get
            {
                return _btnZoom;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnZoom_Click;

                if (_btnZoom != null)
                {
                    _btnZoom.Click -= eventHandler;
                }

                _btnZoom = value;

                if (_btnZoom != null)
                {
                    _btnZoom.Click += eventHandler;
                }
            }
        }

        private Button _btnZoom;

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

                if (_btnHelp != null)
                {
                    _btnHelp.Click -= eventHandler;
                }

                _btnHelp = value;

                if (_btnHelp != null)
                {
                    _btnHelp.Click += eventHandler;
                }
            }
        }

        private Button _btnHelp;

        internal virtual Button btnCancel
        {
            get
            {
                return _btnCancel;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnCancel_Click;

                if (_btnCancel != null)
                {
                    _btnCancel.Click -= eventHandler;
                }

                _btnCancel = value;

                if (_btnCancel != null)
                {
                    _btnCancel.Click += eventHandler;
                }
            }
        }

        private Button _btnCancel;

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

                if (_btnOk != null)
                {
                    _btnOk.Click -= eventHandler;
                }

                _btnOk = value;

                if (_btnOk != null)
                {
                    _btnOk.Click += eventHandler;
                }
            }
        }

        private Button _btnOk;

        internal virtual Label lblListCaption
        {
            get
            {
                return _lblListCaption;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblListCaption = value;
            }
        }

        private Label _lblListCaption;

        internal virtual Button btnUpdate
        {
            get
            {
                return _btnUpdate;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnUpdate_Click;

                if (_btnUpdate != null)
                {
                    _btnUpdate.Click -= eventHandler;
                }

                _btnUpdate = value;

                if (_btnUpdate != null)
                {
                    _btnUpdate.Click += eventHandler;
                }
            }
        }

        private Button _btnUpdate;

        internal virtual Button btnRemoveSection
        {
            get
            {
                return _btnRemoveSection;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnRemoveSection_Click;

                if (_btnRemoveSection != null)
                {
                    _btnRemoveSection.Click -= eventHandler;
                }

                _btnRemoveSection = value;

                if (_btnRemoveSection != null)
                {
                    _btnRemoveSection.Click += eventHandler;
                }
            }
        }

        private Button _btnRemoveSection;

        // Required by the Windows Form Designer
        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(dlgSectOpt));
            this.tabMain = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.tabTerrains = new System.Windows.Forms.TabPage();
            this.usrTerrTab = new C123GUI.UsrTerrTab();
            this.tabRows = new System.Windows.Forms.TabPage();
            this.usrRowTab = new C123GUI.usrRowTab();
            this.tabProps = new System.Windows.Forms.TabPage();
            this.usrPropTab = new C123GUI.UsrPropTab();
            this.tabAreas = new System.Windows.Forms.TabPage();
            this.usrAreaTab = new C123GUI.UsrAreaTab();
            this.lstSections = new System.Windows.Forms.ListBox();
            this.btnPrevSection = new System.Windows.Forms.Button();
            this.btnNextSection = new System.Windows.Forms.Button();
            this.btnZoom = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.lblListCaption = new System.Windows.Forms.Label();
            this.ttip = new System.Windows.Forms.ToolTip(this.components);
            this.btnRemoveSection = new System.Windows.Forms.Button();
            this.CheckBoxAutoZoom = new System.Windows.Forms.CheckBox();
            this.tabMain.SuspendLayout();
            this.tabTerrains.SuspendLayout();
            this.tabRows.SuspendLayout();
            this.tabProps.SuspendLayout();
            this.tabAreas.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabMain
            // 
            this.tabMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabMain.Controls.Add(this.tabGeneral);
            this.tabMain.Controls.Add(this.tabTerrains);
            this.tabMain.Controls.Add(this.tabRows);
            this.tabMain.Controls.Add(this.tabProps);
            this.tabMain.Controls.Add(this.tabAreas);
            this.tabMain.Location = new System.Drawing.Point(3, 3);
            this.tabMain.Name = "tabMain";
            this.tabMain.SelectedIndex = 0;
            this.tabMain.Size = new System.Drawing.Size(574, 621);
            this.tabMain.TabIndex = 0;
            // 
            // tabGeneral
            // 
            this.tabGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Size = new System.Drawing.Size(566, 556);
            this.tabGeneral.TabIndex = 0;
            this.tabGeneral.Text = "Allgemein";
            // 
            // tabTerrains
            // 
            this.tabTerrains.Controls.Add(this.usrTerrTab);
            this.tabTerrains.Location = new System.Drawing.Point(4, 22);
            this.tabTerrains.Name = "tabTerrains";
            this.tabTerrains.Size = new System.Drawing.Size(566, 595);
            this.tabTerrains.TabIndex = 1;
            this.tabTerrains.Text = "Geländelinien";
            // 
            // usrTerrTab
            // 
            this.usrTerrTab.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.usrTerrTab.BackColor = System.Drawing.SystemColors.Control;
            this.usrTerrTab.Location = new System.Drawing.Point(5, 9);
            this.usrTerrTab.Name = "usrTerrTab";
            this.usrTerrTab.Size = new System.Drawing.Size(558, 581);
            this.usrTerrTab.TabIndex = 0;
            // 
            // tabRows
            // 
            this.tabRows.Controls.Add(this.usrRowTab);
            this.tabRows.Location = new System.Drawing.Point(4, 22);
            this.tabRows.Name = "tabRows";
            this.tabRows.Size = new System.Drawing.Size(566, 556);
            this.tabRows.TabIndex = 2;
            this.tabRows.Text = "Zeilen";
            // 
            // usrRowTab
            // 
            this.usrRowTab.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.usrRowTab.Location = new System.Drawing.Point(5, 9);
            this.usrRowTab.Name = "usrRowTab";
            this.usrRowTab.Size = new System.Drawing.Size(558, 542);
            this.usrRowTab.TabIndex = 0;
            // 
            // tabProps
            // 
            this.tabProps.Controls.Add(this.usrPropTab);
            this.tabProps.Location = new System.Drawing.Point(4, 22);
            this.tabProps.Name = "tabProps";
            this.tabProps.Size = new System.Drawing.Size(566, 556);
            this.tabProps.TabIndex = 3;
            this.tabProps.Text = "Stützstellen";
            // 
            // usrPropTab
            // 
            this.usrPropTab.Location = new System.Drawing.Point(5, 9);
            this.usrPropTab.Name = "usrPropTab";
            this.usrPropTab.Size = new System.Drawing.Size(410, 485);
            this.usrPropTab.TabIndex = 0;
            // 
            // tabAreas
            // 
            this.tabAreas.Controls.Add(this.usrAreaTab);
            this.tabAreas.Location = new System.Drawing.Point(4, 22);
            this.tabAreas.Name = "tabAreas";
            this.tabAreas.Size = new System.Drawing.Size(566, 556);
            this.tabAreas.TabIndex = 4;
            this.tabAreas.Text = "Flächen";
            // 
            // usrAreaTab
            // 
            this.usrAreaTab.Location = new System.Drawing.Point(5, 9);
            this.usrAreaTab.Name = "usrAreaTab";
            this.usrAreaTab.Size = new System.Drawing.Size(466, 486);
            this.usrAreaTab.TabIndex = 0;
            // 
            // lstSections
            // 
            this.lstSections.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lstSections.Location = new System.Drawing.Point(587, 41);
            this.lstSections.Name = "lstSections";
            this.lstSections.Size = new System.Drawing.Size(128, 251);
            this.lstSections.TabIndex = 2;
            // 
            // btnPrevSection
            // 
            this.btnPrevSection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrevSection.Image = ((System.Drawing.Image)(resources.GetObject("btnPrevSection.Image")));
            this.btnPrevSection.Location = new System.Drawing.Point(658, 298);
            this.btnPrevSection.Name = "btnPrevSection";
            this.btnPrevSection.Size = new System.Drawing.Size(26, 25);
            this.btnPrevSection.TabIndex = 5;
            this.ttip.SetToolTip(this.btnPrevSection, "Setzt den vorhergehenden Schnitt aktuell");
            // 
            // btnNextSection
            // 
            this.btnNextSection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNextSection.Image = ((System.Drawing.Image)(resources.GetObject("btnNextSection.Image")));
            this.btnNextSection.Location = new System.Drawing.Point(689, 298);
            this.btnNextSection.Name = "btnNextSection";
            this.btnNextSection.Size = new System.Drawing.Size(26, 25);
            this.btnNextSection.TabIndex = 6;
            this.ttip.SetToolTip(this.btnNextSection, "Setzt den nachfolgenden Schnitt aktuell");
            // 
            // btnZoom
            // 
            this.btnZoom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnZoom.Image = ((System.Drawing.Image)(resources.GetObject("btnZoom.Image")));
            this.btnZoom.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
            this.btnZoom.Location = new System.Drawing.Point(627, 298);
            this.btnZoom.Name = "btnZoom";
            this.btnZoom.Size = new System.Drawing.Size(26, 25);
            this.btnZoom.TabIndex = 4;
            this.ttip.SetToolTip(this.btnZoom, "Zoomt zum aktuellen Schnitt");
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(640, 594);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 10;
            this.btnHelp.Text = "Hilfe";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(640, 562);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Abbrechen";
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(640, 530);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 8;
            this.btnOk.Text = "Ok";
            // 
            // btnUpdate
            // 
            this.btnUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUpdate.Image = ((System.Drawing.Image)(resources.GetObject("btnUpdate.Image")));
            this.btnUpdate.Location = new System.Drawing.Point(596, 298);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(26, 25);
            this.btnUpdate.TabIndex = 3;
            this.ttip.SetToolTip(this.btnUpdate, "Aktualisiert den gewählten Schnitt");
            // 
            // lblListCaption
            // 
            this.lblListCaption.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblListCaption.Location = new System.Drawing.Point(587, 18);
            this.lblListCaption.Name = "lblListCaption";
            this.lblListCaption.Size = new System.Drawing.Size(100, 23);
            this.lblListCaption.TabIndex = 1;
            this.lblListCaption.Text = "lblListCaption";
            this.lblListCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnRemoveSection
            // 
            this.btnRemoveSection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveSection.Image = ((System.Drawing.Image)(resources.GetObject("btnRemoveSection.Image")));
            this.btnRemoveSection.Location = new System.Drawing.Point(689, 328);
            this.btnRemoveSection.Name = "btnRemoveSection";
            this.btnRemoveSection.Size = new System.Drawing.Size(26, 25);
            this.btnRemoveSection.TabIndex = 7;
            this.ttip.SetToolTip(this.btnRemoveSection, "Löscht die aktuellen Schnitt");
            // 
            // CheckBoxAutoZoom
            // 
            this.CheckBoxAutoZoom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CheckBoxAutoZoom.AutoSize = true;
            this.CheckBoxAutoZoom.Location = new System.Drawing.Point(598, 359);
            this.CheckBoxAutoZoom.Name = "CheckBoxAutoZoom";
            this.CheckBoxAutoZoom.Size = new System.Drawing.Size(73, 17);
            this.CheckBoxAutoZoom.TabIndex = 11;
            this.CheckBoxAutoZoom.Text = "Autozoom";
            this.CheckBoxAutoZoom.UseVisualStyleBackColor = true;
            // 
            // dlgSectOpt
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(726, 627);
            this.Controls.Add(this.CheckBoxAutoZoom);
            this.Controls.Add(this.btnRemoveSection);
            this.Controls.Add(this.lblListCaption);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.btnPrevSection);
            this.Controls.Add(this.btnNextSection);
            this.Controls.Add(this.btnZoom);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lstSections);
            this.Controls.Add(this.tabMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.MinimumSize = this.Size;
            this.Name = "dlgSectOpt";
            this.ShowInTaskbar = false;
            this.Text = "dlgSectOpt";
            this.tabMain.ResumeLayout(false);
            this.tabTerrains.ResumeLayout(false);
            this.tabRows.ResumeLayout(false);
            this.tabProps.ResumeLayout(false);
            this.tabAreas.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Not created by the designer: Initialize assigns a UsrLSectGenTab or UsrQSectGenTab here.
        /// DisplayGeneral and StoreGeneral cast it back using the same IsLSect/IsQSect test, so the
        /// cast matches the instance created for that kind.
        /// </summary>
        internal virtual UserControl usrGenTab
        {
            get
            {
                return _usrGenTab;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _usrGenTab = value;
            }
        }

        private UserControl _usrGenTab;
        /// <summary>
        /// Keys passed to _Opt.Defaults to store the desktop position on OK or Cancel and to read
        /// it back on Load.
        /// </summary>
        private const string FORM_POS_X = "SectOptPosX";
        private const string FORM_POS_Y = "SectOptPosY";
        /// <summary>
        /// Title prefixes; UpdateDialogText appends the active section's description.
        /// </summary>
        private const string DLG_LSECT_CAPTION = "Längenschnitt Optionen - ";
        
        private const string DLG_QSECT_CAPTION = "Querschnitt Optionen - ";
        
        /// <summary>
        /// Index of the page saved next, in tabMain's page order: 0 general, 1 terrains, 2 rows, 3
        /// props, 4 areas. Index 4 occurs only for Q-sections, because L-sections remove the areas
        /// page.
        /// </summary>
        private int _iLastSelTab;

        /// <summary>
        /// True while the code itself changes the list or tab selection; both change handlers then
        /// return at once, so they neither save a page nor switch the active section mid-update.
        /// </summary>
        private bool _bUpdating;
        private C123SECTOPT _Opt;

        /// <summary>
        /// Static, so the last Q-section dialog size survives between instances; 0 means no
        /// Q-section dialog has been closed yet, and Initialize then keeps the designer size.
        /// </summary>
        private static double LastWidth = 0;
        private static double LastHeight = 0;

        /// <summary>
        /// Shared by all instances: read into the checkbox in Initialize, and written back whenever
        /// the checkbox changes and on OK or Cancel.
        /// </summary>
        public static bool AutoZoom = true;

        /// <summary>
        /// Only Q-section dialogs are made resizable in Initialize, so only their client size is
        /// recorded, also when the dialog closes after the last section was removed.
        /// </summary>
        private void closing()
        {
            if (_Opt.IsQSect)
            {
                LastWidth = ClientSize.Width;
                LastHeight = ClientSize.Height;
            }
        }

        /// <summary>
        /// Called once before the dialog is shown. It reads the current section index first,
        /// because filling the list activates each section in turn and SelectCurrentSection must
        /// restore that index. All steps run with _bUpdating still true, so removing the areas page
        /// or setting the list selection fires no save.
        /// </summary>
        public void Initialize(ref C123SECTOPT opt)
        {
            _Opt = opt;
            
            // E.g. a Q-section dialog last closed at client size 900 x 700 reopens at 900 x 700.
            if (_Opt.IsQSect & LastHeight > 0)
                ClientSize = new Size((int)Round(LastWidth), (int)Round(LastHeight));
            
            int iSectType;
            short iCurrIndex;
            
            // iCurrIndex is the section later restored by SelectCurrentSection; iSectType is only
            // checked by the assertions below, 1 for an L-section and 0 for a Q-section.
            _Opt.ISect.GetCurrentSectInfo(out iCurrIndex, out iSectType);
            if (_Opt.IsLSect)
            {
                Debug.Assert(iSectType == 1);
                usrGenTab = new UsrLSectGenTab();
            }
            else if (_Opt.IsQSect)
            {
                Debug.Assert(iSectType == 0);
                usrGenTab = new UsrQSectGenTab();
            }
            else
            {
                // A section of neither kind leaves the dialog with no general page, an empty list
                // and _bUpdating still true.
                Debug.Assert(false);
                
                return;
            }

            // 
            // usrGenTab
            // 
            tabGeneral.Controls.AddRange(new Control[] {usrGenTab});
            usrGenTab.Location = new Point(5, 9);
            usrGenTab.Name = "usrGenTab";
            usrGenTab.Size = new Size(416, 445);
            usrGenTab.TabIndex = 0;
            
            // init components' data
            if (_Opt.IsLSect)
            {
                var l = (UsrLSectGenTab)usrGenTab;
                l.Initialize(ref _Opt);
            }
            else if (_Opt.IsQSect)
            {
                var q = (UsrQSectGenTab)usrGenTab;
               
                // Only the Q-section dialog becomes resizable; the L-section dialog keeps the
                // designer's FixedDialog border. The designer's MinimumSize stops either dialog
                // from shrinking below its initial size.
                FormBorderStyle = FormBorderStyle.Sizable;

                q.Initialize(ref _Opt);
            }

            // These three pages are initialized for both kinds; the areas page only for Q-sections
            // below.
            usrTerrTab.Initialize(ref _Opt);
            usrRowTab.Initialize(ref _Opt);
            usrPropTab.Initialize(ref _Opt);
            
            if (_Opt.IsLSect)
            {
                // remove "Areas" tab
                tabMain.TabPages.Remove(tabAreas);
                
                // With the areas page gone, index 4 never reaches the save and update switches;
                // selecting page 0 fires no handler here because _bUpdating is still true.
                tabMain.SelectedIndex = 0;
                lblListCaption.Text = "Längenschnitte";
            }
            else
            {
                // Anchored to all four sides here, so the areas page grows with the resizable
                // Q-section dialog.
                usrAreaTab.Initialize(ref _Opt);
                usrAreaTab.Anchor =
                    ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));

                lblListCaption.Text = "Querschnitte";
            }
            
            // fill list box with section names, select current index
            FillSectionsListBox();
            // Filling the list left the last listed section active, so the index read at the start
            // is made active again and selected.
            SelectCurrentSection(iCurrIndex);
            
            // retrieve section data of current item (there's no event for listbox at start)
            SetSectionToSelected();
            
            // From here on, the general page is the one stored by the next save.
            _iLastSelTab = 0;
            DisplayGeneral();
            UpdateDialogText();
            
            // The handlers become live only after every page shows the current section.
            _bUpdating = false;
            
            // Setting Checked raises CheckedChanged only when the value changes, and the checkbox
            // starts unchecked. With AutoZoom true the handler disables btnZoom; with AutoZoom
            // false the button keeps its enabled default. Either way the button state matches
            // !AutoZoom.
            CheckBoxAutoZoom.Checked = AutoZoom;
            tryAutoZoom();
        }

        /// <summary>
        /// Restores the position last written by StoreLocation, reading one integer per coordinate
        /// from _Opt.Defaults.
        /// </summary>
        private void RestoreLocation()
        {
            string key = FORM_POS_X;
            int x = _Opt.Defaults.Int(ref key);
            key = FORM_POS_Y;
            int y = _Opt.Defaults.Int(ref key);

            SetDesktopLocation(x, y); 
        }

        /// <summary>
        /// Runs on both OK and Cancel, so the position is kept even when page edits are dropped.
        /// </summary>
        private void StoreLocation()
        {
            string key = FORM_POS_X;
            _Opt.Defaults.SetRegInteger(ref key, DesktopLocation.X);
            key = FORM_POS_Y;
            _Opt.Defaults.SetRegInteger(ref key, DesktopLocation.Y);
        }

        /// <summary>
        /// Rebuilds the list from the drawing's section indices of the current kind. Reading each
        /// section's description and sort index requires making it active, so on return the active
        /// section is the last one in the array and callers must reactivate the one they want.
        /// </summary>
        private void FillSectionsListBox()
        {
            var d = (CoDwg)_Opt.IDwg;
            var s = (Co123Sect)_Opt.ISect;
            
            lstSections.Items.Clear();
            
            // collect sections data in array
            int[] iSectsArray;
            if (_Opt.IsLSect)
                iSectsArray = (int[])d.GetLSects();
            else if (_Opt.IsQSect)
                iSectsArray = (int[])d.GetQSects();
            else
            {
                // A section of neither kind leaves the list cleared and empty.
                return;
            }
            
            foreach (int i in iSectsArray)
            {
                ListBoxSectItem lbi = new ListBoxSectItem();
                ListBoxSectItem prev = null;

                if (_Opt.IsLSect)
                    s.SetActiveLSect((short)i);
                else if (_Opt.IsQSect)
                    s.SetActiveQSect((short)i);

                lbi._strDescr = s.Description;
                lbi._iIndex = i;
                lbi._iSortIndex = s.SortIndex;

                // Insertion sort by _iSortIndex: the item goes after every item with an equal or
                // smaller sort index, so ties keep the drawing's order. E.g. with list sort
                // indices 1, 3, 5 and a new item of 3, pos counts past 1 and 3, stops at 5, and
                // the item goes in at position 2, giving 1, 3, 3, 5.
                var pos = 0;
                foreach (ListBoxSectItem cur in lstSections.Items)
                {
                    // The assertion checks that the list stays ordered as it is built.
                    if (prev != null)
                        Debug.Assert(prev._iSortIndex <= cur._iSortIndex);
                    prev = cur;

                    if (cur._iSortIndex > lbi._iSortIndex)
                        break;

                    ++pos;
                }

                lstSections.Items.Insert(pos, lbi);
            }
        }

        /// <summary>
        /// Items are matched against the index the section object reports after activation. If no
        /// item matches, the selection is left as it was, which right after FillSectionsListBox
        /// means none. Callers keep _bUpdating true, so setting SelectedItem does not run the list
        /// handler.
        /// </summary>
        private void SelectCurrentSection(short iCurrIndex)
        {
            // set currently selected section index in VB side
            if (_Opt.IsLSect)
                _Opt.ISect.SetActiveLSect(iCurrIndex);
            else if (_Opt.IsQSect)
                _Opt.ISect.SetActiveQSect(iCurrIndex);

            var currIndex = _Opt.ISect.index;

            // select "current active section" in list box
            foreach (var o in lstSections.Items)
            {
                var lbi = (ListBoxSectItem)o;

                Debug.Assert(lbi != null);

                if (lbi._iIndex == currIndex)
                {
                    lstSections.SelectedItem = o;
                    break;
                }
            }
        }

        private void UpdateDialogText()
        {
            if (_Opt.IsLSect)
                Text = DLG_LSECT_CAPTION + _Opt.ISect.Description;
            else
                Text = DLG_QSECT_CAPTION + _Opt.ISect.Description;
        }

        /// <summary>
        /// Redisplays the page in _iLastSelTab from the active section; the terrain, row and area
        /// pages also receive a snapshot list of all sections in list order. The title is refreshed
        /// as well, since the active section or its description may have changed.
        /// </summary>
        private void UpdateLastSelectedTab()
        {
            switch (_iLastSelTab)
            {
                case 0:
                    DisplayGeneral();
                    break;
                case 1:
                    usrTerrTab.UpdateData(((IEnumerable)lstSections.Items).Cast<ListBoxSectItem>().ToList());
                    break;
                case 2:
                    usrRowTab.UpdateData(((IEnumerable)lstSections.Items).Cast<ListBoxSectItem>().ToList());
                    break;
                case 3:
                    usrPropTab.DisplayProps();
                    break;
                case 4:
                    usrAreaTab.DisplayAreas(((IEnumerable)lstSections.Items).Cast<ListBoxSectItem>().ToList());
                    break;
            }

            UpdateDialogText();
        }

        /// <summary>
        /// One list entry: _iIndex is the drawing's section index used to activate the section,
        /// _iSortIndex orders the list, and ToString supplies the text the ListBox shows.
        /// </summary>
        public class ListBoxSectItem 
        {
            public string _strDescr;
            public int _iIndex;
            public int _iSortIndex;
            
            override public string ToString() {
                return _strDescr;
            }
        }

        /// <summary>
        /// Writes the page in _iLastSelTab into the currently active section; -1 before Initialize
        /// saves nothing. Callers must run it before changing the active section, or the edits land
        /// in the newly selected one.
        /// </summary>
        private object SaveLastSelectedTab()
        {
            switch (_iLastSelTab)
            {
                case 0:
                    StoreGeneral();
                    break;
                case 1:
                    usrTerrTab.StoreData();
                    break;
                case 2:
                    usrRowTab.StoreData();
                    break;
                case 3:
                    usrPropTab.StoreProps();
                    break;
                case 4:
                    usrAreaTab.StoreAreaData();
                    break;
            }

            return null;
        }

        /// <summary>
        /// Manual zoom; btnZoom is disabled while autozoom is on.
        /// </summary>
        private void btnZoom_Click(object sender, EventArgs e)
        {
            _Opt.ISect.ZoomExtents();
        }

        /// <summary>
        /// SelectedIndex already holds the new page here, so the old page is saved through
        /// _iLastSelTab before that field moves on.
        /// </summary>
        private void tabMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_bUpdating) return;

            SaveLastSelectedTab();

            _iLastSelTab = tabMain.SelectedIndex;

            UpdateLastSelectedTab();
        }

        /// <summary>
        /// btnOk's DialogResult closes the dialog after this handler, so the visible page is saved
        /// first; other pages were stored when they were left.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            SaveLastSelectedTab();
            StoreLocation();
            AutoZoom = CheckBoxAutoZoom.Checked;
        }

        /// <summary>
        /// Cancel saves no page, so unstored edits on the visible page are dropped; data stored
        /// earlier by page or section changes is not reverted here.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            StoreLocation();
            AutoZoom = CheckBoxAutoZoom.Checked;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            _Opt.CallHelp();
        }

        /// <summary>
        /// Order matters: the visible page is saved into the old active section, then the new
        /// selection is activated and the same page is redisplayed for it before zooming.
        /// </summary>
        private void lstSections_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_bUpdating) return;

            SaveLastSelectedTab();
            SetSectionToSelected();
            UpdateLastSelectedTab();
            tryAutoZoom();
        }

        /// <summary>
        /// No _bUpdating check is needed here; BrowseSections suppresses the list handler itself,
        /// so save and redisplay happen once. At either end of the list nothing moves, but the page
        /// is still saved and redisplayed.
        /// </summary>
        private void btnPrevSection_Click(object sender, EventArgs e)
        {
            SaveLastSelectedTab();
            BrowseSections(true);
            UpdateLastSelectedTab();
        }

        private void btnNextSection_Click(object sender, EventArgs e)
        {
            SaveLastSelectedTab();
            BrowseSections(false);
            UpdateLastSelectedTab();
        }

        /// <summary>
        /// Load runs when the dialog is first shown, after Initialize has set _Opt.
        /// </summary>
        private void dlgSectOpt_Load(object sender, EventArgs e)
        {
            RestoreLocation();
        }

        /// <summary>
        /// Stores the visible page into the active section before calling its Update, so the update
        /// sees the current edits.
        /// </summary>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            SaveLastSelectedTab();
            _Opt.ISect.Update();
        }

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

        private ToolTip _ttip;

        /// <summary>
        /// Erases the active section, which is the selected one after any list or browse handler.
        /// The neighbour to select comes from the old list before refilling: the next item, or the
        /// previous one when the last item was removed. E.g. with four items, position 3 gives item
        /// 2 and position 1 gives item 2.
        /// </summary>
        private void btnRemoveSection_Click(object sender, EventArgs e)
        {
            var SelSect = (ListBoxSectItem)(lstSections.SelectedItem);
            var SelPos = lstSections.SelectedIndex;

            if (SelSect == null)
                return;
            _Opt.ISect.Erase();
            
            // Removing the only section closes the dialog with DialogResult OK without saving the
            // visible page or the location; FormClosing still records the size.
            if (lstSections.Items.Count == 1)
            {
                Interaction.MsgBox("Alle Schnitte wurden gelöscht! Der Dialog wird geschlossen.",
                    MsgBoxStyle.OkOnly);
                Close();
                DialogResult = DialogResult.OK;
            }
            else
            {
                if (SelPos == lstSections.Items.Count - 1)
                    SelSect = (ListBoxSectItem)lstSections.Items[lstSections.Items.Count - 2];
                else
                {
                    SelSect = (ListBoxSectItem)lstSections.Items[SelPos + 1];
                }

                // Refilling clears and reinserts items, and SelectCurrentSection sets the
                // selection. Without _bUpdating, those changes would run the list handler and save
                // a page into the erased section.
                _bUpdating = true;

                // Read before refilling, because FillSectionsListBox discards the old item
                // objects.
                var newIndex = SelSect._iIndex;

                FillSectionsListBox();
                SelectCurrentSection((short)newIndex);

                // Activates the selected item again; if the neighbour was not found in the
                // refilled list, nothing is selected and the active section stays as
                // SelectCurrentSection left it.
                SetSectionToSelected();

                // After a removal the dialog always shows the General page again (another page
                // would still show the erased section). The index is reset to keep the next save
                // on that same page.
                tabMain.SelectedIndex = 0;
                _iLastSelTab = 0;
                DisplayGeneral();
                UpdateDialogText();

                _bUpdating = false;
            }
        }

        /// <summary>
        /// Keeps the static setting in step and disables manual zoom while autozoom is on; this
        /// handler is not gated by _bUpdating.
        /// </summary>
        private void CheckBoxAutoZoom_CheckedChanged(object sender, EventArgs e)
        {
            AutoZoom = CheckBoxAutoZoom.Checked;
            btnZoom.Enabled = !AutoZoom;
        }

        /// <summary>
        /// Called at the end of Initialize and after each change of the active section through the
        /// list or the browse buttons.
        /// </summary>
        private void tryAutoZoom()
        {
            if (AutoZoom)
                _Opt.ISect.ZoomExtents();
        }
        /// <summary>Shows the active section's general data on the general tab of its kind.</summary>
        private void DisplayGeneral()
        {
            // The L-section page is filled field by field, while the Q-section page fills itself.
            // Factors use C123SECTOPT.ScaleFactorFormat, the axis text height shows two decimals
            // (e.g. 2.5 as "2.50"), and the integer flags count as checked when nonzero.
            if (_Opt.IsLSect)
            {
                var l = (UsrLSectGenTab)usrGenTab;
                l.txtDescription.Text = _Opt.ISect.Description;
                l.txtAssociated.Text = _Opt.ISect.AssociatedAxisDescription;
                l.txtScaleFactor.Text = _Opt.ISect.ScaleFactor.ToString(C123SECTOPT.ScaleFactorFormat);
                l.txtHeightFactor.Text = _Opt.ISect.HeightFactor.ToString(C123SECTOPT.ScaleFactorFormat);
                l.cmbScaleValue.Text = _Opt.ISect.ScaleValue.ToString();
                l.chkHasDescriptionAxis.Checked = _Opt.ISect.HasAxisDescription != 0;
                l.txtAxisDescTextHeight.Text = _Opt.ISect.AxisDescriptionTextHeight.ToString("#0.00");
                // The text height is editable only while the axis description checkbox is ticked.
                l.txtAxisDescTextHeight.Enabled = l.chkHasDescriptionAxis.Checked;
                l.chkGradientDraw.Checked = _Opt.ISect.HasGradient != 0;
                l.LSGradientToggleGradientControls(l.chkGradientDraw.Checked);
                l.usrRefHeight.DisplayRefHeight();
                l.usrVisibiltyMargins.DisplayMargins();
                l.usrTableExtensions.DisplayTableExtensions();
            }
            else if (_Opt.IsQSect)
                ((UsrQSectGenTab)usrGenTab).DisplayQSGeneralData();
        }

        /// <summary>Writes the general tab back to the active section.</summary>
        private void StoreGeneral()
        {
            if (_Opt.IsLSect)
            {
                var l = (UsrLSectGenTab)usrGenTab;
                _Opt.ISect.Description = l.txtDescription.Text;
                _Opt.ISect.ScaleFactor = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(l.txtScaleFactor.Text);
                _Opt.ISect.HeightFactor = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(l.txtHeightFactor.Text);
                _Opt.ISect.ScaleValue = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(l.cmbScaleValue.Text);
                l.usrRefHeight.StoreRefHeight();
                l.usrVisibiltyMargins.StoreMargins();
                l.usrTableExtensions.StoreTableExtensions();
            }
            else if (_Opt.IsQSect)
            {
                var q = (UsrQSectGenTab)usrGenTab;
                _Opt.ISect.Description = q.txtDescription.Text;
                _Opt.ISect.ScaleFactor = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(q.txtScaleFactor.Text);
                _Opt.ISect.HeightFactor = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(q.txtHeightFactor.Text);
                _Opt.ISect.ScaleValue = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(q.cmbScaleValue.Text);
                q.usrRefHeight.StoreRefHeight();
                q.usrVisibiltyMargins.StoreMargins();
                q.usrTableExtensions.StoreTableExtensions();
            }
        }

        /// <summary>Makes the section selected in the list the active one.</summary>
        private void SetSectionToSelected()
        {
            // With no selection, the active section stays unchanged; the index is narrowed to
            // short for SetActiveLSect and SetActiveQSect.
            var item = (ListBoxSectItem)lstSections.SelectedItem;
            if (item == null)
                return;
            if (_Opt.IsLSect)
                _Opt.ISect.SetActiveLSect((short)item._iIndex);
            else if (_Opt.IsQSect)
                _Opt.ISect.SetActiveQSect((short)item._iIndex);
        }

        /// <summary>Selects the previous (bPrev) or next section in the list, if there is one, and makes it active.</summary>
        private void BrowseSections(bool bPrev)
        {
            // E.g. with three items and index 2 selected, next gives 3, which is out of range, so
            // nothing changes; previous gives 1.
            int i = lstSections.SelectedIndex + (bPrev ? -1 : 1);
            if (i < 0 || i >= lstSections.Items.Count)
                return;
            // The guard stops the list handler from also saving and redisplaying, since the
            // calling button handler already does both.
            _bUpdating = true;
            lstSections.SelectedIndex = i;
            _bUpdating = false;
            SetSectionToSelected();
            tryAutoZoom();
        }
    }
}
