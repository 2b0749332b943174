namespace Autotrack.Models
{
    public class Speed
    {
        public double Value { get; }
        public SpeedUnit Unit { get; }

        public Speed(double value, SpeedUnit unit)
        {
            Value = value;
            Unit = unit;
        }

        /// <summary>
        /// Any unit other than Kmh is taken as m/s. 36 km/h gives 10 m/s.
        /// </summary>
        public double SpeedMS => Unit == SpeedUnit.Kmh ? Value / 3.6 : Value;
        public double SpeedKmh => SpeedMS * 3.6;

        /// <summary>
        /// Below this speed (m/s) the vehicle counts as standing.
        /// </summary>
        public static double SmallChange { get; } = 0.001;
        /// <summary>
        /// Abs, so driving backwards also counts as moving.
        /// </summary>
        public bool IsMoving => System.Math.Abs(SpeedMS) > SmallChange;
    }
}
