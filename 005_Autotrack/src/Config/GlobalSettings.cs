using Autotrack.Config.Global;
using Autotrack.Models;

namespace Autotrack
{
    /// <summary>
    /// Settings of one 123TRACK session (a singleton of myPlugin.DI): layers, fill, colours, step
    /// lengths, view tracking and the diagnose switches.
    /// </summary>
    public class GlobalSettings
    {
        public bool DIAGNOSE_ON { get; set; }
        public bool DIAGNOSE_EXPORT { get; set; }

        public LayerSettings Layers { get; set; } = new LayerSettings();
        public VehicleFillType FillType { get; set; } = VehicleFillType.SolidHatch;
        public ColorSettings ColorSettings { get; } = new ColorSettings();

        /// <summary>
        /// The view follows the vehicle while driving / while stepping through the history.
        /// </summary>
        public bool TrackVehiclePosition { get; set; } = true;
        public bool TrackVehiclePositionHistory { get; set; } = true;
        public bool IsDriving { get; set; }
        /// <summary>
        /// The dashboard draws the lines from the wheels to the turn centre (pivot lines).
        /// </summary>
        public bool DrawAckermannLines { get; set; } = true;

        public MovePrecision Precision { get; set; } = MovePrecision.StandardPrecision;

        /// <summary>
        /// Longest single move step (m) at the chosen precision.
        /// </summary>
        public double CurrentMaxStep => PrecisionStep(Precision);

        public double PrecisionStep(MovePrecision precision)
        {
            switch (precision)
            {
                case MovePrecision.VeryHighPrecision: return 0.01;
                case MovePrecision.HighPrecision: return 0.05;
                case MovePrecision.StandardPrecision: return 0.1;
                default: return 0.5;
            }
        }
    }
}
