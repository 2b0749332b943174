/*
 * Dialog for editing the compound curve's A1, L1, A2, L2 and R, with the preview drawn as soon as
 * it opens. Typing only sets a flag per box. The recalculation runs when focus enters a box, using
 * A² = L·R to derive A from L or L from A, and then clears all flags. After an R edit, entering
 * any A or L box recomputes that quantity for both sides; otherwise only the edited side changes
 * and R stays. OK sets SelectedOption to 1, Cancel sets it to 0, and every close erases the
 * preview polyline.
 */
using AxisCad;
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;

namespace Klotoida.Axis
{
    public partial class VerbundDialog : Form
    {
        public VerbundClothoidCalculation Verbund;
        bool a1IsChanged;
        bool l1IsChanged;
        bool a2IsChanged;
        bool l2IsChanged;
        bool rIsChanged;

        public int SelectedOption = 0;
        public VerbundDialog(LineInfo line1, LineInfo line2)
        {
            InitializeComponent();
            Verbund = new VerbundClothoidCalculation(line1, line2);
            Verbund.StartingValues();
            a1TB.Text = Verbund.A1.ToString("0.0000");
            l1TB.Text = Verbund.L1.ToString("0.0000");
            a2TB.Text = Verbund.A2.ToString("0.0000");
            l2TB.Text = Verbund.L2.ToString("0.0000");
            rTB.Text = Verbund.R.ToString("0.0000");
            // Writing the texts above fires TextChanged, so the flags are cleared afterwards;
            // otherwise the first Enter would treat the defaults as edits.
            this.a1IsChanged = false;
            this.l1IsChanged = false;
            this.a2IsChanged = false;
            this.l2IsChanged = false;
            this.rIsChanged = false;

        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            this.Close();
            SelectedOption = 0;
        }

        /// <summary>
        /// Only this handler sets SelectedOption to 1.
        /// </summary>
        private void okBtn_Click(object sender, EventArgs e)
        {
            this.Close();
            SelectedOption = 1;
        }

        private void a1TB_TextChanged(object sender, EventArgs e)
        {
            a1IsChanged = true;
        }

        private void l1TB_TextChanged(object sender, EventArgs e)
        {
            l1IsChanged = true;
        }

        private void a2TB_TextChanged(object sender, EventArgs e)
        {
            a2IsChanged = true;
        }

        private void l2TB_TextChanged(object sender, EventArgs e)
        {
            l2IsChanged = true;
        }

        private void rTB_TextChanged(object sender, EventArgs e)
        {
            rIsChanged = true;
        }
        void ChangeReset()
        {
            a1IsChanged = false;
            l1IsChanged = false;
            rIsChanged = false;
            a2IsChanged = false;
            l2IsChanged = false;
        }

        /// <summary>
        /// Only the first set flag is read, in the order A1, L1, R, A2, L2. A2 and L2 values go
        /// into the a1/l1 slots. Numbers are read in the current culture; empty or non-numeric
        /// text is refused (see Parse).
        /// </summary>
        void SetChangedParam(ref double a1, ref double l1, ref double r)
        {
            if (a1IsChanged)
            {
                a1 = Parse(a1TB, a1);
            }
            else if (l1IsChanged)
            {
                l1 = Parse(l1TB, l1);
            }
            else if (rIsChanged)
            {
                r = Parse(rTB, r);
            }
            else if (a2IsChanged)
            {
                a1 = Parse(a2TB, a1);
            }
            else if (l2IsChanged)
            {
                l1 = Parse(l2TB, l1);
            }
        }

        /// <summary>
        /// The box's number; empty or non-numeric text shows the message, and the box gets the
        /// kept value back, which is returned.
        /// </summary>
        double Parse(TextBox box, double value)
        {
            if (double.TryParse(box.Text, out double parsed))
                return parsed;
            MessageBox.Show("Bitte eine “Zahl” eingeben!");
            box.Text = value.ToString("0.0000");
            return value;
        }
        /// <summary>
        /// Writes the same A and L to both sides, so the curve becomes symmetric, then erases and
        /// redraws the preview.
        /// </summary>
        void Calculate(double a1, double l1, double r)
        {
            Verbund.A1 = a1;
            Verbund.A2 = a1;
            Verbund.L1 = l1;
            Verbund.L2 = l1;
            Verbund.R = r;
            Verbund.RecalculateByParameters();
        }



        private void l1TB_Enter(object sender, EventArgs e)
        {
            // After an R edit, L is derived from the current A1: with A1 = 20 and a new R of 50, L
            // = 400 / 50 = 8 on both sides. If the A1 or L1 flag is also set, SetChangedParam
            // reads that box instead of R, and R stays as it was.
            if (rIsChanged)
            {
                var a1 = Verbund.A1;
                var l1 = 0d;
                var r = Verbund.R;
                SetChangedParam(ref a1, ref l1, ref r);
                l1 = (a1 * a1) / r;
                Calculate(a1, l1, r);
                l1TB.Text = l1.ToString("0.0000");
                l2TB.Text = l1.ToString("0.0000");
                // ChangeReset comes after the text writes, because those writes fire TextChanged
                // again.
                ChangeReset();
            }
            else
            {
                lAndACalc();
            }

        }

        private void a1TB_Enter(object sender, EventArgs e)
        {
            // After an R edit, A = √(L1·R) on both sides; L1 = 10 and R = 40 give A = 20.
            if (rIsChanged)
            {
                var a1 = 0d;
                var l1 = Verbund.L1;
                var r = Verbund.R;
                SetChangedParam(ref a1, ref l1, ref r);
                a1 = System.Math.Sqrt(l1 * r);
                Calculate(a1, l1, r);
                a1TB.Text = a1.ToString("0.0000");
                a2TB.Text = a1.ToString("0.0000");
                ChangeReset();
            }
            else
            {
                lAndACalc();
            }
        }

        /// <summary>
        /// Entering R never recomputes R; it only applies a pending A or L edit.
        /// </summary>
        private void rTB_Enter(object sender, EventArgs e)
        {
            lAndACalc();
        }

        /// <summary>
        /// Same as a1TB_Enter but starts from L2; the result still goes into both A boxes.
        /// </summary>
        private void a2TB_Enter(object sender, EventArgs e)
        {
            if (rIsChanged)
            {
                var a1 = 0d;
                var l1 = Verbund.L2;
                var r = Verbund.R;
                SetChangedParam(ref a1, ref l1, ref r);
                a1 = System.Math.Sqrt(l1 * r);
                Calculate(a1, l1, r);
                a1TB.Text = a1.ToString("0.0000");
                a2TB.Text = a1.ToString("0.0000");
                ChangeReset();
            }
            else
            {
                lAndACalc();
            }
        }

        /// <summary>
        /// Same as l1TB_Enter but starts from A2; both L boxes get the result.
        /// </summary>
        private void l2TB_Enter(object sender, EventArgs e)
        {
            if (rIsChanged)
            {
                var a1 = Verbund.A2;
                var l1 = 0d;
                var r = Verbund.R;
                SetChangedParam(ref a1, ref l1, ref r);
                l1 = (a1 * a1) / r;
                Calculate(a1, l1, r);
                l1TB.Text = l1.ToString("0.0000");
                l2TB.Text = l1.ToString("0.0000");
                ChangeReset();
            }
            else
            {
                lAndACalc();
            }
        }

        /// <summary>
        /// Changes only the edited side and keeps R, so the two spirals can differ.
        /// </summary>
        void lAndACalc()
        {
            // Example: A1 set to 30 with R = 40 gives L1 = 900 / 40 = 22.5, and only the L1 box is
            // rewritten.
            if (a1IsChanged)
            {
                var a1 = Verbund.A1;
                var l1 = 0d;
                var r = Verbund.R;
                SetChangedParam(ref a1, ref l1, ref r);
                l1 = (a1 * a1) / r;
                Verbund.A1 = a1;
                Verbund.L1 = l1;
                Verbund.RecalculateByParameters();
                l1TB.Text = l1.ToString("0.0000");
                ChangeReset();
            }
            else if (l1IsChanged)
            {
                var a1 = 0d;
                var l1 = Verbund.L1;
                var r = Verbund.R;
                SetChangedParam(ref a1, ref l1, ref r);
                a1 = System.Math.Sqrt(l1 * r);
                Verbund.A1 = a1;
                Verbund.L1 = l1;
                Verbund.RecalculateByParameters();
                a1TB.Text = a1.ToString("0.0000"); ;
                ChangeReset();
            }
            else if (a2IsChanged)
            {
                // SetChangedParam delivers the A2 text through its a1 slot, so the local named a1
                // holds A2 here.
                var a1 = Verbund.A2;
                var l1 = 0d;
                var r = Verbund.R;
                SetChangedParam(ref a1, ref l1, ref r);
                l1 = (a1 * a1) / r;
                Verbund.A2 = a1;
                Verbund.L2 = l1;
                Verbund.RecalculateByParameters();
                l2TB.Text = l1.ToString("0.0000");
                ChangeReset();
            }
            else if (l2IsChanged)
            {
                var a1 = 0d;
                var l1 = Verbund.L2;
                var r = Verbund.R;
                SetChangedParam(ref a1, ref l1, ref r);
                a1 = System.Math.Sqrt(l1 * r);
                Verbund.A2 = a1;
                Verbund.L2 = l1;
                Verbund.RecalculateByParameters();
                a2TB.Text = a1.ToString("0.0000"); 
                ChangeReset();
            }
        }

        /// <summary>
        /// Runs on every close, OK included, so the preview polyline is always erased. Verbund
        /// keeps the computed values.
        /// </summary>
        private void VerbundDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            Helper.EraseObject(this.Verbund.polylineId);
        }
    }
}
