/*
 * Process-wide pipe and shaft defaults, sizes and name prefixes, reached through the static,
 * replaceable Current instance.
 */
namespace BrameFen
{
    public class KsoptDefaults
    {
        public static KsoptDefaults Current { get; set; } = new KsoptDefaults();

        public double PipeDiameter { get; set; } = 0.6;
        public double ConnectionPipeDiameter { get; set; } = 0.15;
        public string PipeNamePrefix { get; set; } = "Pipe ";
        public string PipeConnectionPrefix { get; set; } = "Pipe Conn";

        public double ShaftCoverDiameter { get; set; } = 0.6;
        public double ShaftDiameter { get; set; } = 1;
        /// <summary>
        /// Derived, not stored: setting 0.75 makes ShaftDiameter 1.5, and reading then returns 1.5
        /// / 2 = 0.75.
        /// </summary>
        public double ShaftRadius { get => ShaftDiameter / 2; set => ShaftDiameter = value * 2; }
        public double ShaftTotalDepth { get; set; } = 2;
        public double ShaftConeDepth { get; set; } = 0.5;
        public string ShaftNamePrefix { get; set; } = "Shaft";
    }
}
