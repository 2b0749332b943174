/*
 * Shapes a point can be drawn as: X, plus or circle.
 */
namespace Profiler.Enums
{
    public enum PointDrawStyle
    {
        X,
        PLUS,
        CIRCLE
    }
}
