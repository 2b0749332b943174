namespace Profiler.Construction
{
    /// <summary>
    /// Data an action carries (ID, point/line/arc/polyline data, conditions, intersection points).
    /// Readers cast it to the concrete type.
    /// </summary>
    public interface IActionData
    {
    }
}
