using System;
using System.Globalization;
using System.Windows.Forms;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Alvolor.Hatches {
    /// <summary>
    /// Asks for the strip hatching settings: spacing, strip thickness, minimum strip length,
    /// distance to the boundary, angle in degrees and the reference direction, which can be
    /// picked in the drawing by two points. The values are read after the dialog closes; they
    /// count only when isConfirmed is true.
    /// </summary>
    public partial class HatchesDialog : Form {
        public bool isConfirmed = false;
        public double BoundarySpace = 0.05;
        public double DistanceBetweenLines = 1.5;
        public double LineThickness = 0.25;
        public double MinimumLineLenght = 1;
        public Vector2d ReferenceVector = Vector2d.XAxis;
        public double Angle = 150;
        private Editor editor;

        public HatchesDialog(Editor ed) {
            InitializeComponent();
            this.editor = ed;
        }

        private void okBTN_Click(object sender, EventArgs e) {
            double distance, thickness, minLength, boundary, angle;
            // Same rule as the road width dialog: ',' and '.' both count as decimal mark.
            if(!TryRead(this.distanceTB, out distance) || !TryRead(this.thicknessTB, out thickness) ||
               !TryRead(this.minLengthTB, out minLength) || !TryRead(this.boundaryTB, out boundary) ||
               !TryRead(this.angleTB, out angle)) {
                MessageBox.Show("Bitte eine “Zahl” eingeben!");
                return;
            }
            this.DistanceBetweenLines = distance;
            this.LineThickness = thickness;
            this.MinimumLineLenght = minLength;
            this.BoundarySpace = boundary;
            this.Angle = angle;
            this.isConfirmed = true;
            this.Close();
        }

        private static bool TryRead(TextBox textBox, out double value) {
            return double.TryParse(textBox.Text.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }

        private void cancelBTN_Click(object sender, EventArgs e) {
            this.isConfirmed = false;
            this.Close();
        }

        /// <summary>
        /// The dialog is hidden while the two points of the reference direction are picked; a
        /// cancelled pick or two equal points keep the previous direction.
        /// </summary>
        private void directionBTN_Click(object sender, EventArgs e) {
            this.Visible = false;
            PromptPointResult first = this.editor.GetPoint(new PromptPointOptions("\nErster Punkt der Richtung: "));
            if(first.Status == PromptStatus.OK) {
                PromptPointOptions ppo = new PromptPointOptions("\nZweiter Punkt der Richtung: ");
                ppo.BasePoint = first.Value;
                ppo.UseBasePoint = true;
                PromptPointResult second = this.editor.GetPoint(ppo);
                if(second.Status == PromptStatus.OK) {
                    Vector2d v = Helper.ToPoint2d_Em(second.Value) - Helper.ToPoint2d_Em(first.Value);
                    if(v.Length > 0)
                        this.ReferenceVector = v;
                }
            }
            this.directionTB.Text = Helper.RadToDegree(this.ReferenceVector.Angle).ToString("F2");
            this.Visible = true;
        }
    }
}
