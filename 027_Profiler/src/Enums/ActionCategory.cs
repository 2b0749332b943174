/*
 * Categories of actions; ActionPoint and ActionPolyline branch on them within a type, while
 * ActionSelect dispatches on the category alone and ignores the action type.
 */
namespace Profiler.Enums
{
    public enum ActionCategory
    {
        MASTER,
        LINE,
        ARC,
        CONDITION,
        INTERSECTION_POINT,
        ALL_INTERSECTION_POINTS,
        SINGLE,
        MULTIPLE,
        CONDITIONS_SELECTION,
        INTERSECTION_POINT_SELECTION,
        LEVELLINES,
        CONSTRUCTION,
        GROUNDLEVEL,
        HUMUSLINE,
        CROWN_OF_THE_ROAD,
        CUT_AND_FILL,
        FILE_066,
        POINT,
        MIDDLE_POINT,
        POLYLINE,
        ALL_POLYLINES,
        LOAD_PROJECT,
        APPLY,
        CLEAR_STATION
    }
}
