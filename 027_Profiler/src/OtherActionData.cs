/*
 * Wraps one value of any type so it can travel as IActionData.
 */
using Profiler.Construction;

namespace Profiler
{
    internal class OtherActionData<T> : IActionData
    {
        internal T value;
        internal OtherActionData(T value)
        {
            this.value = value;
        }
    }
}
