namespace ProgramInfo
{
    /// <summary>
    /// Underlying values follow declaration order: AUTOCAD is 0, BRICSCAD 1.
    /// </summary>
    public enum ProgramVendor
    {
        AUTOCAD,
        BRICSCAD
    }
}
