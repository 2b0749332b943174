/*
 * Carries the settings for one pipe draw: water type, diameter, pressure system, material,
 * pressure, and flags for drawing the pipe and its labels.
 */
namespace SewageUtilities.Pipes.PipeCreate
{
    public class KDrawOptions
    {
        public string PipeMaterial { get; set; }
        public double PipePressure { get; set; }

        public PipeWaterType PipeType { get; set; } = PipeWaterType.REGENWASSER;
        /// <summary>
        /// The default diameter is 300 / 1e3 = 0.3. Below 0.001, createPipe draws plain lines
        /// instead of wide polylines.
        /// </summary>
        public double PipeDiameter { get; set; } = 300 / 1e3;
        public PipePressureSystem PipeSystem { get; set; } = PipePressureSystem.Freispiegelleitung;

        public bool DrawLabels { get; set; } = true;
        public bool DrawPipe { get; set; } = true;



    }
}
