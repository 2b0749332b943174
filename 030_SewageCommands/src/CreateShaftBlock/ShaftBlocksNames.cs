using System.Collections.Generic;

namespace SewageCommands.CreateShaftBlock
{
    /// <summary>
    /// The blocks of one shaft: the survey point blocks (cover DMP, pipe in RAP-E, pipe out RAP-A,
    /// bottom SMP), the shaft block to insert and the Bauwerk block, and the shaft diameter (m).
    /// Set before the dialog they are its presets; ShaftForm.ShaftBlocks returns the choice.
    /// </summary>
    public class ShaftBlocksNames
    {
        public ShaftBlockSettings Cover { get; set; }
        public ShaftBlockSettings PipeIn { get; set; }
        public ShaftBlockSettings PipeOut { get; set; }
        public ShaftBlockSettings ShaftBlock { get; set; }
        public ShaftBlockSettings Bauwerk { get; set; }
        public ShaftBlockSettings SMP { get; set; }
        public bool UseBauwerk { get; set; }

        /// <summary> Shaft diameters offered, in metres. </summary>
        public List<double> Diameters { get; set; } = new List<double> { 0.8, 1.0, 1.2, 1.5, 2.0, 2.5 };
        public double SelectedDiameter { get; set; } = 1.0;
    }
}
