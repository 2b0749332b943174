/*
 * Holds default sizes and name prefixes for pipes and shafts, with a shared instance in Current.
 * ShaftRadius has no storage of its own and is read from and written to ShaftDiameter.
 */
namespace CadPlugin.RenlaTro
{
    public class KsoptDefaults
    {
        public double PipeDiameter { get; set; } = 0.6;
        public double ConnectionPipeDiameter { get; set; } = 0.15;
        public string PipeNamePrefix { get; set; } = "Pipe ";
        public string PipeConnectionPrefix { get; set; } = "Pipe Conn";

        public double ShaftCoverDiameter { get; set; } = 0.6;
        /// <summary>
        /// Setting a radius of 0.4 stores a diameter of 0.8; reading it back gives 0.4.
        /// </summary>
        public double ShaftRadius { get => this.ShaftDiameter / 2.0; set => this.ShaftDiameter = value * 2; }
        public double ShaftDiameter { get; set; } = 1.0;
        public double ShaftTotalDepth { get; set; } = 2.0;
        public double ShaftConeDepth { get; set; } = 0.5;
        public string ShaftNamePrefix { get; set; } = "Shaft";

        // Shared instance
        public static KsoptDefaults Current { get; set; } = new KsoptDefaults();
    }
}
