namespace SlopeMarker.Markings.Models
{
    /// <summary>
    /// Which of the two boundary lines in a section.
    /// </summary>
    public enum PathSectionSide
    {
        Left,
        Right
    }
}
