namespace BrameFen.CADModels.LSection
{
    /// <summary>
    /// The sewage rows of a longitudinal section (RowDimensions: one SingleSewageRow each).
    /// </summary>
    public enum SewageRowType
    {
        ShaftName,
        Depth,
        SMP,
        PipeLength2d,
        PipeData,
        PipeSlope,
        RAP
    }

    /// <summary>
    /// What LSVisualAdjust did with the entities added to a section: all kept, some cut at its
    /// frame, or some dropped (CreatedObjectsIdsList.AddRangeAdjusted).
    /// </summary>
    public enum AdjustingResult
    {
        AllIncluded,
        Intersected,
        AllDiscarded
    }
}
