/*
 * Holds one condition's settings as action data: its name, display side, operation, comparing
 * properties and two point names.
 */
using Profiler.Construction;
using Profiler.Select;
using Profiler.Settings;
using Profiler.Enums;
using Profiler.Actions;

namespace Profiler.Condition
{
    public class ConditionData : IActionData
    {
        public string Name;
        public DisplaySide Side;
        public Operations Operation;
        public ComparingProperties Properties;
        public string FirstPoint;
        public string SecondPoint;
    }
}
