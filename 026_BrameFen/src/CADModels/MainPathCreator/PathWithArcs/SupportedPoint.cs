namespace BrameFen.CADModels.MainPathCreator.PathWithArcs
{
    /// <summary>
    /// Kind of a point picked for a path: shaft cover (SMP), second shaft point (SMP2), pipe
    /// end (RAP), pipe bend (LHP), pipe arc point (KMP), connection point (AP).
    /// </summary>
    public enum SupportedPoint
    {
        NONE,
        SMP,
        SMP2,
        RAP,
        LHP,
        KMP,
        AP,
        PointSelectionI
    }

    /// <summary>
    /// What the point selection is picking now: a main path point, an LHP or a KMP point.
    /// </summary>
    public enum PointSelectionState
    {
        MainPoint,
        LhpPoint,
        KmpPoint
    }
}
