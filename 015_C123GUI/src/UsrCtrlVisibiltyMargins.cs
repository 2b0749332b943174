/*
 * A WinForms user control with a caption and two label/textbox rows for the left and right bounds
 * of the visible station range of a section. Initialize stores a C123SECTOPT. DisplayMargins reads
 * VisibleStartStation and VisibleEndStation from its ISect and writes them into the boxes.
 * StoreMargins parses the box text and passes both values to SetVisibilityMargins. Initialize must
 * run before the other two methods, since both read the section through _Opt.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Interop.C123YardXRXLib;

namespace C123GUI {
    public class UsrCtrlVisibiltyMargins : UserControl {

        // Das übergibt UserControl den überschriebenen Löschzuweiser, um Aufräumvorgänge durchzuführen.
        protected override void Dispose(bool disposing)
        {
            // Contained components are released only when disposing is true; base.Dispose runs in
            // both cases.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Für den Windows Form-Designer erforderlich
        private System.ComponentModel.IContainer components;

        // HINWEIS: Das folgende Verfahren ist für den Windows Form-Designer erforderlich
        // Das Ändern mit dem Windows Form-Designer ist möglich.  
        // Verwenden Sie nicht den Code-Editor zur Größenänderung.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("txtLeft")]
        private TextBox _txtLeft;

        /// <summary>
        /// Each wrapper property only returns or sets its backing field, with the setter marked
        /// synchronized.
        /// </summary>
        internal virtual TextBox txtLeft {
            get {
                return _txtLeft;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                _txtLeft = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("lblLeft")]
        private Label _lblLeft;

        internal virtual Label lblLeft {
            get {
                return _lblLeft;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                _lblLeft = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("txtRight")]
        private TextBox _txtRight;

        internal virtual TextBox txtRight {
            get {
                return _txtRight;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                _txtRight = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("lblRight")]
        private Label _lblRight;

        internal virtual Label lblRight {
            get {
                return _lblRight;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                _lblRight = value;
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("lblCaption")]
        private Label _lblCaption;

        internal virtual Label lblCaption {
            get {
                return _lblCaption;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                _lblCaption = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("ttip")]
        private ToolTip _ttip;

        internal virtual ToolTip ttip {
            get {
                return _ttip;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                _ttip = value;
            }
        }

        /// <summary>
        /// Captions sit at x=2 and textboxes at x=101, in rows y=22 and y=41 below the caption row
        /// at y=2. The 100-pixel-wide labels therefore overlap their textboxes by one pixel.
        /// ResumeLayout(false) leaves the pending layout to run later.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            txtLeft = new TextBox();
            lblLeft = new Label();
            txtRight = new TextBox();
            lblRight = new Label();
            lblCaption = new Label();
            ttip = new ToolTip(components);
            SuspendLayout();
            // 
            // txtLeft
            // 
            txtLeft.BorderStyle = BorderStyle.FixedSingle;
            txtLeft.Location = new Point(101, 22);
            txtLeft.Name = "txtLeft";
            txtLeft.TabIndex = 12;
            txtLeft.Text = "txtLeft";
            ttip.SetToolTip(txtLeft, "Legt die linke Grenze des im Schnitt dargestellten Stationsbereiches fest");
            // 
            // lblLeft
            // 
            lblLeft.BackColor = SystemColors.Window;
            lblLeft.BorderStyle = BorderStyle.FixedSingle;
            lblLeft.Location = new Point(2, 22);
            lblLeft.Name = "lblLeft";
            lblLeft.Size = new Size(100, 20);
            lblLeft.TabIndex = 11;
            lblLeft.Text = "Links";
            lblLeft.TextAlign = ContentAlignment.MiddleLeft;
            ttip.SetToolTip(lblLeft, "Legt die linke Grenze des im Schnitt dargestellten Stationsbereiches fest");
            // 
            // txtRight
            // 
            txtRight.BorderStyle = BorderStyle.FixedSingle;
            txtRight.Location = new Point(101, 41);
            txtRight.Name = "txtRight";
            txtRight.TabIndex = 14;
            txtRight.Text = "txtRight";
            ttip.SetToolTip(txtRight, "Legt die rechte Grenze des im Schnitt dargestellten Stationsbereiches fest");
            // 
            // lblRight
            // 
            lblRight.BackColor = SystemColors.Window;
            lblRight.BorderStyle = BorderStyle.FixedSingle;
            lblRight.Location = new Point(2, 41);
            lblRight.Name = "lblRight";
            lblRight.Size = new Size(100, 20);
            lblRight.TabIndex = 13;
            lblRight.Text = "Rechts";
            lblRight.TextAlign = ContentAlignment.MiddleLeft;
            ttip.SetToolTip(lblRight, "Legt die rechte Grenze des im Schnitt dargestellten Stationsbereiches fest");
            // 
            // lblCaption
            // 
            lblCaption.Location = new Point(2, 2);
            lblCaption.Name = "lblCaption";
            lblCaption.Size = new Size(100, 20);
            lblCaption.TabIndex = 15;
            lblCaption.Text = "Sichtbarer Bereich";
            lblCaption.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // UsrCtrlVisibiltyMargins
            // 
            Controls.Add(lblCaption);
            Controls.Add(txtLeft);
            Controls.Add(lblLeft);
            Controls.Add(txtRight);
            Controls.Add(lblRight);
            Name = "UsrCtrlVisibiltyMargins";
            Size = new Size(204, 64);
            ResumeLayout(false);
        }

        /// <summary>
        /// Section options received by Initialize; they are the only route to the section for
        /// display and store.
        /// </summary>
        private C123SECTOPT _Opt;

        public UsrCtrlVisibiltyMargins() {
            InitializeComponent();
        }

        /// <summary>
        /// Only keeps the options and leaves the textboxes unchanged; call DisplayMargins to fill
        /// them.
        /// </summary>
        public void Initialize(ref C123SECTOPT opt) {
            _Opt = opt;
        }

        public void DisplayMargins() {
            // The cast through object throws InvalidCastException if ISect is not a Co123Sect.
            var isect = (Co123Sect)(object)_Opt.ISect;
            txtLeft.Text = isect.VisibleStartStation.ToString(C123SECTOPT.StationFormat);
            txtRight.Text = isect.VisibleEndStation.ToString(C123SECTOPT.StationFormat);
        }

        public void StoreMargins() {
            var isect = (Co123Sect)(object)_Opt.ISect;
            isect.SetVisibilityMargins(Conversions.ToDouble(txtLeft.Text), Conversions.ToDouble(txtRight.Text));
        }
    }
}
