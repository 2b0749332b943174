namespace CadPlugin.PositionMaker.Models.CadInterface
{
    /// <summary>
    /// What a position's quantity is measured from: the number of points and circles, the
    /// length of lines and open polylines, or the area of closed polylines.
    /// </summary>
    enum CadObjectGroup
    {
        Count,
        Length,
        Area,
    }
}
