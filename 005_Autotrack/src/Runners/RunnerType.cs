/*
 * Names three runner kinds: Mouse, Drive and Path.
 */
namespace Autotrack.Runners
{
    public enum RunnerType
    {
        Mouse,
        Drive,
        Path
    }
}
