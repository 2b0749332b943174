using Autodesk.AutoCAD.Colors;

namespace DTM
{
    /// <summary>Colours of the mass calculation's info panel: its frames and its texts.</summary>
    public static class DTMColors
    {
        public static readonly Color Entity = Color.FromColorIndex(ColorMethod.ByAci, 7);
        public static readonly Color Text = Color.FromColorIndex(ColorMethod.ByAci, 7);
    }
}
