using System;
using System.Linq;
using System.Windows.Forms;

namespace DTM
{
    /// <summary>
    /// Options of the face drawings (3D faces, polyface mesh): the longest triangle side drawn;
    /// 0 draws every triangle.
    /// </summary>
    public class DrawOptions : OptionsForm
    {
        public static double MaxSideLength = 0;

        private readonly TextBox _maxSideLength;

        public DrawOptions() : base("Zeichenoptionen")
        {
            _maxSideLength = AddField("Maximale Seitenlänge (0 = alle)", DoubleHelper.ToStringInvariant(MaxSideLength, "0.###"));
            AddOkCancel();
        }

        protected override bool Apply()
        {
            if (!TryRead(new[] { (_maxSideLength, "Maximale Seitenlänge") }, out double[] values))
                return false;
            if (values[0] < 0)
            {
                MessageBox.Show("Maximale Seitenlänge darf nicht negativ sein!");
                return false;
            }
            MaxSideLength = values[0];
            return true;
        }

        /// <summary>True when at least one triangle of the active model has no side longer than the length.</summary>
        public static bool IsFilterValid(double maxSideLength)
        {
            DtmObject dtm = DtmManager.Instance.ActiveDtm;
            return dtm?.Triangles != null && dtm.Triangles.Values.Any(t =>
                t.Point0.DistanceTo(t.Point1) <= maxSideLength &&
                t.Point1.DistanceTo(t.Point2) <= maxSideLength &&
                t.Point2.DistanceTo(t.Point0) <= maxSideLength);
        }
    }
}
