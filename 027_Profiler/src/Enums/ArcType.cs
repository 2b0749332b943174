/*
 * Whether an arc is concave or convex.
 */
namespace Profiler.Enums
{
    public enum ArcType
    {
        CONCAVE,
        CONVEX
    }
}
