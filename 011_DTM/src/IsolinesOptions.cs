using System;
using System.Windows.Forms;
using DTM.Draw;

namespace DTM
{
    /// <summary>Options of the contour lines: their interval and every how many a main line is.</summary>
    public class IsolinesOptions : OptionsForm
    {
        private readonly TextBox _interval;
        private readonly TextBox _mainInterval;

        public IsolinesOptions() : base("Höhenschichten")
        {
            _interval = AddField("Abstand", DoubleHelper.ToStringInvariant(IsolinesDraw.Interval, "0.###"));
            // An int, so no decimal separator can appear, unlike the interval field.
            _mainInterval = AddField("Hauptlinie jede", IsolinesDraw.MainInterval.ToString());
            AddOkCancel();
        }

        protected override bool Apply()
        {
            if (!TryRead(new[] { (_interval, "Abstand"), (_mainInterval, "Hauptlinie") }, out double[] values))
                return false;
            // The interval must be above 0; the main line count must be a whole number of 0 or
            // more: 5 passes, 2.5 and -1 are rejected. The % 1 test catches fractions.
            if (values[0] <= 0 || values[1] < 0 || values[1] % 1 != 0)
            {
                MessageBox.Show("Abstand muss größer als 0 sein, Hauptlinie eine ganze Zahl!");
                return false;
            }
            IsolinesDraw.Interval = values[0];
            // The cast drops nothing, as fractions were rejected above.
            IsolinesDraw.MainInterval = (int)values[1];
            return true;
        }
    }
}
