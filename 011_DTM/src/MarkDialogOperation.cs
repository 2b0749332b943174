namespace DTM
{
    /// <summary>The marking chosen in the marking dialog.</summary>
    public enum MarkDialogOperation
    {
        None,
        PointNumbering,
        FaceNumbering,
        MarkPoint,
        MarkLine,
        TriangleSideLength,
        TriangleArea,
        TriangleSlopeText,
        TriangleSlopeColor,
        TriangleMiddleHeight
    }
}
