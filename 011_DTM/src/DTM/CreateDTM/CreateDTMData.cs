namespace DTM.DTM.CreateDTM
{
    /// <summary>Which height the delta horizon of a mass calculation is aligned to.</summary>
    public enum AlignmentPosition
    {
        TopMax,
        TopMin,
        BottomMax,
        BottomMin
    }

    /// <summary>The mass dialog's choices for the delta horizons (top and/or bottom) to create.</summary>
    public class CreateDTMData
    {
        public bool DrawTop { get; set; }
        public bool DrawBottom { get; set; }
        public AlignmentPosition AlignmentPosition { get; set; }
        public double AlignmentHeight { get; set; }

        /// <summary>True when a top or a bottom horizon is to be drawn.</summary>
        public bool IsDrawn => DrawTop || DrawBottom;
    }
}
