/*
 * Declares PointComparer, a class with no members.
 */
using Profiler.Construction;
using Format066Holder;
using Profiler.Enums;

namespace Profiler.IntersectionPoint
{
    public class PointComparer
    {
    }
}
