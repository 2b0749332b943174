/*
 * One value for each window of the program, from the main form to the loading window.
 */
namespace Profiler.Enums
{
    public enum AllForms
    {
        MainForm,
        ConstructionLoader,
        CutAndFill,
        NewPoint,
        NewLine,
        NewArc,
        NewPolyline,
        NewCondition,
        NewIntersectionPoint,
        ProjectImport,
        Selection,
        ConstructionExplorer,
        Settings,
        LoadingWindow,
    }
}
