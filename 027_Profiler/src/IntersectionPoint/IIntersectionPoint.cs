/*
 * Read-only view of an intersection point defined by two named lines, with its side and ID.
 */
using Profiler.Enums;
using Profiler.Construction;

namespace Profiler.IntersectionPoint
{
    interface IIntersectionPoint
    {
        string Name { get; }

        string FirstLine { get; }

        string SecondLine { get; }

        DisplaySide Side { get; }

        ID MyID { get; }
    }
}
