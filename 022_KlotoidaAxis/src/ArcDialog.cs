/*
 * Dialog that previews the arc between two lines and lets the user set its radius by typing a
 * value or by picking a point the arc must pass through. Each change redraws through one
 * ArcCalculation, and closing the dialog erases the previewed polyline whichever button closed it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using AxisCad;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;

namespace Klotoida.Axis
{
    public partial class ArcDialog : Form
    {
        /// <summary>
        /// 1 after OK, 0 after Cancel or any other close.
        /// </summary>
        public int SelectedOption = 0;

        ArcCalculation arcCalculation;

        public double Radius = 0;
       
        public ArcDialog(LineEntity line1, LineEntity line2)
        {
            InitializeComponent();
            arcCalculation = new ArcCalculation(line1, line2);
            Radius = 50;
            rTB.Text = Radius.ToString();
            // A default radius of 50 is drawn as soon as the dialog is built, before it is shown.
            arcCalculation.CalcAndDrawArc(Radius);

        }
        private void okBtn_Click(object sender, EventArgs e)
        {
            this.Close();
            SelectedOption = 1;
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            this.Close();
            SelectedOption = 0;
        }

        private void ArcDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, including OK, so the preview polyline is removed in all cases.
            AxisCad.Helper.EraseObject(arcCalculation.arcId);
        }

        private void changeBtn_Click(object sender, EventArgs e)
        {
            if (this.rTB.Text == "")
            {
                MessageBox.Show("Bitte die Textfelder ausfüllen!");
            }
            else
            {
                // Commas are turned into dots and parsed with the invariant culture, so "12,5"
                // becomes 12.5; zero, negative or unparsable input shows a message and leaves the
                // arc unchanged.
                if (!double.TryParse(rTB.Text.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out double converted) || converted <= 0)
                {
                    MessageBox.Show("Bitte eine “Zahl” eingeben!");
                }
                else
                {
                    Radius = converted;
                    arcCalculation.CalcAndDrawArc(Radius);
                }
            }

        }

        private void pointBtn_Click(object sender, EventArgs e)
        {
            // The radius solved from the picked point is written back into the text box so a later
            // Change starts from it.
            Point2d point = ObjectSelector.SelectPoint();
            Radius = arcCalculation.CalcAndDrawArc(point);
            rTB.Text = Radius.ToString();
        }
    }
}
