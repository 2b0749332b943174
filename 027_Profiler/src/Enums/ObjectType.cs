/*
 * Kinds of construction objects, from points to intersection points.
 */
namespace Profiler.Enums
{
    public enum ObjectType
    {
        POINT,
        LINE,
        ARC,
        POLYLINE,
        CONDITION,
        INTERSECTIONPOINT
    }
}
