namespace SlopeMarker.Markings.Models
{
    /// <summary>
    /// Whether the slope is a cut or a fill.
    /// </summary>
    enum CutFill
    {
        Cut,
        Fill
    }
}
