/*
 * Read-only view of a condition: its name and side, compared property, operation and two point
 * names.
 */
using Profiler.Enums;

namespace Profiler.Condition
{
    interface IConditionData
    {
        string Name { get; }

        DisplaySide Side { get; }

        Enums.Operations Operation { get; }

        ComparingProperties Properties { get; }

        string FirstPoint { get; }

        string SecondPoint { get; }
    }
}
