namespace DTM
{
    /// <summary>How a terrain model is drawn (the items of the DTM dialog's draw list, in order).</summary>
    public enum DrawType
    {
        None,
        Lines,
        Faces,
        PolyFaceMesh,
        SubDMesh,
        ConvexHull,
        Grid,
        Isolines
    }
}
