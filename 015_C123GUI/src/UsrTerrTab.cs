/*
 * Provides a terrain tab for a section: a list of the section's terrain lines, a control for the
 * chosen terrain's data, a list of its vertices with an editor for one vertex, and buttons to add,
 * erase and export terrains and to add, remove, move or re-slope vertices. Initialize must run
 * first to take the COM section and terrain interfaces from the options. UpdateData then shows a
 * terrain through ShowTerrain, which rebuilds the terrain list, points the shared terrain
 * interface back at the current terrain and refills the vertex list. Edits in the child controls
 * are stored back before a rebuild or a terrain switch. _bIsUpdating keeps selection events raised
 * during a rebuild from storing or reloading data.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace C123GUI
{
    [DesignerGenerated()]
    public partial class UsrTerrTab : UserControl
    {

        // UserControl overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // Only an explicit dispose releases the designer's component container. A finalizer
            // call skips it and goes straight to the base class.
            if (disposing)
            {
                if (components is object)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        // Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        private UsrCtrlTerrVert _usrTerrVertex;

        /// <summary>
        /// Every event-wiring property below follows this pattern. The setter unhooks the handler
        /// from the old control and hooks it to the new one, so replacing a control never leaves
        /// two subscriptions.
        /// </summary>
        internal virtual UsrCtrlTerrVert usrTerrVertex
        {
            get
            {
                return _usrTerrVertex;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // A freshly created delegate still removes the earlier subscription, because
                // delegates compare equal when their target and method are the same.
                var eventHandler = new UsrCtrlTerrVert.PickVertexEventHandler(this.usrTerrVertex_PickVertex);
                if (_usrTerrVertex is object)
                {
                    _usrTerrVertex.PickVertex -= eventHandler;
                }

                _usrTerrVertex = value;
                if (_usrTerrVertex is object)
                {
                    _usrTerrVertex.PickVertex += eventHandler;
                }
            }
        }

        private Button _btnTerrExport;

        internal virtual Button btnTerrExport
        {
            get
            {
                return _btnTerrExport;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = this.btnTerrExport_Click;
                if (_btnTerrExport is object)
                {
                    _btnTerrExport.Click -= eventHandler;
                }

                _btnTerrExport = value;
                if (_btnTerrExport is object)
                {
                    _btnTerrExport.Click += eventHandler;
                }
            }
        }

        private Button _btnAddVertex;

        internal virtual Button btnAddVertex
        {
            get
            {
                return _btnAddVertex;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = this.btnAddVertex_Click;
                if (_btnAddVertex is object)
                {
                    _btnAddVertex.Click -= eventHandler;
                }

                _btnAddVertex = value;
                if (_btnAddVertex is object)
                {
                    _btnAddVertex.Click += eventHandler;
                }
            }
        }

        private Button _btnAddTerrain;

        internal virtual Button btnAddTerrain
        {
            get
            {
                return _btnAddTerrain;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = this.btnAddTerrain_Click;
                if (_btnAddTerrain is object)
                {
                    _btnAddTerrain.Click -= eventHandler;
                }

                _btnAddTerrain = value;
                if (_btnAddTerrain is object)
                {
                    _btnAddTerrain.Click += eventHandler;
                }
            }
        }

        private ListView _lstVertices;

        internal virtual ListView lstVertices
        {
            get
            {
                return _lstVertices;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = this.lstVertices_SelectedIndexChanged;
                if (_lstVertices is object)
                {
                    _lstVertices.SelectedIndexChanged -= eventHandler;
                }

                _lstVertices = value;
                if (_lstVertices is object)
                {
                    _lstVertices.SelectedIndexChanged += eventHandler;
                }
            }
        }

        private ColumnHeader _hdrStation;

        internal virtual ColumnHeader hdrStation
        {
            get
            {
                return _hdrStation;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _hdrStation = value;
            }
        }

        private ColumnHeader _hdrHeight;

        internal virtual ColumnHeader hdrHeight
        {
            get
            {
                return _hdrHeight;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _hdrHeight = value;
            }
        }

        private Button _btnRemoveVertex;

        internal virtual Button btnRemoveVertex
        {
            get
            {
                return _btnRemoveVertex;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = this.btnRemoveVertex_Click;
                if (_btnRemoveVertex is object)
                {
                    _btnRemoveVertex.Click -= eventHandler;
                }

                _btnRemoveVertex = value;
                if (_btnRemoveVertex is object)
                {
                    _btnRemoveVertex.Click += eventHandler;
                }
            }
        }

        private Button _btnErase;

        internal virtual Button btnErase
        {
            get
            {
                return _btnErase;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = this.btnErase_Click;
                if (_btnErase is object)
                {
                    _btnErase.Click -= eventHandler;
                }

                _btnErase = value;
                if (_btnErase is object)
                {
                    _btnErase.Click += eventHandler;
                }
            }
        }

        private UsrCtrlTerrain _usrCtrlTerrain;

        internal virtual UsrCtrlTerrain usrCtrlTerrain
        {
            get
            {
                return _usrCtrlTerrain;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // BeforeChanging and AfterChanging are wired as a pair. Before the terrain control
                // changes anything, the vertex being edited is stored. Afterwards, the current
                // vertex is shown again.
                var eventHandler = new UsrCtrlTerrain.AfterChangingEventHandler(this.usrCtrlTerrain_AfterChanging);
                var eventHandler1 = new UsrCtrlTerrain.BeforeChangingEventHandler(this.usrCtrlTerrain_BeforeChanging);
                if (_usrCtrlTerrain is object)
                {
                    _usrCtrlTerrain.AfterChanging -= eventHandler;
                    _usrCtrlTerrain.BeforeChanging -= eventHandler1;
                }

                _usrCtrlTerrain = value;
                if (_usrCtrlTerrain is object)
                {
                    _usrCtrlTerrain.AfterChanging += eventHandler;
                    _usrCtrlTerrain.BeforeChanging += eventHandler1;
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

        private ListBox _lstTerrains;

        internal virtual ListBox lstTerrains
        {
            get
            {
                return _lstTerrains;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = this.lstTerrains_SelectedIndexChanged;
                if (_lstTerrains is object)
                {
                    _lstTerrains.SelectedIndexChanged -= eventHandler;
                }

                _lstTerrains = value;
                if (_lstTerrains is object)
                {
                    _lstTerrains.SelectedIndexChanged += eventHandler;
                }
            }
        }

        private GroupBox _GroupBox1;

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

        private Button _buttonChangeEndSlope;

        internal virtual Button buttonChangeEndSlope
        {
            get
            {
                return _buttonChangeEndSlope;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = this.buttonChangeEndSlope_Click;
                if (_buttonChangeEndSlope is object)
                {
                    _buttonChangeEndSlope.Click -= eventHandler;
                }

                _buttonChangeEndSlope = value;
                if (_buttonChangeEndSlope is object)
                {
                    _buttonChangeEndSlope.Click += eventHandler;
                }
            }
        }

        private Button _buttonChangeStartSlope;

        internal virtual Button buttonChangeStartSlope
        {
            get
            {
                return _buttonChangeStartSlope;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = this.buttonChangeStartSlope_Click;
                if (_buttonChangeStartSlope is object)
                {
                    _buttonChangeStartSlope.Click -= eventHandler;
                }

                _buttonChangeStartSlope = value;
                if (_buttonChangeStartSlope is object)
                {
                    _buttonChangeStartSlope.Click += eventHandler;
                }
            }
        }

        private TextBox _textBoxSlope;

        internal virtual TextBox textBoxSlope
        {
            get
            {
                return _textBoxSlope;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _textBoxSlope = value;
            }
        }

        private Label _Label1;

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

        private Button _ButtonAddTerrainMulti;

        internal virtual Button ButtonAddTerrainMulti
        {
            get
            {
                return _ButtonAddTerrainMulti;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = this.btnAddTerrainMulti_Click;
                if (_ButtonAddTerrainMulti is object)
                {
                    _ButtonAddTerrainMulti.Click -= eventHandler;
                }

                _ButtonAddTerrainMulti = value;
                if (_ButtonAddTerrainMulti is object)
                {
                    _ButtonAddTerrainMulti.Click += eventHandler;
                }
            }
        }

        private Button _ButtonDeleteMulti;

        internal virtual Button ButtonDeleteMulti
        {
            get
            {
                return _ButtonDeleteMulti;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = this.ButtonDeleteMulti_Click;
                if (_ButtonDeleteMulti is object)
                {
                    _ButtonDeleteMulti.Click -= eventHandler;
                }

                _ButtonDeleteMulti = value;
                if (_ButtonDeleteMulti is object)
                {
                    _ButtonDeleteMulti.Click += eventHandler;
                }
            }
        }

        private Label _lblVertices;

        internal virtual Label lblVertices
        {
            get
            {
                return _lblVertices;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblVertices = value;
            }
        }

        /// <summary>
        /// Three buttons start disabled: vertex removal, terrain erase and multi-delete.
        /// EnableButtons and RebuildTerrainListBox switch them on once a terrain or vertex allows
        /// it. The vertex editor starts with VertIndex -1.
        /// </summary>
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(UsrTerrTab));
            lblVertices = new Label();
            btnTerrExport = new Button();
            btnAddVertex = new Button();
            btnAddTerrain = new Button();
            lstVertices = new ListView();
            hdrStation = new ColumnHeader();
            hdrHeight = new ColumnHeader();
            btnRemoveVertex = new Button();
            btnErase = new Button();
            ttip = new ToolTip(components);
            buttonChangeStartSlope = new Button();
            buttonChangeEndSlope = new Button();
            ButtonAddTerrainMulti = new Button();
            ButtonDeleteMulti = new Button();
            lstTerrains = new ListBox();
            GroupBox1 = new GroupBox();
            textBoxSlope = new TextBox();
            Label1 = new Label();
            usrCtrlTerrain = new UsrCtrlTerrain();
            usrTerrVertex = new UsrCtrlTerrVert();
            GroupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // lblVertices
            // 
            lblVertices.Location = new Point(0, 207);
            lblVertices.Name = "lblVertices";
            lblVertices.Size = new Size(100, 16);
            lblVertices.TabIndex = 42;
            lblVertices.Text = "Geländepunkte";
            // 
            // btnTerrExport
            // 
            btnTerrExport.Image = (Image)resources.GetObject("btnTerrExport.Image");
            btnTerrExport.Location = new Point(246, 29);
            btnTerrExport.Name = "btnTerrExport";
            btnTerrExport.Size = new Size(26, 25);
            btnTerrExport.TabIndex = 6;
            ttip.SetToolTip(btnTerrExport, "Speichert gewählte Geländelinie in Datei");
            // 
            // btnAddVertex
            // 
            btnAddVertex.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnAddVertex.Image = (Image)resources.GetObject("btnAddVertex.Image");
            btnAddVertex.Location = new Point(210, 709);
            btnAddVertex.Name = "btnAddVertex";
            btnAddVertex.Size = new Size(26, 25);
            btnAddVertex.TabIndex = 9;
            ttip.SetToolTip(btnAddVertex, "Fügt der Geländelinie einen neuen Punkt hinzu");
            // 
            // btnAddTerrain
            // 
            btnAddTerrain.Image = (Image)resources.GetObject("btnAddTerrain.Image");
            btnAddTerrain.Location = new Point(207, 0);
            btnAddTerrain.Name = "btnAddTerrain";
            btnAddTerrain.Size = new Size(26, 25);
            btnAddTerrain.TabIndex = 3;
            ttip.SetToolTip(btnAddTerrain, "Fügt eine neue Geländelinie aus Polylinie oder Datei hinzu");
            // 
            // lstVertices
            // 
            lstVertices.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lstVertices.Columns.AddRange(new ColumnHeader[] { hdrStation, hdrHeight });
            lstVertices.FullRowSelect = true;
            lstVertices.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            lstVertices.HideSelection = false;
            lstVertices.Location = new Point(0, 505);
            lstVertices.MultiSelect = false;
            lstVertices.Name = "lstVertices";
            lstVertices.Size = new Size(200, 259);
            lstVertices.TabIndex = 7;
            lstVertices.UseCompatibleStateImageBehavior = false;
            lstVertices.View = View.Details;
            // 
            // hdrStation
            // 
            hdrStation.Text = "Station";
            hdrStation.Width = 98;
            // 
            // hdrHeight
            // 
            hdrHeight.Text = "Höhe";
            hdrHeight.Width = 98;
            // 
            // btnRemoveVertex
            // 
            btnRemoveVertex.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnRemoveVertex.Enabled = false;
            btnRemoveVertex.Image = (Image)resources.GetObject("btnRemoveVertex.Image");
            btnRemoveVertex.Location = new Point(210, 739);
            btnRemoveVertex.Name = "btnRemoveVertex";
            btnRemoveVertex.Size = new Size(26, 25);
            btnRemoveVertex.TabIndex = 10;
            ttip.SetToolTip(btnRemoveVertex, "Löscht den gewählten Punkt");
            // 
            // btnErase
            // 
            btnErase.Enabled = false;
            btnErase.Image = (Image)resources.GetObject("btnErase.Image");
            btnErase.Location = new Point(207, 29);
            btnErase.Name = "btnErase";
            btnErase.Size = new Size(26, 25);
            btnErase.TabIndex = 4;
            ttip.SetToolTip(btnErase, "Löscht gewählte Geländelinie");
            // 
            // buttonChangeStartSlope
            // 
            buttonChangeStartSlope.Location = new Point(56, 17);
            buttonChangeStartSlope.Name = "buttonChangeStartSlope";
            buttonChangeStartSlope.Size = new Size(87, 23);
            buttonChangeStartSlope.TabIndex = 1;
            buttonChangeStartSlope.Text = "Fix Start";
            ttip.SetToolTip(buttonChangeStartSlope, "Ändert die Neigung zum definierten Anfangs- oder Endpunkt");
            buttonChangeStartSlope.UseVisualStyleBackColor = true;
            // 
            // buttonChangeEndSlope
            // 
            buttonChangeEndSlope.Location = new Point(56, 45);
            buttonChangeEndSlope.Name = "buttonChangeEndSlope";
            buttonChangeEndSlope.Size = new Size(87, 23);
            buttonChangeEndSlope.TabIndex = 2;
            buttonChangeEndSlope.Text = "Fix Ende";
            ttip.SetToolTip(buttonChangeEndSlope, "Ändert die Neigung zum definierten Anfangs- oder Endpunkt");
            buttonChangeEndSlope.UseVisualStyleBackColor = true;
            // 
            // ButtonAddTerrainMulti
            // 
            ButtonAddTerrainMulti.Image = (Image)resources.GetObject("ButtonAddTerrainMulti.Image");
            ButtonAddTerrainMulti.Location = new Point(289, 0);
            ButtonAddTerrainMulti.Name = "ButtonAddTerrainMulti";
            ButtonAddTerrainMulti.Size = new Size(26, 25);
            ButtonAddTerrainMulti.TabIndex = 45;
            ButtonAddTerrainMulti.Text = " ";
            ttip.SetToolTip(ButtonAddTerrainMulti, "Fügt mehrere Geländelinien aus Polylinien hinzu");
            // 
            // ButtonDeleteMulti
            // 
            ButtonDeleteMulti.Enabled = false;
            ButtonDeleteMulti.Image = (Image)resources.GetObject("ButtonDeleteMulti.Image");
            ButtonDeleteMulti.Location = new Point(289, 29);
            ButtonDeleteMulti.Name = "ButtonDeleteMulti";
            ButtonDeleteMulti.Size = new Size(26, 25);
            ButtonDeleteMulti.TabIndex = 46;
            ttip.SetToolTip(ButtonDeleteMulti, "Löscht multiple Geländelinien");
            // 
            // lstTerrains
            // 
            lstTerrains.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            lstTerrains.Location = new Point(0, 0);
            lstTerrains.Name = "lstTerrains";
            lstTerrains.Size = new Size(200, 329);
            lstTerrains.TabIndex = 43;
            // 
            // GroupBox1
            // 
            GroupBox1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            GroupBox1.Controls.Add(buttonChangeEndSlope);
            GroupBox1.Controls.Add(buttonChangeStartSlope);
            GroupBox1.Controls.Add(textBoxSlope);
            GroupBox1.Controls.Add(Label1);
            GroupBox1.Location = new Point(259, 690);
            GroupBox1.Name = "GroupBox1";
            GroupBox1.Size = new Size(149, 75);
            GroupBox1.TabIndex = 44;
            GroupBox1.TabStop = false;
            GroupBox1.Text = "Neue Neigung";
            // 
            // textBoxSlope
            // 
            textBoxSlope.Location = new Point(6, 32);
            textBoxSlope.Name = "textBoxSlope";
            textBoxSlope.Size = new Size(32, 20);
            textBoxSlope.TabIndex = 0;
            // In the current culture, as the slope clicks parse it.
            textBoxSlope.Text = 5.0.ToString("#0.0");
            // 
            // Label1
            // 
            Label1.AutoSize = true;
            Label1.Location = new Point(41, 35);
            Label1.Name = "Label1";
            Label1.Size = new Size(15, 13);
            Label1.TabIndex = 3;
            Label1.Text = "%";
            // 
            // usrCtrlTerrain
            // 
            usrCtrlTerrain.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            usrCtrlTerrain.Location = new Point(0, 347);
            usrCtrlTerrain.Name = "usrCtrlTerrain";
            usrCtrlTerrain.Size = new Size(410, 126);
            usrCtrlTerrain.TabIndex = 2;
            // 
            // usrTerrVertex
            // 
            usrTerrVertex.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            usrTerrVertex.Location = new Point(210, 503);
            usrTerrVertex.Name = "usrTerrVertex";
            usrTerrVertex.Size = new Size(200, 187);
            usrTerrVertex.TabIndex = 8;
            usrTerrVertex.VertIndex = -1;
            // 
            // UsrTerrTab
            // 
            Controls.Add(ButtonDeleteMulti);
            Controls.Add(ButtonAddTerrainMulti);
            Controls.Add(GroupBox1);
            Controls.Add(lstTerrains);
            Controls.Add(btnErase);
            Controls.Add(usrCtrlTerrain);
            Controls.Add(usrTerrVertex);
            Controls.Add(btnTerrExport);
            Controls.Add(btnAddVertex);
            Controls.Add(btnAddTerrain);
            Controls.Add(lstVertices);
            Controls.Add(btnRemoveVertex);
            Controls.Add(lblVertices);
            Name = "UsrTerrTab";
            Size = new Size(506, 770);
            GroupBox1.ResumeLayout(false);
            GroupBox1.PerformLayout();
            ResumeLayout(false);
        }

        #region "Fields"

        /// <summary>
        /// Save-dialog filter made of description|pattern pairs: text files first, then all files.
        /// </summary>
        private const string C123_TERRAIN_TEXT_FILE_FILTER = "Text Dateien|*.txt|Alle Dateien|*.*";

        /// <summary>
        /// Section interface taken from the options in Initialize. It lists, adds and removes
        /// terrains and tracks the active cross section.
        /// </summary>
        private Interop.C123YardXRXLib.Co123Sect _itfSect;
        /// <summary>
        /// Terrain interface shared by every method here. RebuildTerrainListBox moves it across all
        /// terrains, and ShowTerrain points it back at _sCurrentTerrain.
        /// </summary>
        private Interop.C123YardXRXLib.Co123SectTerrain _itfTerr;
        /// <summary>
        /// Vertex last read from the terrain. After UpdateVertexList it holds the last vertex
        /// unless a selection replaces it. EnableButtons reads its bReal flag.
        /// </summary>
        private Interop.C123YardXRXLib.C123COMTerrainVertex _terrVertex;
        /// <summary>
        /// Name of the terrain being shown. It stays null until the first rebuild and is reset to
        /// null after an erase.
        /// </summary>
        private string _sCurrentTerrain = null;
        /// <summary>
        /// Set while the terrain list is rebuilt, so the SelectedIndexChanged raised by setting
        /// SelectedIndex does not trigger ChangeCombo. ShowTerrain clears it again.
        /// </summary>
        private bool _bIsUpdating = false;

        private C123SECTOPT _Opt;

        /// <summary>
        /// Sections handed to the multi-add and multi-remove dialogs. A call to UpdateData with
        /// null keeps the previous set.
        /// </summary>
        private IEnumerable<dlgSectOpt.ListBoxSectItem> allQSects;

        #endregion

        #region "Types"

        /// <summary>
        /// Terrain list entry. The ListBox shows _strDescr through ToString, while _strName is the
        /// key passed to SetTerrain and compared against the names.
        /// </summary>
        public class TerrainListBoxItem
        {
            public string _strName;
            public string _strDescr;

            public override string ToString()
            {
                return _strDescr;
            }
        }
        #endregion

        #region "Methodes"

        public UsrTerrTab() : base()
        {
            InitializeComponent(); // Dieser Aufruf ist für den Designer erforderlich.
        }

        /// <summary>
        /// Binds the tab to the options and passes them on to both child controls. It must run
        /// before UpdateData, because every other method uses the interfaces set here.
        /// </summary>
        public void Initialize(ref C123SECTOPT opt)
        {
            _Opt = opt;
            _itfSect = (Interop.C123YardXRXLib.Co123Sect)_Opt.ISect;
            _itfTerr = (Interop.C123YardXRXLib.Co123SectTerrain)_Opt.ITerr;
            usrCtrlTerrain.Initialize(ref _Opt);
            usrTerrVertex.Initialize(ref _Opt);
            // The multi-terrain buttons appear only when the options say the section is a cross
            // section.
            ButtonAddTerrainMulti.Visible = _Opt.IsQSect;
            ButtonDeleteMulti.Visible = _Opt.IsQSect;

            // resize for L-Sections
            if (_Opt.IsLSect)
            {
                // Shifts the label, the vertex list and the editor up by 20 pixels, and makes the
                // list 20 taller. For example, the list moves from y 505 with height 259 to y 485
                // with height 279, so its bottom edge stays at 764.
                lblVertices.Location = new Point(lblVertices.Location.X, lblVertices.Location.Y - 20);
                lstVertices.Location = new Point(lstVertices.Location.X, lstVertices.Location.Y - 20);
                lstVertices.Size = new Size(lstVertices.Width, lstVertices.Height + 20);
                usrTerrVertex.Location = new Point(usrTerrVertex.Location.X, usrTerrVertex.Location.Y - 20);
            }
        }

        /// <summary>
        /// Refills the terrain list from the section and selects sNewCurrent when it matches a name
        /// exactly; otherwise it falls back to the first terrain. It sets _bIsUpdating but leaves
        /// clearing it to ShowTerrain.
        /// </summary>
        public void RebuildTerrainListBox(string sNewCurrent)
        {
            int iIndex, idx = -1;
            string[] strNams;
            string sName;
            int n;

            _bIsUpdating = true;
            lstTerrains.Items.Clear();
            // Information.UBound returns the upper bound, so the loop below runs from 0 through
            // the last index inclusive.
            strNams = (string[])_itfSect.GetTerrains();
            for (n = 0; n <= Information.UBound(strNams, 1); n++)
            {
                sName = strNams[n];
                // The terrain interface is pointed at each terrain in turn only to read its
                // description. It is left on the last terrain, which is why ShowTerrain calls
                // SetTerrain again.
                _itfTerr.SetTerrain(sName);
                var item = new TerrainListBoxItem();
                item._strName = sName;
                item._strDescr = _itfTerr.Description;
                iIndex = lstTerrains.Items.Add(item);
                // Case-sensitive binary compare. With names TERR_0, TERR_1 and TERR_2 and
                // sNewCurrent TERR_2, idx becomes 2.
                if (Operators.CompareString(sNewCurrent, sName, false) == 0)
                    idx = iIndex;
            }
            if (idx >= 0)
            {
                lstTerrains.SelectedIndex = idx;
                _sCurrentTerrain = strNams[idx];
            }
            else
            {
                // No match, for example when called with null after an erase, so the first terrain
                // becomes current.
                lstTerrains.SelectedIndex = 0;
                _sCurrentTerrain = strNams[0];
            }
            // The terrain named TERR_0 can never be erased here. Both erase buttons are disabled
            // while it is current.
            btnErase.Enabled = Operators.CompareString(_sCurrentTerrain, "TERR_0", false) != 0;

            ButtonDeleteMulti.Enabled = btnErase.Enabled;
        }

        /// <summary>
        /// Returns the list row of the single selected vertex, or -1. Rows are added in vertex
        /// order with Tag equal to the vertex number, so the row index doubles as the vertex index.
        /// MultiSelect is off, so the count is only 0 or 1.
        /// </summary>
        public int GetSelectedVertexIndex()
        {
            ListView.SelectedListViewItemCollection Items;
            int iIndex;
            Items = lstVertices.SelectedItems;
            if (Items.Count != 1)
                return -1;
            else
            {
                iIndex = Items[0].Index;
                return iIndex;
            }
        }

        /// <summary>
        /// Reloads the selected vertex from the terrain and shows it in the editor. With no
        /// selection, _terrVertex keeps its earlier value and the editor receives index -1.
        /// </summary>
        public void SetCurVertex()
        {
            int iIndex = GetSelectedVertexIndex();
            if (iIndex >= 0)
                _terrVertex = _itfTerr[(short)iIndex];
            usrTerrVertex.DisplayVertex(_terrVertex, (short)iIndex);
            EnableButtons();
        }

        /// <summary>
        /// Runs when the user picks another terrain. The data of the terrain still held by _itfTerr
        /// is stored first, and the editor index is reset to -1. UpdateData(null) then shows the
        /// newly selected list item and keeps the stored sections.
        /// </summary>
        public void ChangeCombo()
        {
            if (!_bIsUpdating)
            {
                usrCtrlTerrain.StoreTerrainData();
                usrTerrVertex.StoreVertex();
                usrTerrVertex.VertIndex = -1;
                UpdateData(null);
            }
        }

        /// <summary>
        /// Vertex buttons need a selected row whose vertex has bReal set. Rows drawn in dark gray
        /// (bReal 0) disable all three buttons.
        /// </summary>
        private void EnableButtons()
        {
            if ((lstVertices.SelectedItems.Count > 0) & _terrVertex.bReal != 0)
            {
                btnRemoveVertex.Enabled = true;
                // Fix Start needs a selected row index above 1. Both need the selection not to be
                // the last row, because the segment always reaches to the next vertex.
                buttonChangeStartSlope.Enabled = lstVertices.SelectedItems[0].Index > 1 && lstVertices.SelectedItems[0].Index < lstVertices.Items.Count - 1;
                // With 5 rows, Fix Ende is enabled for rows 0 to 3 and Fix Start only for rows 2
                // and 3.
                buttonChangeEndSlope.Enabled = lstVertices.SelectedItems[0].Index < lstVertices.Items.Count - 1;
            }
            else
            {
                btnRemoveVertex.Enabled = false;
                buttonChangeStartSlope.Enabled = false;
                buttonChangeEndSlope.Enabled = false;
            }
        }

        /// <summary>
        /// Writes the editor's values back to the terrain and updates the matching row's station
        /// and height text. The row is found by comparing its Tag with the editor's VertIndex, and
        /// the loop stops at the first match.
        /// </summary>
        private void StoreSelectedVertex()
        {
            ListViewItem itm;
            usrTerrVertex.StoreVertex();
            foreach (ListViewItem itm_loopVariable in lstVertices.Items)
            {
                itm = itm_loopVariable;
                // The comparison is numeric, so the short stored in Tag matches the int VertIndex.
                if (Operators.ConditionalCompareObjectEqual(itm.Tag, usrTerrVertex.VertIndex, false))
                {
                    itm.SubItems[0].Text = usrTerrVertex.VertStation().ToString(C123SECTOPT.StationFormat);
                    itm.SubItems[1].Text = usrTerrVertex.VertHeight().ToString(C123SECTOPT.CoordFormat);
                    return;
                }
            }
        }

        /// <summary>
        /// Rebuilds the vertex rows from the current terrain and selects again the vertex number
        /// that was selected before. After a removal, that number now refers to the following
        /// vertex.
        /// </summary>
        private void UpdateVertexList()
        {
            int iSelVertex = -1;
            short iVertex;
            int iSelIndex;
            ListViewItem itm;

            // The editor index is cleared before the rows are rebuilt. SetCurVertex at the end
            // sets the vertex to show.
            usrTerrVertex.VertIndex = -1;
            lstVertices.BeginUpdate();
            if (lstVertices.SelectedItems.Count > 0)
                iSelVertex = Conversions.ToInteger(lstVertices.SelectedItems[0].Tag);
            lstVertices.Items.Clear();
            var vertexCount = _itfTerr.VertexCount;
            for (iVertex = 0; iVertex <= vertexCount - 1; iVertex++)
            {
                _terrVertex = _itfTerr[iVertex];
                itm = new ListViewItem();
                itm.Text = _terrVertex.dStation.ToString(C123SECTOPT.StationFormat);
                itm.SubItems.Add(_terrVertex.dZ.ToString(C123SECTOPT.CoordFormat));
                itm.Tag = iVertex;
                // Vertices with bReal 0 are drawn dark gray, and real vertices with bValid 0 are
                // drawn red.
                if (_terrVertex.bReal == 0)
                    itm.ForeColor = Color.DarkGray;
                else if (_terrVertex.bValid == 0)
                    itm.ForeColor = Color.Red;
                if (Operators.ConditionalCompareObjectEqual(itm.Tag, iSelVertex, false))
                    itm.Selected = true;
                lstVertices.Items.Add(itm);
            }
            // Shows the reselected vertex and updates the buttons while the list is still inside
            // BeginUpdate.
            SetCurVertex();
            lstVertices.EndUpdate();
        }

        #endregion

        #region "Callbacks"

        private void btnAddTerrain_Click(object sender, EventArgs e)
        {
            AddTerrain();
        }

        private void btnAddTerrainMulti_Click(object sender, EventArgs e)
        {
            AddTerrainMulti();
        }

        private void btnAddVertex_Click(object sender, EventArgs e)
        {
            AddVertex();
        }

        private void btnRemoveVertex_Click(object sender, EventArgs e)
        {
            RemoveVertex();
        }

        private void lstVertices_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The store runs first, so edits in the editor reach the terrain and the old row
            // before SetCurVertex shows the newly selected vertex.
            StoreSelectedVertex();
            SetCurVertex();
        }

        private void usrTerrVertex_PickVertex(object sender, EventArgs e)
        {
            ChangeVertexPositionTroughPick();
        }

        private void lstTerrains_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangeCombo();
        }

        private void usrCtrlTerrain_AfterChanging(object sender, EventArgs e)
        {
            SetCurVertex();
        }

        private void usrCtrlTerrain_BeforeChanging(object sender, EventArgs e)
        {
            StoreSelectedVertex();
        }

        /// <summary>
        /// The slope is parsed in the current culture. Input that does not parse shows a warning
        /// and changes nothing.
        /// </summary>
        private void buttonChangeStartSlope_Click(object sender, EventArgs e)
        {
            double newSlope;
            if (!double.TryParse(textBoxSlope.Text, out newSlope))
            {
                MessageBox.Show(string.Format("Invalid value {0}", textBoxSlope.Text), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            updateSlope(newSlope, true);
        }

        private void buttonChangeEndSlope_Click(object sender, EventArgs e)
        {
            double newSlope;
            if (!double.TryParse(textBoxSlope.Text, out newSlope))
            {
                MessageBox.Show(string.Format("Invalid value {0}", textBoxSlope.Text), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            updateSlope(newSlope, false);
        }

        /// <summary>
        /// Changes one end of the segment from the selected vertex to the next, so that the segment
        /// has the given slope in percent over its horizontal length.
        /// </summary>
        private void updateSlope(double slope, bool updateStart)
        {
            int iIndex = GetSelectedVertexIndex();

            if (iIndex >= 0)
                _terrVertex = _itfTerr[(short)iIndex];

            Interop.C123YardXRXLib.C123COMTerrainVertex startTerr;
            Interop.C123YardXRXLib.C123COMTerrainVertex endTerr;

            startTerr = _itfTerr[(short)iIndex];
            endTerr = _itfTerr[(short)(iIndex + 1)];

            // The horizontal length comes from X and Y only. For example, dx 12 and dy 16 give 20,
            // and a slope of 5 gives dHeight 5 / 100 * 20 = 1.0.
            double dxHorz = endTerr.dX - startTerr.dX;
            double dyHorz = endTerr.dY - startTerr.dY;
            double horzDist = Math.Sqrt(dxHorz * dxHorz + dyHorz * dyHorz);
            double dHeight = slope / 100 * horzDist;

            // Fix Start raises the start to end height + dHeight, and Fix Ende sets the end to
            // start height − dHeight. A positive slope therefore always falls from the selected
            // vertex to the next one.
            if (updateStart)
            {
                startTerr.dZ = endTerr.dZ + dHeight;
                _itfTerr.UpdateVertex3d((short)iIndex, startTerr.dX, startTerr.dY, startTerr.dZ);
            }
            else
            {
                endTerr.dZ = startTerr.dZ - dHeight;
                _itfTerr.UpdateVertex3d((short)(iIndex + 1), endTerr.dX, endTerr.dY, endTerr.dZ);
            }

            // Redraws the terrain and the vertex list, so the changed height and any new validity
            // colour show up.
            UpdateData(null);
        }
        private void Button066_Click(object sender, EventArgs e)
        {
            var stations = new Load066().d();
            if (stations is null)
                return;

            // The vertex count is read once, before any entry is matched.
            var countStringItems = _Opt.ITerr.VertexCount;

            foreach (var s in stations)
            {
                // Each station is divided by 1000 before being compared with the terrain's vertex
                // stations.
                var tempStation = s.Station / 1000d;
                Interop.C123YardXRXLib.C123COMTerrainVertex terrain = default;
                var isfound = false;
                // find terrain station
                var vertexCount = countStringItems;
                for (int i = 0; i < vertexCount; i++)
                {
                    var tt = _Opt.ITerr[(short)i];
                    // A vertex matches when its station is within 0.00001 of the value. The first
                    // match wins. An entry with no match shows a message, and the next entry is
                    // processed.
                    if (Math.Abs(tt.dStation - tempStation) < 0.00001d)
                    {
                        terrain = tt;
                        isfound = true;
                        break;
                    }
                }
                if (!isfound)
                {
                    MessageBox.Show($"Station {tempStation.ToString("0.000")} not found!");
                    continue;
                }

                foreach (var l in s.Levellines)
                {

                }
            }
        }

        #endregion

        /// <summary>
        /// Zooms the drawing to its extents before a pick, but only when the dialog-wide AutoZoom
        /// option is on.
        /// </summary>
        private void tryAutoZoom()
        {
            if (dlgSectOpt.AutoZoom)
            {
                _Opt.ISect.ZoomExtents();
            }
        }

        #region "Data"

        /// <summary>
        /// Shows the terrains of the active section: the one selected in the list (or the last
        /// shown, else the first) with its data and vertices. sects, when given, are the dialog's
        /// sections for the multi-station buttons.
        /// </summary>
        public void UpdateData(IEnumerable<dlgSectOpt.ListBoxSectItem> sects)
        {
            // A null argument keeps the sections stored by an earlier call.
            if (sects != null)
                allQSects = sects;
            // Before the first rebuild nothing is selected and _sCurrentTerrain is null, so the
            // first terrain is shown.
            var sel = lstTerrains.SelectedItem as TerrainListBoxItem;
            ShowTerrain(sel != null ? sel._strName : _sCurrentTerrain);
        }

        /// <summary>
        /// The order matters. The rebuild decides _sCurrentTerrain and moves _itfTerr, SetTerrain
        /// points it back, and the data and vertex displays then read that terrain. Clearing
        /// _bIsUpdating last lets later user selections through.
        /// </summary>
        private void ShowTerrain(string sName)
        {
            RebuildTerrainListBox(sName);
            _itfTerr.SetTerrain(_sCurrentTerrain);
            usrCtrlTerrain.DisplayTerrainData();
            UpdateVertexList();
            _bIsUpdating = false;
        }

        /// <summary>Writes the terrain data and the vertex being edited back to the current terrain.</summary>
        public void StoreData()
        {
            // Nothing is stored before a terrain has been shown or right after an erase.
            if (_sCurrentTerrain == null)
                return;
            // Points the interface at the shown terrain first, because other code may have left it
            // on another terrain.
            _itfTerr.SetTerrain(_sCurrentTerrain);
            usrCtrlTerrain.StoreTerrainData();
            usrTerrVertex.StoreVertex();
        }

        /// <summary>Adds a terrain from a line picked in the drawing and shows it.</summary>
        private void AddTerrain()
        {
            // Current edits are stored before the section adds a terrain from a pick in the
            // drawing, using this control's window handle.
            StoreData();
            tryAutoZoom();
            string sName = _itfSect.AddTerrain(Handle);
            // A null name leaves the display unchanged; otherwise the new terrain becomes the
            // selected one.
            if (sName != null)
                ShowTerrain(sName);
        }

        /// <summary>Adds a terrain to several cross sections of the axis (dialog).</summary>
        private void AddTerrainMulti()
        {
            StoreData();
            // The active cross section is remembered because the dialog works across several
            // sections. It is restored afterwards, before the current terrain is shown again.
            short iIndex = _itfSect.index;
            var dlg = new dlgMultiAdd();
            dlg.InitializeTerrainAdd(ref _Opt, allQSects);
            dlg.ShowDialog();
            _itfSect.SetActiveQSect(iIndex);
            ShowTerrain(_sCurrentTerrain);
        }

        /// <summary>Removes the current terrain from several cross sections of the axis (dialog).</summary>
        private void ButtonDeleteMulti_Click(object sender, EventArgs e)
        {
            StoreData();
            short iIndex = _itfSect.index;
            _itfTerr.SetTerrain(_sCurrentTerrain);
            var dlg = new dlgMultiAdd();
            dlg.InitializeTerrainRemove(ref _Opt, allQSects, _sCurrentTerrain);
            dlg.ShowDialog();
            _itfSect.SetActiveQSect(iIndex);
            // Null matches no name, so the first remaining terrain is shown.
            ShowTerrain(null);
        }

        private void btnErase_Click(object sender, EventArgs e)
        {
            // No StoreData runs here, so unstored edits to the erased terrain are dropped together
            // with it.
            _itfSect.RemoveTerrain(_sCurrentTerrain);
            _sCurrentTerrain = null;
            ShowTerrain(null);
        }

        /// <summary>Inserts a vertex halfway between the selected vertex (else the first) and the next one.</summary>
        private void AddVertex()
        {
            usrTerrVertex.StoreVertex();
            // With no selection, the first vertex is used. For example, stations 10 and 20 at
            // heights 100 and 102 get a new vertex at station 15, height 101, and X and Y halfway
            // as well.
            int i = Math.Max(GetSelectedVertexIndex(), 0);
            // Nothing is inserted when the chosen vertex is the last one or the terrain has fewer
            // than two vertices.
            if (i + 1 >= _itfTerr.VertexCount)
                return;
            var p0 = _itfTerr[(short)i];
            var p1 = _itfTerr[(short)(i + 1)];
            _itfTerr.InsertVertexStation((p0.dX + p1.dX) / 2, (p0.dY + p1.dY) / 2, (p0.dZ + p1.dZ) / 2, (p0.dStation + p1.dStation) / 2);
            UpdateVertexList();
        }

        private void RemoveVertex()
        {
            // The row index is the vertex number. With no selection, nothing happens.
            int i = GetSelectedVertexIndex();
            if (i < 0)
                return;
            usrTerrVertex.VertIndex = -1;
            _itfTerr.RemoveVertex((short)i);
            UpdateVertexList();
        }

        /// <summary>The selected vertex takes the point picked in the drawing.</summary>
        private void ChangeVertexPositionTroughPick()
        {
            int i = GetSelectedVertexIndex();
            double x, y, z;
            // The short-circuit skips the drawing pick when no vertex is selected. A zero result
            // from GetPoint leaves the vertex unchanged.
            if (i < 0 || _Opt.IApp.GetPoint(Handle, out x, out y, out z) == 0)
                return;
            _itfTerr.UpdateVertex3d((short)i, x, y, z);
            UpdateVertexList();
        }

        /// <summary>Writes the current terrain's vertices to a text file: station, X, Y, Z a line.</summary>
        private void btnTerrExport_Click(object sender, EventArgs e)
        {
            // Stores pending edits first, so the file matches what is on screen. The suggested
            // file name is the terrain description.
            StoreData();
            using (var dlg = new SaveFileDialog { Filter = C123_TERRAIN_TEXT_FILE_FILTER, FileName = _itfTerr.Description + ".txt" })
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;
                using (var w = new System.IO.StreamWriter(dlg.FileName))
                {
                    // A header line with the section and terrain descriptions comes first. It is
                    // followed by one tab-separated line per vertex, using the options' station
                    // and coordinate formats.
                    w.WriteLine(_itfSect.Description + " - " + _itfTerr.Description);
                    for (short i = 0; i < _itfTerr.VertexCount; i++)
                    {
                        var v = _itfTerr[i];
                        w.WriteLine(v.dStation.ToString(C123SECTOPT.StationFormat) + "\t" + v.dX.ToString(C123SECTOPT.CoordFormat) + "\t" + v.dY.ToString(C123SECTOPT.CoordFormat) + "\t" + v.dZ.ToString(C123SECTOPT.CoordFormat));
                    }
                }
            }
        }

        #endregion
    }
}
