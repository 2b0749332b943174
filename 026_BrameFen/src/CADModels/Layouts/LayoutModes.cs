namespace BrameFen.CADModels.Layouts
{
    /// <summary>
    /// How a network is drawn (KSOpt2.DrawType, LayoutModeConverter, DrawingSettings.LayoutDraw).
    /// </summary>
    public enum LayoutModes
    {
        Layout2d,
        Layout3d,
        Layout3dVisual,
        DIN
    }
}
