/*
 * Kinds of action, used with the category to choose what Execute does.
 */
namespace Profiler.Enums
{
    public enum ActionType
    {
        ADD,
        EDIT,
        DELETE,
        APPLY,
        REFRESH,
        SELECT,
        SAVE,
        LOAD,
        CLEAR,
        DUPLICATE,
        CREATE
    }
}
