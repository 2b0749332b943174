/*
 * Lists the closed areas and open lengths of the active cross section, lets the user edit the
 * selected entry's type and vertices, and exports all entries to a text file. Initialize must run
 * first: it takes the section and area interfaces from the options object, and the size-change
 * handler refreshes nothing until then. DisplayAreas rebuilds _aliAreas from the section through
 * UpdateAreaCollection. It puts real closed entries into lstAreas and real open ones into
 * lstLengths, with the container in each item's Tag, and UpdateDetails then fills the vertex list
 * and type combo for the selection. Selection events go through SelectedAreaChanged, which writes
 * the previously selected container back to the shared area interface before switching. Most edits
 * make the target area active on that interface, change it there, and call DisplayAreas to rebuild
 * everything from the section.
 */
#region Using Directives
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Interop.C123YardXRXLib;
#endregion

namespace C123GUI
{
    public partial class UsrAreaTab : UserControl
    {
        /// <summary>
        /// Starts uninitialized, so usrAreaDisplay_SizeChanged does not call DisplayAreas before
        /// Initialize has supplied the interfaces. That handler is hooked inside
        /// InitializeComponent, and the display's size is set there afterwards, so it can fire
        /// during construction.
        /// </summary>
        public UsrAreaTab()
        {
            initialized = false;
            // The list exists before any display call; UpdateAreaCollection replaces it with a new
            // list on every refresh.
            _aliAreas = new System.Collections.ArrayList();
            InitializeComponent();
        }

        //UserControl overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private IContainer components;
        /// <summary>
        /// Backing fields for the designer controls. The properties below attach and detach event
        /// handlers whenever one of these is assigned through them, so assign the property, not the
        /// field.
        /// </summary>
        private Button _btnExport;
        private GroupBox _GroupBox10;
        private Label _Label6;
        private ComboBox _cmbAreaType;
        private Button _btnAreaVertexErase;
        private Button _btnAreaVertexEdit;
        private Button _btnAreaVertexNew;
        private ListView _lstAreaVerts;
        private ColumnHeader _ColumnHeader2;
        private ColumnHeader _ColumnHeader3;
        private ColumnHeader _ColumnHeader4;
        private ListView _lstLengths;
        private ColumnHeader _ColumnHeader5;
        private ColumnHeader _ColumnHeader6;
        private Button _btnAreaRemove;
        private Button _btnAreaUpdate;
        private Button _btnAddArea;
        private ListView _lstAreas;
        private ColumnHeader _hdrAreaType;
        private ColumnHeader _hdrAreaSize;
        private UsrCtrlAreaDisplay _usrAreaDisplay;
        private Button _ButtonAddAreaMulti;
        private Button _ButtonDeleteMulti;
        private ToolTip _ttip;

        /// <summary>
        /// Setting the property moves btnExport_Click from the old button to the new one. The
        /// assignment in InitializeComponent is what wires the click; writing _btnExport directly
        /// would leave the button without a handler.
        /// </summary>
        internal virtual Button btnExport
        {
            get
            {
                return _btnExport;
            }

            // Synchronized makes the setter hold a lock on this instance while the handlers are
            // swapped; the other setters carry the same attribute.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnExport_Click;
                var withBlock = _btnExport;
                if (withBlock != null)
                    withBlock.Click -= eventHandler;
                _btnExport = value;
                withBlock = _btnExport;
                if (withBlock != null)
                    withBlock.Click += eventHandler;
            }
        }

        /// <summary>
        /// Layout-only controls like this group box have setters that only store the field and
        /// attach no handler.
        /// </summary>
        internal virtual GroupBox GroupBox10
        {
            get
            {
                return _GroupBox10;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _GroupBox10 = value;
            }
        }

        internal virtual Label Label6
        {
            get
            {
                return _Label6;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label6 = value;
            }
        }

        /// <summary>
        /// Two handlers follow the combo: TextChanged forwards typed or assigned text to
        /// AreaTypeTextChanged, and Format is hooked to an empty handler.
        /// </summary>
        internal virtual ComboBox cmbAreaType
        {
            get
            {
                return _cmbAreaType;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = cmbAreaType_TextChanged;
                ListControlConvertEventHandler listControlConvertEventHandler = cmbAreaType_Format;
                var withBlock = _cmbAreaType;
                if (withBlock != null)
                {
                    withBlock.TextChanged -= eventHandler;
                    withBlock.Format -= listControlConvertEventHandler;
                }
                _cmbAreaType = value;
                withBlock = _cmbAreaType;
                if (withBlock != null)
                {
                    withBlock.TextChanged += eventHandler;
                    withBlock.Format += listControlConvertEventHandler;
                }
            }
        }

        internal virtual Button btnAreaVertexErase
        {
            get
            {
                return _btnAreaVertexErase;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnAreaVertexErase_Click;
                var withBlock = _btnAreaVertexErase;
                if (withBlock != null)
                    withBlock.Click -= eventHandler;
                _btnAreaVertexErase = value;
                withBlock = _btnAreaVertexErase;
                if (withBlock != null)
                    withBlock.Click += eventHandler;
            }
        }

        internal virtual Button btnAreaVertexEdit
        {
            get
            {
                return _btnAreaVertexEdit;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnAreaVertexEdit_Click;
                var withBlock = _btnAreaVertexEdit;
                if (withBlock != null)
                    withBlock.Click -= eventHandler;
                _btnAreaVertexEdit = value;
                withBlock = _btnAreaVertexEdit;
                if (withBlock != null)
                    withBlock.Click += eventHandler;
            }
        }

        internal virtual Button btnAreaVertexNew
        {
            get
            {
                return _btnAreaVertexNew;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnAreaVertexNew_Click;
                var withBlock = _btnAreaVertexNew;
                if (withBlock != null)
                    withBlock.Click -= eventHandler;
                _btnAreaVertexNew = value;
                withBlock = _btnAreaVertexNew;
                if (withBlock != null)
                    withBlock.Click += eventHandler;
            }
        }

        /// <summary>
        /// A change of vertex selection updates the selected area's _iSelectedVert and repaints the
        /// display.
        /// </summary>
        internal virtual ListView lstAreaVerts
        {
            get
            {
                return _lstAreaVerts;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = lstAreaVerts_SelectedIndexChanged;
                var withBlock = _lstAreaVerts;
                if (withBlock != null)
                    withBlock.SelectedIndexChanged -= eventHandler;
                _lstAreaVerts = value;
                withBlock = _lstAreaVerts;
                if (withBlock != null)
                    withBlock.SelectedIndexChanged += eventHandler;
            }
        }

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

        /// <summary>
        /// Selecting a length clears any selection in lstAreas, so only one of the two lists holds
        /// the active entry.
        /// </summary>
        internal virtual ListView lstLengths
        {
            get
            {
                return _lstLengths;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = lstLengths_SelectedIndexChanged;
                var withBlock = _lstLengths;
                if (withBlock != null)
                    withBlock.SelectedIndexChanged -= eventHandler;
                _lstLengths = value;
                withBlock = _lstLengths;
                if (withBlock != null)
                    withBlock.SelectedIndexChanged += eventHandler;
            }
        }

        internal virtual ColumnHeader ColumnHeader5
        {
            get
            {
                return _ColumnHeader5;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ColumnHeader5 = value;
            }
        }

        internal virtual ColumnHeader ColumnHeader6
        {
            get
            {
                return _ColumnHeader6;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ColumnHeader6 = value;
            }
        }

        /// <summary>
        /// Besides Click, EnabledChanged is hooked so ButtonDeleteMulti is enabled exactly when
        /// this button is.
        /// </summary>
        internal virtual Button btnAreaRemove
        {
            get
            {
                return _btnAreaRemove;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnAreaRemove_Click;
                EventHandler eventHandler1 = btnAreaRemove_EnabledChanged;
                var withBlock = _btnAreaRemove;
                if (withBlock != null)
                {
                    withBlock.Click -= eventHandler;
                    withBlock.EnabledChanged -= eventHandler1;
                }
                _btnAreaRemove = value;
                withBlock = _btnAreaRemove;
                if (withBlock != null)
                {
                    withBlock.Click += eventHandler;
                    withBlock.EnabledChanged += eventHandler1;
                }
            }
        }

        internal virtual Button btnAreaUpdate
        {
            get
            {
                return _btnAreaUpdate;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnAreaUpdate_Click;
                var withBlock = _btnAreaUpdate;
                if (withBlock != null)
                    withBlock.Click -= eventHandler;
                _btnAreaUpdate = value;
                withBlock = _btnAreaUpdate;
                if (withBlock != null)
                    withBlock.Click += eventHandler;
            }
        }

        internal virtual Button btnAddArea
        {
            get
            {
                return _btnAddArea;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnAddArea_Click;
                var withBlock = _btnAddArea;
                if (withBlock != null)
                    withBlock.Click -= eventHandler;
                _btnAddArea = value;
                withBlock = _btnAddArea;
                if (withBlock != null)
                    withBlock.Click += eventHandler;
            }
        }

        /// <summary>
        /// Selecting an area clears any selection in lstLengths, mirroring lstLengths' handler.
        /// </summary>
        internal virtual ListView lstAreas
        {
            get
            {
                return _lstAreas;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = lstAreas_SelectedIndexChanged;
                var withBlock = _lstAreas;
                if (withBlock != null)
                    withBlock.SelectedIndexChanged -= eventHandler;
                _lstAreas = value;
                withBlock = _lstAreas;
                if (withBlock != null)
                    withBlock.SelectedIndexChanged += eventHandler;
            }
        }

        internal virtual ColumnHeader hdrAreaType
        {
            get
            {
                return _hdrAreaType;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _hdrAreaType = value;
            }
        }

        internal virtual ColumnHeader hdrAreaSize
        {
            get
            {
                return _hdrAreaSize;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _hdrAreaSize = value;
            }
        }

        /// <summary>
        /// Any size change of the area display triggers a full DisplayAreas once the control is
        /// initialized.
        /// </summary>
        internal virtual UsrCtrlAreaDisplay usrAreaDisplay
        {
            get
            {
                return _usrAreaDisplay;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = usrAreaDisplay_SizeChanged;
                var withBlock = _usrAreaDisplay;
                if (withBlock != null)
                    withBlock.SizeChanged -= eventHandler;
                _usrAreaDisplay = value;
                withBlock = _usrAreaDisplay;
                if (withBlock != null)
                    withBlock.SizeChanged += eventHandler;
            }
        }

        internal virtual Button ButtonAddAreaMulti
        {
            get
            {
                return _ButtonAddAreaMulti;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = ButtonAddAreaMulti_Click;
                var withBlock = _ButtonAddAreaMulti;
                if (withBlock != null)
                    withBlock.Click -= eventHandler;
                _ButtonAddAreaMulti = value;
                withBlock = _ButtonAddAreaMulti;
                if (withBlock != null)
                    withBlock.Click += eventHandler;
            }
        }

        internal virtual Button ButtonDeleteMulti
        {
            get
            {
                return _ButtonDeleteMulti;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = ButtonDeleteMulti_Click;
                var withBlock = _ButtonDeleteMulti;
                if (withBlock != null)
                    withBlock.Click -= eventHandler;
                _ButtonDeleteMulti = value;
                withBlock = _ButtonDeleteMulti;
                if (withBlock != null)
                    withBlock.Click += eventHandler;
            }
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

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(UsrAreaTab));
            var ListViewItem1 = new ListViewItem(new string[] { "999" }, -1, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0")));
            var ListViewItem2 = new ListViewItem(new string[] { "2" }, -1, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0")));
            var ListViewItem3 = new ListViewItem(new string[] { "3" }, -1, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0")));
            var ListViewItem4 = new ListViewItem(new string[] { "4" }, -1, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0")));
            var ListViewItem5 = new ListViewItem(new string[] { "5" }, -1, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0")));
            var ListViewItem6 = new ListViewItem(new string[] { "99" }, -1, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0")));
            var ListViewItem7 = new ListViewItem(new string[] { "1" }, -1, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0")));
            var ListViewItem8 = new ListViewItem(new string[] { "2" }, -1, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0")));
            var ListViewItem9 = new ListViewItem(new string[] { "3" }, -1, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0")));
            var ListViewItem10 = new ListViewItem(new string[] { "4" }, -1, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0")));
            var ListViewItem11 = new ListViewItem(new string[] { "1" }, -1, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0")));
            var ListViewItem12 = new ListViewItem(new string[] { "2" }, -1, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0")));
            var ListViewItem13 = new ListViewItem(new string[] { "3" }, -1, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0")));
            var ListViewItem14 = new ListViewItem(new string[] { "4" }, -1, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0")));
            btnExport = new Button();
            GroupBox10 = new GroupBox();
            Label6 = new Label();
            cmbAreaType = new ComboBox();
            btnAreaVertexErase = new Button();
            btnAreaVertexEdit = new Button();
            btnAreaVertexNew = new Button();
            lstAreaVerts = new ListView();
            ColumnHeader2 = new ColumnHeader();
            ColumnHeader3 = new ColumnHeader();
            ColumnHeader4 = new ColumnHeader();
            lstLengths = new ListView();
            ColumnHeader5 = new ColumnHeader();
            ColumnHeader6 = new ColumnHeader();
            btnAreaRemove = new Button();
            btnAreaUpdate = new Button();
            btnAddArea = new Button();
            lstAreas = new ListView();
            hdrAreaType = new ColumnHeader();
            hdrAreaSize = new ColumnHeader();
            ttip = new ToolTip(components);
            ButtonAddAreaMulti = new Button();
            ButtonDeleteMulti = new Button();
            usrAreaDisplay = new UsrCtrlAreaDisplay();
            GroupBox10.SuspendLayout();
            SuspendLayout();
            // 
            // btnExport
            // 
            btnExport.Image = (System.Drawing.Image)resources.GetObject("btnExport.Image");
            btnExport.Location = new System.Drawing.Point(271, 0);
            btnExport.Name = "btnExport";
            btnExport.Size = new System.Drawing.Size(26, 25);
            btnExport.TabIndex = 17;
            ttip.SetToolTip(btnExport, "Längen- und Flächeninformationen in Datei speichern");
            // 
            // GroupBox10
            // 
            GroupBox10.Controls.Add(Label6);
            GroupBox10.Controls.Add(cmbAreaType);
            GroupBox10.Controls.Add(btnAreaVertexErase);
            GroupBox10.Controls.Add(btnAreaVertexEdit);
            GroupBox10.Controls.Add(btnAreaVertexNew);
            GroupBox10.Controls.Add(lstAreaVerts);
            GroupBox10.Location = new System.Drawing.Point(237, 112);
            GroupBox10.Name = "GroupBox10";
            GroupBox10.Size = new System.Drawing.Size(216, 216);
            GroupBox10.TabIndex = 16;
            GroupBox10.TabStop = false;
            GroupBox10.Text = " Eigenschaften ";
            // 
            // Label6
            // 
            Label6.Location = new System.Drawing.Point(8, 17);
            Label6.Name = "Label6";
            Label6.Size = new System.Drawing.Size(100, 15);
            Label6.TabIndex = 5;
            Label6.Text = "Name:";
            Label6.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // cmbAreaType
            // 
            cmbAreaType.Location = new System.Drawing.Point(9, 35);
            cmbAreaType.Name = "cmbAreaType";
            cmbAreaType.Size = new System.Drawing.Size(121, 21);
            cmbAreaType.TabIndex = 4;
            // 
            // btnAreaVertexErase
            // 
            btnAreaVertexErase.Image = (System.Drawing.Image)resources.GetObject("btnAreaVertexErase.Image");
            btnAreaVertexErase.Location = new System.Drawing.Point(180, 118);
            btnAreaVertexErase.Name = "btnAreaVertexErase";
            btnAreaVertexErase.Size = new System.Drawing.Size(26, 25);
            btnAreaVertexErase.TabIndex = 3;
            ttip.SetToolTip(btnAreaVertexErase, "Löscht den gewählten Punkt");
            // 
            // btnAreaVertexEdit
            // 
            btnAreaVertexEdit.Image = (System.Drawing.Image)resources.GetObject("btnAreaVertexEdit.Image");
            btnAreaVertexEdit.Location = new System.Drawing.Point(180, 90);
            btnAreaVertexEdit.Name = "btnAreaVertexEdit";
            btnAreaVertexEdit.Size = new System.Drawing.Size(26, 25);
            btnAreaVertexEdit.TabIndex = 2;
            ttip.SetToolTip(btnAreaVertexEdit, "Ändert die Position des gewählten Punktes in der Zeichnung");
            // 
            // btnAreaVertexNew
            // 
            btnAreaVertexNew.Image = (System.Drawing.Image)resources.GetObject("btnAreaVertexNew.Image");
            btnAreaVertexNew.Location = new System.Drawing.Point(180, 62);
            btnAreaVertexNew.Name = "btnAreaVertexNew";
            btnAreaVertexNew.Size = new System.Drawing.Size(26, 25);
            btnAreaVertexNew.TabIndex = 1;
            ttip.SetToolTip(btnAreaVertexNew, "Fügt dem gewählten Polygonzug einen neuen Punkt hinzu");
            // 
            // lstAreaVerts
            // 
            lstAreaVerts.Columns.AddRange(new ColumnHeader[] {
            ColumnHeader2,
            ColumnHeader3,
            ColumnHeader4});
            lstAreaVerts.FullRowSelect = true;
            lstAreaVerts.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            lstAreaVerts.HideSelection = false;
            lstAreaVerts.Items.AddRange(new ListViewItem[] {
            ListViewItem1,
            ListViewItem2,
            ListViewItem3,
            ListViewItem4,
            ListViewItem5,
            ListViewItem6});
            lstAreaVerts.Location = new System.Drawing.Point(9, 62);
            lstAreaVerts.MultiSelect = false;
            lstAreaVerts.Name = "lstAreaVerts";
            lstAreaVerts.Size = new System.Drawing.Size(165, 145);
            lstAreaVerts.TabIndex = 0;
            lstAreaVerts.UseCompatibleStateImageBehavior = false;
            lstAreaVerts.View = View.Details;
            // 
            // ColumnHeader2
            // 
            ColumnHeader2.Text = "Nr.";
            ColumnHeader2.Width = 29;
            // 
            // ColumnHeader3
            // 
            ColumnHeader3.Text = "X";
            ColumnHeader3.Width = 55;
            // 
            // ColumnHeader4
            // 
            ColumnHeader4.Text = "Y";
            ColumnHeader4.Width = 55;
            // 
            // lstLengths
            // 
            lstLengths.Columns.AddRange(new ColumnHeader[] {
            ColumnHeader5,
            ColumnHeader6});
            lstLengths.FullRowSelect = true;
            lstLengths.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            lstLengths.HideSelection = false;
            lstLengths.Items.AddRange(new ListViewItem[] {
            ListViewItem7,
            ListViewItem8,
            ListViewItem9,
            ListViewItem10});
            lstLengths.Location = new System.Drawing.Point(0, 201);
            lstLengths.MultiSelect = false;
            lstLengths.Name = "lstLengths";
            lstLengths.Size = new System.Drawing.Size(222, 118);
            lstLengths.TabIndex = 15;
            lstLengths.UseCompatibleStateImageBehavior = false;
            lstLengths.View = View.Details;
            // 
            // ColumnHeader5
            // 
            ColumnHeader5.Text = "Längentyp";
            ColumnHeader5.Width = 130;
            // 
            // ColumnHeader6
            // 
            ColumnHeader6.Text = "Länge";
            ColumnHeader6.Width = 65;
            // 
            // btnAreaRemove
            // 
            btnAreaRemove.Image = (System.Drawing.Image)resources.GetObject("btnAreaRemove.Image");
            btnAreaRemove.Location = new System.Drawing.Point(228, 58);
            btnAreaRemove.Name = "btnAreaRemove";
            btnAreaRemove.Size = new System.Drawing.Size(26, 25);
            btnAreaRemove.TabIndex = 14;
            ttip.SetToolTip(btnAreaRemove, "Löscht gewählte Länge/Fläche");
            // 
            // btnAreaUpdate
            // 
            btnAreaUpdate.Image = (System.Drawing.Image)resources.GetObject("btnAreaUpdate.Image");
            btnAreaUpdate.Location = new System.Drawing.Point(228, 30);
            btnAreaUpdate.Name = "btnAreaUpdate";
            btnAreaUpdate.Size = new System.Drawing.Size(26, 25);
            btnAreaUpdate.TabIndex = 13;
            ttip.SetToolTip(btnAreaUpdate, "Aktualisiert die Länge/Fläche aus veränderter Polylinie");
            // 
            // btnAddArea
            // 
            btnAddArea.Image = (System.Drawing.Image)resources.GetObject("btnAddArea.Image");
            btnAddArea.Location = new System.Drawing.Point(228, 2);
            btnAddArea.Name = "btnAddArea";
            btnAddArea.Size = new System.Drawing.Size(26, 25);
            btnAddArea.TabIndex = 12;
            ttip.SetToolTip(btnAddArea, "Fügt eine neue Länge/Fläche aus Polylinie hinzu");
            // 
            // lstAreas
            // 
            lstAreas.Columns.AddRange(new ColumnHeader[] {
            hdrAreaType,
            hdrAreaSize});
            lstAreas.FullRowSelect = true;
            lstAreas.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            lstAreas.HideSelection = false;
            lstAreas.Items.AddRange(new ListViewItem[] {
            ListViewItem11,
            ListViewItem12,
            ListViewItem13,
            ListViewItem14});
            lstAreas.Location = new System.Drawing.Point(0, 0);
            lstAreas.MultiSelect = false;
            lstAreas.Name = "lstAreas";
            lstAreas.Size = new System.Drawing.Size(222, 195);
            lstAreas.TabIndex = 11;
            lstAreas.UseCompatibleStateImageBehavior = false;
            lstAreas.View = View.Details;
            // 
            // hdrAreaType
            // 
            hdrAreaType.Text = "Flächentyp";
            hdrAreaType.Width = 130;
            // 
            // hdrAreaSize
            // 
            hdrAreaSize.Text = "Fläche";
            hdrAreaSize.Width = 65;
            // 
            // ButtonAddAreaMulti
            // 
            ButtonAddAreaMulti.Image = (System.Drawing.Image)resources.GetObject("ButtonAddAreaMulti.Image");
            ButtonAddAreaMulti.Location = new System.Drawing.Point(319, 2);
            ButtonAddAreaMulti.Name = "ButtonAddAreaMulti";
            ButtonAddAreaMulti.Size = new System.Drawing.Size(26, 25);
            ButtonAddAreaMulti.TabIndex = 46;
            ButtonAddAreaMulti.Text = " ";
            ttip.SetToolTip(ButtonAddAreaMulti, "Fügt multiple Flächen/Längen aus Polylinien hinzu");
            // 
            // ButtonDeleteMulti
            // 
            ButtonDeleteMulti.Enabled = false;
            ButtonDeleteMulti.Image = (System.Drawing.Image)resources.GetObject("ButtonDeleteMulti.Image");
            ButtonDeleteMulti.Location = new System.Drawing.Point(319, 58);
            ButtonDeleteMulti.Name = "ButtonDeleteMulti";
            ButtonDeleteMulti.Size = new System.Drawing.Size(26, 25);
            ButtonDeleteMulti.TabIndex = 47;
            ttip.SetToolTip(ButtonDeleteMulti, "Löscht multiple gewählte Flächen/Längen");
            // 
            // usrAreaDisplay
            // 
            usrAreaDisplay.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            usrAreaDisplay.Location = new System.Drawing.Point(0, 334);
            usrAreaDisplay.Name = "usrAreaDisplay";
            usrAreaDisplay.Size = new System.Drawing.Size(621, 134);
            usrAreaDisplay.TabIndex = 18;
            // 
            // UsrAreaTab
            // 
            Controls.Add(ButtonDeleteMulti);
            Controls.Add(ButtonAddAreaMulti);
            Controls.Add(usrAreaDisplay);
            Controls.Add(btnExport);
            Controls.Add(GroupBox10);
            Controls.Add(lstLengths);
            Controls.Add(btnAreaRemove);
            Controls.Add(btnAreaUpdate);
            Controls.Add(btnAddArea);
            Controls.Add(lstAreas);
            Name = "UsrAreaTab";
            Size = new System.Drawing.Size(623, 470);
            GroupBox10.ResumeLayout(false);
            ResumeLayout(false);

        }

        /// <summary>
        /// Set only by Initialize; until then the size-change handler skips the refresh.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// Section and area interfaces taken from _Opt. _itfArea is shared by every container, and
        /// each call first selects which area it works on via SetActiveArea.
        /// </summary>
        private I123Sect _itfSect;
        private I123QSectArea _itfArea;
        /// <summary>
        /// Re-entry guard for DisplayAreas: a nested call while the lists are being rebuilt returns
        /// at once.
        /// </summary>
        private bool bIsUpdating;
        /// <summary>
        /// One container per area name the section reports, real or not. It is passed by ref to the
        /// display control for painting and layout.
        /// </summary>
        public System.Collections.ArrayList _aliAreas;
        /// <summary>
        /// SaveFileDialog filter given as description|pattern pairs: text files first, then all
        /// files.
        /// </summary>
        private const string C123_AREA_TEXT_FILE_FILTER = "Text Dateien|*.txt|Alle Dateien|*.*";
        /// <summary>
        /// The container that was selected last. Its edits are written to the area interface by
        /// StoreData when the selection moves away or StoreAreaData is called.
        /// </summary>
        private C123AreaContainer _pLastSelection;
        /// <summary>
        /// Cross-section list from the last DisplayAreas call that passed one. It is handed to the
        /// multi-add and multi-remove dialogs and is null until such a call.
        /// </summary>
        private System.Collections.Generic.IEnumerable<C123GUI.dlgSectOpt.ListBoxSectItem> allQSects;
        private C123SECTOPT _Opt;

        /// <summary>
        /// Call before any display or edit method. It takes the section and area interfaces from
        /// opt and drops any earlier selection without calling StoreData on it.
        /// </summary>
        public void Initialize(ref C123SECTOPT opt)
        {
            _Opt = opt;
            _itfSect = _Opt.ISect;
            _itfArea = _Opt.IArea;
            _pLastSelection = null;
            initialized = true;
        }

        /// <summary>
        /// Passing null keeps the previously stored cross-section list. The return value is always
        /// null.
        /// </summary>
        public object DisplayAreas(System.Collections.Generic.IEnumerable<C123GUI.dlgSectOpt.ListBoxSectItem> sects = null)
        {
            object DisplayAreasRet = default;
            C123AreaContainer pArea;
            // A call arriving while a rebuild is in progress is ignored rather than queued.
            if (bIsUpdating)
                return DisplayAreasRet;
            if (sects != null)
                allQSects = sects;
            bIsUpdating = true;
            // BeginUpdate on both lists suppresses repainting while items are cleared and
            // refilled; EndUpdate below must pair with it.
            lstAreas.BeginUpdate();
            lstLengths.BeginUpdate();
            // Clearing drops any selection. After the rebuild nothing is selected, so
            // UpdateDetails at the end disables the detail controls until the user picks an entry
            // again.
            lstAreas.Items.Clear();
            lstLengths.Items.Clear();
            UpdateAreaCollection();
            try
            {
                foreach (C123AreaContainer currentPArea in _aliAreas)
                {
                    pArea = currentPArea;
                    // Only real entries are listed. The others stay in _aliAreas, where the
                    // display control still receives them.
                    if (pArea._bReal)
                    {
                        var lvi = new ListViewItem();
                        lvi.Tag = pArea;
                        lvi.Text = pArea._strType;
                        // Three decimals with group separators of the current culture; for example
                        // 1234.5 shows as 1,234.500 under an English culture.
                        lvi.SubItems.Add(string.Format("{0:n3}", pArea._dValue));
                        // Closed polylines are areas and go to lstAreas; open ones are lengths and
                        // go to lstLengths.
                        if (pArea._bClosed)
                        {
                            lstAreas.Items.Add(lvi);
                        }
                        else
                        {
                            lstLengths.Items.Add(lvi);
                        }
                    }
                }
            }
            finally
            {
            }
            lstAreas.EndUpdate();
            lstLengths.EndUpdate();
            // Nothing is selected after the rebuild, so multi-add is disabled; SelectedAreaChanged
            // enables it again when an entry is chosen.
            ButtonAddAreaMulti.Enabled = false;
            UpdateDetails();
            bIsUpdating = false;
            return DisplayAreasRet;
        }

        /// <summary>
        /// Writes the last selected container's pending edits back through the area interface.
        /// AddNewArea, AddAreaMulti, EraseAreaMulti and CreateAreaTextFile call it before anything
        /// reloads areas from the section.
        /// </summary>
        public object StoreAreaData()
        {
            // in case the user selected another project but this
            // one is selected/active again later, this updates the
            // internal area representation, so we would other-
            // wise potentially erase a deleted area because the
            // representation has not been updated otherwise
            if (_pLastSelection != null)
                _pLastSelection.StoreData(_itfArea);
            // The object return is always null and carries no result.
            object StoreAreaDataRet = default;
            return StoreAreaDataRet;
        }

        /// <summary>
        /// Runs after areas were added: it rebuilds the lists from the section, then asks the
        /// section to update itself.
        /// </summary>
        private void AreaAddedEvent()
        {
            DisplayAreas();
            _Opt.ISect.Update();
        }

        public ListViewItem GetActiveLVItem()
        {

            // find the selected item (if any) in either the open or closed list box

            if (lstAreas.SelectedItems.Count > 0)
                return lstAreas.SelectedItems[0];
            // lstAreas is checked first, so it wins if both lists somehow hold a selection.
            if (lstLengths.SelectedItems.Count > 0)
                return lstLengths.SelectedItems[0];
            return null;
        }

        /// <summary>
        /// Reads the container that DisplayAreas stored in the selected item's Tag.
        /// </summary>
        public C123AreaContainer GetActiveArea()
        {


            // returns the currently selected C123AreaContainer (either from the open or closed list box)

            if (lstAreas.SelectedItems.Count > 0)
                return (C123AreaContainer)lstAreas.SelectedItems[0].Tag;
            if (lstLengths.SelectedItems.Count > 0)
                return (C123AreaContainer)lstLengths.SelectedItems[0].Tag;
            return null;
        }

        /// <summary>
        /// Handles a selection change in either list; the return value is always null.
        /// </summary>
        public object SelectedAreaChanged()
        {
            object SelectedAreaChangedRet = default;
            C123AreaContainer pArea = GetActiveArea();
            // True only when at least one of the two is non-null and they differ. Moving from A to
            // nothing stores A and clears the field, while moving from nothing to nothing does
            // nothing.
            if ((pArea ?? _pLastSelection) != null & !ReferenceEquals(pArea, _pLastSelection))
            {
                if (_pLastSelection != null)
                {
                    _pLastSelection.StoreData(_itfArea);
                    // The old entry forgets its vertex selection, so reselecting it starts with no
                    // vertex chosen.
                    _pLastSelection._iSelectedVert = -1;
                }
                _pLastSelection = pArea;
            }

            // Multi-add is only possible with an entry selected.
            ButtonAddAreaMulti.Enabled = pArea is object;
            UpdateDetails();
            // should stay the same (does update details have side effects?)
            Debug.Assert(ReferenceEquals(pArea, GetActiveArea()));
            // Repaints all areas, highlighting the current selection, which may be null.
            usrAreaDisplay.PaintAreas(ref pArea, ref _aliAreas);
            return SelectedAreaChangedRet;
        }

        /// <summary>
        /// Clears _pLastSelection unless that exact container object is still in _aliAreas. Because
        /// UpdateAreaCollection fills the list with newly built containers, a container kept from
        /// before the rebuild is not found, and the field ends up null.
        /// </summary>
        private void CheckLastSelectionForValidity()
        {
            object pArea = null;
            try
            {
                foreach (var currentPArea in _aliAreas)
                {
                    pArea = currentPArea;
                    if (ReferenceEquals(_pLastSelection, pArea))
                        return;
                }
            }
            finally
            {
            }
            _pLastSelection = null;
        }

        /// <summary>
        /// Shows the active entry's vertices and type choices, or empties and disables the details
        /// when nothing is selected. The return value is always null.
        /// </summary>
        public object UpdateDetails()
        {
            object UpdateDetailsRet = default;
            C123AreaContainer pArea = GetActiveArea();
            string[] sa;
            int i;
            if (pArea is null)
            {
                EnableDetails(false);
                lstAreaVerts.Items.Clear();
                UsrCtrlAreaDisplay argPpArea = usrAreaDisplay;
                C123AreaContainer argPpArea1 = null;
                // With no selection, the display still repaints every area, just without a
                // highlighted one.
                argPpArea.PaintAreas(ref argPpArea1, ref _aliAreas);
            }
            else
            {
                // Enables all detail controls first; EnableVertexButtons and the CanUpdateFromDwg
                // check below then narrow the buttons.
                EnableDetails(true);
                pArea.UpdateVertexListView(lstAreaVerts);
                cmbAreaType.Items.Clear();
                // The VB Err object is cleared before the type query and checked after it. A
                // non-zero number returns with the combo left empty and the vertex buttons as
                // EnableDetails set them.
                Information.Err().Clear();
                if (pArea._bClosed)
                {
                    // Closed entries choose from the section's area types, open ones from its
                    // length types.
                    sa = (string[])_itfSect.GetAreaTypes();
                }
                else
                {
                    sa = (string[])_itfSect.GetLengthTypes();
                }
                if (Information.Err().Number != 0)
                    return UpdateDetailsRet;
                // UBound gives the highest index and the loop is inclusive; for example three
                // types give UBound 2 and indices 0 to 2.
                int loopTo = Information.UBound(sa, 1);
                for (i = 0; i <= loopTo; i++)
                    cmbAreaType.Items.Add(sa[i]);
                EnableVertexButtons();
                // Setting Text raises TextChanged. AreaTypeTextChanged then sees the text equal to
                // _strType and returns without changes.
                cmbAreaType.Text = pArea._strType;
                // Makes this entry the active area on the shared interface, so CanUpdateFromDwg
                // below answers for it.
                _itfArea.SetActiveArea(pArea._strName);
                // Overrides the enabled state EnableDetails gave; any non-zero answer means the
                // area can be refreshed from the drawing.
                btnAreaUpdate.Enabled = _itfArea.CanUpdateFromDwg() != 0;
            }

            return UpdateDetailsRet;
        }

        /// <summary>
        /// Changing btnAreaRemove.Enabled also raises its EnabledChanged, which switches
        /// ButtonDeleteMulti to match.
        /// </summary>
        private void EnableDetails(bool bEnable)
        {
            lstAreaVerts.Enabled = bEnable;
            cmbAreaType.Enabled = bEnable;
            btnAreaRemove.Enabled = bEnable;
            btnAreaUpdate.Enabled = bEnable;
            EnableVertexButtons(bEnable);
        }

        /// <summary>
        /// Records which vertex of the active entry is selected and repaints. The return value is
        /// always null.
        /// </summary>
        public object SelectedAreaVertexChanged()
        {
            object SelectedAreaVertexChangedRet = default;
            C123AreaContainer pArea = GetActiveArea();
            if (pArea is null)
                return SelectedAreaVertexChangedRet;
            if (lstAreaVerts.SelectedItems.Count == 1)
            {
                // The first column holds the vertex number. The edit methods treat it as 1-based
                // and subtract one for the area interface.
                string s = lstAreaVerts.SelectedItems[0].Text;
                // Conversion.Int truncates the parsed value; for example the text 3 gives index 3.
                pArea._iSelectedVert = Conversions.ToInteger(Conversion.Int((object)s));
            }
            else
                pArea._iSelectedVert = -1;
            EnableVertexButtons();
            // should stay the same (does update details have side effects?)
            Debug.Assert(ReferenceEquals(pArea, GetActiveArea()));
            usrAreaDisplay.PaintAreas(ref pArea, ref _aliAreas);
            return SelectedAreaVertexChangedRet;
        }

        /// <summary>
        /// Applies a typed or chosen type name to the active entry, unless another real entry
        /// already uses that name. The return value is always null.
        /// </summary>
        public object AreaTypeTextChanged()
        {
            object AreaTypeTextChangedRet = default;
            C123AreaContainer pArea = GetActiveArea();
            if (pArea is null)
            {
                // The combo is disabled when nothing is selected, so this branch is not expected
                // to be reached.
                Debug.Assert(false);
                return AreaTypeTextChangedRet;
            }
            object s = cmbAreaType.Text;

            // no change
            if (Operators.ConditionalCompareObjectEqual(s, pArea._strType, false))
                return AreaTypeTextChangedRet;

            // check existing areas for existing type names
            try
            {
                var enumerator = _aliAreas.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    object objectValue = RuntimeHelpers.GetObjectValue(enumerator.Current);
                    var pOther = (C123AreaContainer)objectValue;
                    // Names must be unique across all real entries, areas and lengths alike. A
                    // clash returns silently, leaving the combo showing the typed text while the
                    // container and list item keep the old name.
                    if (!ReferenceEquals(pOther, pArea) & pOther._bReal)
                    {
                        if (Operators.ConditionalCompareObjectEqual(pOther._strType, s, false))
                            return AreaTypeTextChangedRet;
                    }
                }
            }
            finally
            {
            }
            ListViewItem lvi = GetActiveLVItem();
            Debug.Assert(lvi is object);
            // Only the list item and container change here; the new name reaches the area
            // interface when StoreData runs for this container.
            lvi.Text = Conversions.ToString(s);
            pArea._strType = Conversions.ToString(s);
            return AreaTypeTextChangedRet;
        }

        /// <summary>
        /// Sets each vertex button from the current selection; the return value is always null.
        /// </summary>
        public object EnableVertexButtons()
        {
            object EnableVertexButtonsRet = default;
            var pArea = GetActiveArea();
            if (pArea is null)
                EnableVertexButtons(false);
            else
            {
                int nVert = pArea._aVIndices.Count;
                // Adding is always allowed, even with no vertex selected, because AddNewVertex
                // then inserts at position 0.
                bool bCanAdd = true;
                bool bCanEdit = lstAreaVerts.SelectedItems.Count == 1;
                // Erasing needs one selected vertex and must leave at least three vertices for a
                // closed entry or two for an open one. For example, a closed entry with four
                // vertices may drop to three, but one with three may not.
                bool bCanErase = lstAreaVerts.SelectedItems.Count == 1 && (pArea._bClosed && nVert > 3 || !pArea._bClosed && nVert > 2);
                btnAreaVertexNew.Enabled = bCanAdd;
                btnAreaVertexEdit.Enabled = bCanEdit;
                btnAreaVertexErase.Enabled = bCanErase;
            }
            return EnableVertexButtonsRet;
        }

        /// <summary>
        /// Sets all three vertex buttons alike, regardless of the selection.
        /// </summary>
        private object EnableVertexButtons(bool bEnable)
        {
            object EnableVertexButtonsRet = default;
            btnAreaVertexNew.Enabled = bEnable;
            btnAreaVertexEdit.Enabled = bEnable;
            btnAreaVertexErase.Enabled = bEnable;
            return EnableVertexButtonsRet;
        }

        /// <summary>
        /// Removes the selected entry from the section and rebuilds; with nothing selected it only
        /// disables the vertex buttons. The return value is always null.
        /// </summary>
        public object EraseArea()
        {
            object EraseAreaRet = default;
            var pArea = GetActiveArea();
            if (pArea is null)
                EnableVertexButtons(false);
            else
            {
                _itfSect.RemoveArea(pArea._strName);
                // Cleared so no later StoreData call writes the removed entry's container back
                // through the area interface.
                _pLastSelection = null;
                DisplayAreas();
            }
            return EraseAreaRet;
        }

        /// <summary>
        /// Reloads the selected entry's geometry from its polyline in the drawing, then rebuilds
        /// the lists. The return value is always null.
        /// </summary>
        public object UpdateAreaFromDwg()
        {
            object UpdateAreaFromDwgRet = default;
            var pArea = GetActiveArea();
            if (pArea is null)
                EnableVertexButtons(false);
            else
            {
                _itfArea.SetActiveArea(pArea._strName);
                _itfArea.UpdateFromDwg();
                // Cleared so a later selection change does not write the container's outdated
                // vertices over the area just refreshed from the drawing.
                _pLastSelection = null;
                DisplayAreas();
            }
            return UpdateAreaFromDwgRet;
        }

        private void btnAreaVertexNew_Click(object sender, EventArgs e)
        {
            AddNewVertex();
        }

        private void btnAreaVertexEdit_Click(object sender, EventArgs e)
        {
            EditVertex();
        }

        private void btnAreaVertexErase_Click(object sender, EventArgs e)
        {
            EraseVertex();
        }

        private void btnAreaRemove_Click(object sender, EventArgs e)
        {
            EraseArea();
        }

        private void btnAreaUpdate_Click(object sender, EventArgs e)
        {
            UpdateAreaFromDwg();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            CreateAreaTextFile();
        }

        private void cmbAreaType_TextChanged(object sender, EventArgs e)
        {
            AreaTypeTextChanged();
        }

        /// <summary>
        /// Clearing lstLengths raises its own SelectedIndexChanged, which also calls
        /// SelectedAreaChanged. The second call here then finds the selection unchanged and only
        /// refreshes the details and the display.
        /// </summary>
        private void lstAreas_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstAreas.SelectedItems.Count > 0)
                lstLengths.SelectedItems.Clear();
            SelectedAreaChanged();
        }

        /// <summary>
        /// Mirror of the lstAreas handler. Deselection also raises this event, and GetActiveArea
        /// then returns null.
        /// </summary>
        private void lstLengths_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstLengths.SelectedItems.Count > 0)
                lstAreas.SelectedItems.Clear();
            SelectedAreaChanged();
        }

        private void lstAreaVerts_SelectedIndexChanged(object sender, EventArgs e)
        {
            SelectedAreaVertexChanged();
        }

        /// <summary>
        /// Zooms to extents first, if that option is set, so the polyline to pick is in view.
        /// </summary>
        private void btnAddArea_Click(object sender, EventArgs e)
        {
            tryAutoZoom();
            AddNewArea();
        }

        private void usrAreaDisplay_SizeChanged(object sender, EventArgs e)
        {
            // Size changes during construction arrive before Initialize and must not query the
            // interfaces.
            if (!initialized)
                return;
            DisplayAreas();
        }

        private void cmbAreaType_Format(object sender, ListControlConvertEventArgs e)
        {
        }

        private void ButtonAddAreaMulti_Click(object sender, EventArgs e)
        {
            AddAreaMulti();
        }

        private void ButtonDeleteMulti_Click(object sender, EventArgs e)
        {
            EraseAreaMulti();
        }

        /// <summary>
        /// ButtonDeleteMulti starts disabled in the designer and from then on mirrors
        /// btnAreaRemove.
        /// </summary>
        private void btnAreaRemove_EnabledChanged(object sender, EventArgs e)
        {
            ButtonDeleteMulti.Enabled = btnAreaRemove.Enabled;
        }

        private void tryAutoZoom()
        {
            // Zoom Extends Check Database if autoZoom is checked!
            if (dlgSectOpt.AutoZoom)
                this._Opt.ISect.ZoomExtents();
        }
        /// <summary>Reads the active cross section's areas into _aliAreas and fits them into the display.</summary>
        private void UpdateAreaCollection()
        {
            // A new list on every call, so containers from earlier calls are no longer in
            // _aliAreas.
            _aliAreas = new System.Collections.ArrayList();
            foreach (string sName in (string[])_itfSect.GetAreas())
            {
                // The container is built from _itfArea right after that interface is pointed at
                // sName, so each container is filled from its own area.
                _itfArea.SetActiveArea(sName);
                _aliAreas.Add(new C123AreaContainer(_itfArea, usrAreaDisplay));
            }
            // Must run after the list is rebuilt, since it compares _pLastSelection against the
            // new contents.
            CheckLastSelectionForValidity();
            // Lets the display control lay out the new set of areas before anything is painted.
            usrAreaDisplay.CalculateDisplayAreas(ref _aliAreas);
        }

        /// <summary>Adds an area from a polyline picked in the drawing.</summary>
        private void AddNewArea()
        {
            // Pending edits are written first because a successful add rebuilds every container
            // from the section.
            StoreAreaData();
            // The window handle is passed for the pick in the drawing. A null result means nothing
            // was added, and the lists are left as they are.
            if (_itfSect.AddAreaFromDwg(Handle) != null)
                AreaAddedEvent();
        }

        /// <summary>Adds the selected area to other cross sections of the axis (dialog).</summary>
        private void AddAreaMulti()
        {
            var pArea = GetActiveArea();
            if (pArea is null)
                return;
            StoreAreaData();
            // The dialog may switch the active cross section, so the current index is saved here
            // and restored after it closes.
            short iIndex = _itfSect.index;
            _itfArea.SetActiveArea(pArea._strName);
            var dlg = new dlgMultiAdd();
            // allQSects is whatever the last DisplayAreas call supplied and may still be null.
            dlg.InitializeArea(pArea._strName, ref _Opt, allQSects);
            dlg.ShowDialog();
            _itfSect.SetActiveQSect(iIndex);
            // Refreshes and updates the section whatever the dialog's result was.
            AreaAddedEvent();
        }

        /// <summary>Removes the selected area's type from other cross sections of the axis (dialog).</summary>
        private void EraseAreaMulti()
        {
            var pArea = GetActiveArea();
            if (pArea is null)
                return;
            StoreAreaData();
            // Saved for the same reason as in AddAreaMulti: the dialog may change the active cross
            // section.
            short iIndex = _itfSect.index;
            _itfArea.SetActiveArea(pArea._strName);
            var dlg = new dlgMultiAdd();
            dlg.InitializeAreaRemove(ref _Opt, allQSects, pArea._strName);
            dlg.ShowDialog();
            _itfSect.SetActiveQSect(iIndex);
            // The selected entry may have been removed by the dialog, so it is not kept for
            // StoreData.
            _pLastSelection = null;
            DisplayAreas();
        }

        /// <summary>A new vertex after the selected one (else the first), halfway to the next.</summary>
        private void AddNewVertex()
        {
            var pArea = GetActiveArea();
            if (pArea is null)
                return;
            // The container's edits are written first because DisplayAreas below rebuilds it from
            // the section.
            pArea.StoreData(_itfArea);
            _itfArea.SetActiveArea(pArea._strName);
            // The selection is 1-based, so vertex 3 gives InsertVertex(2); vertex 1 or no
            // selection (-1) both give 0.
            _itfArea.InsertVertex((short)Math.Max(pArea._iSelectedVert - 1, 0));
            DisplayAreas();
        }

        /// <summary>The selected vertex takes the point picked in the drawing.</summary>
        private void EditVertex()
        {
            var pArea = GetActiveArea();
            // Below 1 covers the no-selection value -1, so the user must have picked a vertex.
            if (pArea is null || pArea._iSelectedVert < 1)
                return;
            pArea.StoreData(_itfArea);
            _itfArea.SetActiveArea(pArea._strName);
            // Passes the zero-based index, for example 2 for vertex 3. A zero result means no
            // position was picked, and the lists are not rebuilt.
            if (_itfArea.PickVertexPosition(Handle, (short)(pArea._iSelectedVert - 1)) != 0)
                DisplayAreas();
        }

        /// <summary>
        /// Removes the selected vertex through the area interface and rebuilds. It does not check
        /// the minimum vertex count itself; EnableVertexButtons keeps the button disabled when
        /// removal would go below it.
        /// </summary>
        private void EraseVertex()
        {
            var pArea = GetActiveArea();
            // Same guard as EditVertex: a vertex must be selected.
            if (pArea is null || pArea._iSelectedVert < 1)
                return;
            pArea.StoreData(_itfArea);
            _itfArea.SetActiveArea(pArea._strName);
            // Converts to the zero-based index; for example vertex 4 gives RemoveVertex(3).
            _itfArea.RemoveVertex((short)(pArea._iSelectedVert - 1));
            DisplayAreas();
        }

        /// <summary>Writes the section's areas and lengths to a text file: type, value and vertices.</summary>
        private void CreateAreaTextFile()
        {
            // Pending edits are stored first because the collection is reloaded from the section
            // before writing.
            StoreAreaData();
            // The dialog is disposed by using and proposes the section description plus .txt as
            // the file name.
            using (var dlg = new SaveFileDialog { Filter = C123_AREA_TEXT_FILE_FILTER, FileName = _itfSect.Description + ".txt" })
            {
                // Cancelling writes nothing and leaves the collection as it was.
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;
                // Rebuilds _aliAreas so the file reflects the data just stored to the section.
                UpdateAreaCollection();
                // StreamWriter on a path creates or overwrites the file and writes UTF-8.
                using (var w = new System.IO.StreamWriter(dlg.FileName))
                {
                    // Header line: section description, a tab, then the station formatted with
                    // C123SECTOPT.StationFormat.
                    w.WriteLine(_itfSect.Description + "\t" + _itfSect.QSStation.ToString(C123SECTOPT.StationFormat));
                    foreach (C123AreaContainer pArea in _aliAreas)
                    {
                        // Non-real entries are skipped, the same filter the lists use.
                        if (!pArea._bReal)
                            continue;
                        // The kind is written as the literal Fläche or Länge, with the value to
                        // three decimals and at least one integer digit: 12.3456 gives 12.346, 0.5
                        // gives 0.500, using the current culture's decimal separator.
                        w.WriteLine((pArea._bClosed ? "Fläche" : "Länge") + "\t" + pArea._strType + "\t" + pArea._dValue.ToString("#0.000"));
                        // A throwaway ListView reuses the container's own vertex formatting; it is
                        // disposed after each entry.
                        using (var lv = new ListView())
                        {
                            pArea.UpdateVertexListView(lv);
                            foreach (ListViewItem itm in lv.Items)
                                w.WriteLine("\t" + itm.Text + "\t" + itm.SubItems[1].Text + "\t" + itm.SubItems[2].Text);
                        }
                    }
                }
            }
        }
    }
}
