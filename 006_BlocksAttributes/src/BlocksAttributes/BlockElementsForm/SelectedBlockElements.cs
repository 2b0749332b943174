namespace BlocksAttributes.BlockElementsForm
{
    /// <summary>
    /// The parts of a label to create. A new instance means all parts ("Alle"), padding 0.5 of the
    /// text height and the attributes left where they are.
    /// </summary>
    public class SelectedBlockElements
    {
        public bool Box { get; set; } = true;
        public bool Hatch { get; set; } = true;
        public bool Leader { get; set; } = true;

        /// <summary> Moves the attributes next to the insertion point, shifted by OffsetX/OffsetY. </summary>
        public bool SetPosition { get; set; } = false;

        /// <summary> Frame distance from the texts, as a fraction of the text height. </summary>
        public double Padding { get; set; } = 0.5;
        public double OffsetX { get; set; } = 0;
        public double OffsetY { get; set; } = 0;
    }
}
