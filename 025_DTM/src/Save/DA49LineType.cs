namespace DTM.Save
{
    /// <summary>
    /// The line type digit of a REB DA49 record (the fifth character): 1 a boundary, 2 a
    /// breakline; the REB import reads 1 as boundary and any other digit as breakline.
    /// </summary>
    public enum DA49LineType
    {
        Boundary = 1,
        Breakline = 2
    }
}
