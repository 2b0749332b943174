/*
 * A small panel with a caption and two labelled text boxes edits two lengths of a section object.
 * The left box maps to DescriptionLength and the right box to TailLength. Initialize hands in the
 * options holder. DisplayTableExtensions then copies both values from its ISect into the boxes,
 * and StoreTableExtensions parses the box text back into the same properties, so Initialize must
 * run before either.
 */
using System.Windows.Forms;

namespace C123GUI
{
    public class UsrCtrlTableExtensions : UserControl
    {
        private System.ComponentModel.IContainer components;

        private Label _lblCaption;

        private TextBox _txtLeft;

        private Label _lblLeft;

        private TextBox _txtRight;

        private Label _lblRight;

        private ToolTip _ttip;
        /// <summary>
        /// Set only by Initialize; both Display and Store reach the section through its ISect
        /// member.
        /// </summary>
        private C123SECTOPT _Opt;

        public UsrCtrlTableExtensions()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposing the container also disposes the tooltip created on it; the base call then
        /// handles the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) { if (components != null) components.Dispose(); }
            base.Dispose(disposing);
        }

        internal virtual Label lblCaption
        {
            get { return _lblCaption; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _lblCaption = value; }
        }

        internal virtual TextBox txtLeft
        {
            get { return _txtLeft; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _txtLeft = value; }
        }

        internal virtual Label lblLeft
        {
            get { return _lblLeft; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _lblLeft = value; }
        }

        internal virtual TextBox txtRight
        {
            get { return _txtRight; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _txtRight = value; }
        }

        internal virtual Label lblRight
        {
            get { return _lblRight; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _lblRight = value; }
        }

        internal virtual ToolTip ttip
        {
            get { return _ttip; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _ttip = value; }
        }

        /// <summary>
        /// Labels fill a 100-pixel column from x=2 and boxes start at x=101, one pixel inside it;
        /// rows at y=22 and y=41 overlap by one pixel too, so adjoining single borders coincide.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            lblCaption = new Label();
            txtLeft = new TextBox();
            lblLeft = new Label();
            txtRight = new TextBox();
            lblRight = new Label();
            ttip = new ToolTip(components);
            SuspendLayout();
            // 
            // lblCaption
            // 
            lblCaption.Location = new System.Drawing.Point(2, 2);
            lblCaption.Name = "lblCaption";
            lblCaption.Size = new System.Drawing.Size(100, 20);
            lblCaption.TabIndex = 20;
            lblCaption.Text = "Tabelle Überlänge";
            lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtLeft
            // 
            txtLeft.BorderStyle = BorderStyle.FixedSingle;
            txtLeft.Location = new System.Drawing.Point(101, 22);
            txtLeft.Name = "txtLeft";
            txtLeft.TabIndex = 17;
            txtLeft.Text = "txtLeft";
            ttip.SetToolTip(txtLeft, "Gibt die Länge des Zeilenbeschriftungsbereichen des Schnittes an");
            // 
            // lblLeft
            // 
            lblLeft.BackColor = System.Drawing.SystemColors.Window;
            lblLeft.BorderStyle = BorderStyle.FixedSingle;
            lblLeft.Location = new System.Drawing.Point(2, 22);
            lblLeft.Name = "lblLeft";
            lblLeft.Size = new System.Drawing.Size(100, 20);
            lblLeft.TabIndex = 16;
            lblLeft.Text = "Links";
            lblLeft.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ttip.SetToolTip(lblLeft, "Gibt die Länge des Zeilenbeschriftungsbereichen des Schnittes an");
            // 
            // txtRight
            // 
            txtRight.BorderStyle = BorderStyle.FixedSingle;
            txtRight.Location = new System.Drawing.Point(101, 41);
            txtRight.Name = "txtRight";
            txtRight.TabIndex = 19;
            txtRight.Text = "txtRight";
            ttip.SetToolTip(txtRight, "Gibt den rechten Überstand der Zeilen des Schnittes an");
            // 
            // lblRight
            // 
            lblRight.BackColor = System.Drawing.SystemColors.Window;
            lblRight.BorderStyle = BorderStyle.FixedSingle;
            lblRight.Location = new System.Drawing.Point(2, 41);
            lblRight.Name = "lblRight";
            lblRight.Size = new System.Drawing.Size(100, 20);
            lblRight.TabIndex = 18;
            lblRight.Text = "Rechts";
            lblRight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ttip.SetToolTip(lblRight, "Gibt den rechten Überstand der Zeilen des Schnittes an");
            // 
            // UsrCtrlTableExtensions
            // 
            Controls.Add(lblCaption);
            Controls.Add(txtLeft);
            Controls.Add(lblLeft);
            Controls.Add(txtRight);
            Controls.Add(lblRight);
            Name = "UsrCtrlTableExtensions";
            Size = new System.Drawing.Size(204, 64);
            ResumeLayout(false);
        }

        public void Initialize(ref C123SECTOPT opt)
        {
            _Opt = opt;
        }

        public void DisplayTableExtensions()
        {
            {
                // The cast exposes DescriptionLength and TailLength; an ISect of another type
                // throws InvalidCastException here.
                var withBlock = (Interop.C123YardXRXLib.Co123Sect)_Opt.ISect;
                // Both values use the shared OffsetFormat, so the boxes show text that Store can
                // parse back.
                txtLeft.Text = withBlock.DescriptionLength.ToString(C123SECTOPT.OffsetFormat);
                txtRight.Text = withBlock.TailLength.ToString(C123SECTOPT.OffsetFormat);
            }
        }

        public void StoreTableExtensions()
        {
            {
                var withBlock = (Interop.C123YardXRXLib.Co123Sect)_Opt.ISect;
                withBlock.DescriptionLength = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(txtLeft.Text);
                withBlock.TailLength = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(txtRight.Text);
            }
        }
    }
}
