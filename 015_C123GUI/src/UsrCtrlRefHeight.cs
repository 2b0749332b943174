/*
 * Offers a combo box of candidate reference heights around the section's current value and writes
 * the chosen one back. Initialize stores the options object; DisplayRefHeight and StoreRefHeight
 * both read the section from it, so Initialize must come first. WndProc draws a custom border
 * after every paint message.
 */
using System.Drawing;
using System.Windows.Forms;

namespace C123GUI
{
    /// <summary>
    /// Reference height combo box control.
    /// </summary>
    public class UsrCtrlRefHeight : System.Windows.Forms.ComboBox
    {
        private System.ComponentModel.IContainer components;

        // --- Constants ---
        private const double FROM_MINUS = 12d;
        /// <summary>
        /// The list spans 12 below to 8 above the current height, in steps of 1.
        /// </summary>
        private const double TO_PLUS = 8d;

        // --- Private fields ---
        private C123SECTOPT _Opt;

        // --- Constructor ---
        public UsrCtrlRefHeight()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        // --- Public methods ---
        public void Initialize(ref C123SECTOPT opt)
        {
            this._Opt = opt;
        }

        public void DisplayRefHeight()
        {
            Interop.C123YardTALRIRALib.Co123Sect pSect = (Interop.C123YardTALRIRALib.Co123Sect)this._Opt.ISect;

            // Fill with range: FromMinus to ToPlus
            this.Items.Clear();
            double dVal = pSect.RefHeight;
            // The 0.01 tolerance keeps the upper end in the list. RefHeight 100 gives 88 through
            // 108, 21 items.
            for (double i = dVal - FROM_MINUS; i < dVal + TO_PLUS + 0.01; i++)
            {
                this.Items.Add(i.ToString(C123SECTOPT.CoordFormat));
            }
            // Index 12 is the value 12 above the start, which is the current height (88+12=100).
            this.SelectedIndex = (int)FROM_MINUS; // Select current value
        }

        public void StoreRefHeight()
        {
            Interop.C123YardTALRIRALib.Co123Sect pSect = (Interop.C123YardTALRIRALib.Co123Sect)this._Opt.ISect;
            // The edited or selected text is parsed as a double; non-numeric text throws.
            pSect.RefHeight = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(this.Text);
        }

        // --- Win32 paint override ---
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            base.WndProc(ref m);
            int msg = m.Msg;
            if (msg != 0xF) // WM_PAINT
                return;

            Pen pPen = new Pen(Color.Black);
            Graphics pGr = this.CreateGraphics();
            // Black lines along all four outer edges.
            pGr.DrawLine(pPen, 0, 0, this.Size.Width, 0);
            pGr.DrawLine(pPen, 0, 0, 0, this.Size.Height);
            pGr.DrawLine(pPen, 1, this.Size.Height - 1, this.Size.Width - 1, this.Size.Height - 1);
            pGr.DrawLine(pPen, this.Size.Width - 1, 1, this.Size.Width - 1, this.Size.Height - 1);
            // Window-coloured lines one pixel inside the top, left and bottom edges.
            pPen.Color = SystemColors.Window;
            pGr.DrawLine(pPen, 1, 1, this.Size.Width - 2, 1);
            pGr.DrawLine(pPen, 1, 1, 1, this.Size.Height - 2);
            pGr.DrawLine(pPen, 1, this.Size.Height - 2, this.Size.Width - 2, this.Size.Height - 2);
        }
    }
}
