using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Utility;

namespace DTM
{
    /// <summary>
    /// Slope from a polyline down/up to the terrain: the guide polyline, the cut and fill angles
    /// (degrees from the horizontal, from start to end), the interpolation steps and the side(s).
    /// Operation is 1 when accepted; IsOpen tells whether the picked polyline is open.
    /// </summary>
    public class SlopeDialog : OptionsForm
    {
        /// <summary>
        /// Statics, so each new dialog starts with the values last accepted.
        /// </summary>
        public static double CutStartAngle = 45;
        public static double CutEndAngle = 45;
        public static double FillStartAngle = 45;
        public static double FillEndAngle = 45;
        public static double InterpolationStep = 1;
        public static double RadiusStep = 1;
        public static bool IsLeft = true;
        public static bool IsRight = false;
        /// <summary>
        /// Changed only by a successful pick; a failed or cancelled pick leaves the previous value.
        /// </summary>
        public static bool IsOpen = true;
        public static ObjectId PolylineId = ObjectId.Null;

        /// <summary>
        /// Stays 0 unless Apply accepts all input.
        /// </summary>
        public int Operation = 0;

        private readonly TextBox _cutStart, _cutEnd, _fillStart, _fillEnd, _interpolation, _radius;
        private readonly CheckBox _left, _right;
        private readonly Label _polylineLabel;

        public SlopeDialog() : base("Böschung")
        {
            Button select = AddButton("Polylinie wählen");
            select.Click += (s, e) => SelectPolyline();
            // PolylineId is static, so a polyline chosen in an earlier opening still counts here.
            _polylineLabel = AddLabel(PolylineId.IsNull ? "Keine Polylinie" : "Polylinie gewählt");
            _cutStart = AddField("Abtrag Anfangswinkel", DoubleHelper.ToStringInvariant(CutStartAngle, "0.###"));
            _cutEnd = AddField("Abtrag Endwinkel", DoubleHelper.ToStringInvariant(CutEndAngle, "0.###"));
            _fillStart = AddField("Auftrag Anfangswinkel", DoubleHelper.ToStringInvariant(FillStartAngle, "0.###"));
            _fillEnd = AddField("Auftrag Endwinkel", DoubleHelper.ToStringInvariant(FillEndAngle, "0.###"));
            _interpolation = AddField("Interpolationsschritt", DoubleHelper.ToStringInvariant(InterpolationStep, "0.###"));
            _radius = AddField("Radiusschritt", DoubleHelper.ToStringInvariant(RadiusStep, "0.###"));
            _left = AddCheckBox("Links", IsLeft);
            _right = AddCheckBox("Rechts", IsRight);
            AddOkCancel();
        }

        /// <summary>The dialog steps aside while the polyline is picked in the drawing.</summary>
        private void SelectPolyline()
        {
            // Hidden so the user can pick in the drawing; shown again whatever the pick result.
            Hide();
            PromptEntityResult result = Helper.editor.GetEntity("\nPolylinie wählen: ");
            // A cancelled pick or a non-polyline entity keeps the previous choice and label.
            if (result.Status == PromptStatus.OK && PolylineReader.IsAnyPolyline(result.ObjectId))
            {
                PolylineId = result.ObjectId;
                // Read only for the closed flag; the return value is not used.
                PolylineReader.ReadAnyPolyline(PolylineId, out bool isClosed);
                IsOpen = !isClosed;
                _polylineLabel.Text = "Polylinie gewählt";
            }
            Show();
        }

        protected override bool Apply()
        {
            // Checked before the fields, so a missing polyline is reported first.
            if (PolylineId.IsNull)
            {
                MessageBox.Show("Bitte Polylinie wählen!");
                return false;
            }
            if (!TryRead(new[] { (_cutStart, "Abtrag Anfangswinkel"), (_cutEnd, "Abtrag Endwinkel"), (_fillStart, "Auftrag Anfangswinkel"),
                                 (_fillEnd, "Auftrag Endwinkel"), (_interpolation, "Interpolationsschritt"), (_radius, "Radiusschritt") }, out double[] v))
                return false;
            // The statics are written only after all six fields have been read.
            CutStartAngle = v[0];
            CutEndAngle = v[1];
            FillStartAngle = v[2];
            FillEndAngle = v[3];
            InterpolationStep = v[4];
            RadiusStep = v[5];
            IsLeft = _left.Checked;
            IsRight = _right.Checked;
            Operation = 1;
            return true;
        }
    }
}
