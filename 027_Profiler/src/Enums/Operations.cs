/*
 * Comparison operations a condition can apply between two values.
 */
namespace Profiler.Enums
{
    public enum Operations
    {
        GREATER,
        LESS,
        GREATER_EQUAL,
        EQUAL,
        LESS_EQUAL,
        NOT_EQUAL
    }
}
