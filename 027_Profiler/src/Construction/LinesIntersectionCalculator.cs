/*
 * Declares an empty calculator class with no members or behaviour.
 */
namespace Profiler.Construction {
    public class LinesIntersectionCalculator {
    }
}
