/*
 * A polyline as an ordered list of object IDs, with a level, drawing flags and its own ID.
 */
using System.Collections.Generic;

namespace Profiler.Construction
{
    public interface IPolylineData : IActionData
    {
        string Name { get; }

        int Level { get; }

        List<ID> Objects { get; }

        bool Drawed { get; }

        bool Label { get; }

        ID MyId { get; }
    }
}
