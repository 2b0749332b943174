/*
 * Side of the display an object belongs to: left, right or middle.
 */
namespace Profiler.Enums
{
    public enum DisplaySide
    {
        LEFT,
        RIGHT,
        MIDDLE
    }
}
