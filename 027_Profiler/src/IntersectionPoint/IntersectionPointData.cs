/*
 * Plain settable data for an intersection point: its name, display side and the names of the two
 * lines it joins.
 */
using Profiler.Enums;
using Profiler.Construction;
namespace Profiler.IntersectionPoint
{
    public class IntersectionPointData : IActionData
    {
        public virtual string Name { get; set; }
        public virtual DisplaySide Side { get; set; }
        public virtual string FirstLine { get; set; }
        public virtual string SecondLine { get; set; }
    }
}
