/*
 * The three ways stations can be selected: master, single or multiple.
 */
namespace Profiler.Enums
{
    public enum SelectionOptions
    {
        MASTER,
        SINGLE,
        MULTIPLE
    }
}
