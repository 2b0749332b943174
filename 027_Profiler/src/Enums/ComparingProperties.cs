/*
 * Properties a condition can compare; height is the only one.
 */
namespace Profiler.Enums
{
    public enum ComparingProperties
    {
        HEIGHT
    }
}
