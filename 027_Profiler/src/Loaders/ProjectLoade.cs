/*
 * Subclass of ConstructionLoader that adds nothing to it.
 */
namespace Profiler.Loaders
{
    public class ProjectLoade : ConstructionLoader
    {
    }
}
