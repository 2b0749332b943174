namespace BrameFen.CADModels.MainPathCreator.PathWithArcs
{
    /// <summary>
    /// Which points of a shaft the user picks for a new path (chosen in ShaftPointWPF; each gives
    /// a path type: SMP, SMP2_SMP, RAP_RAP, RAP_SMP2_SMP_RAP, RAP_SMP_RAP).
    /// </summary>
    public enum NetworkShaftPoints
    {
        SingleSMP,
        DoubleSMP,
        RAP,
        DoubleSMP_RAP,
        DoubleRAP_SMP
    }
}
