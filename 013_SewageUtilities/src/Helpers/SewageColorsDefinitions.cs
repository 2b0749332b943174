using Autodesk.AutoCAD.Colors;

namespace SewageUtilities.Helpers
{
    public static class SewageColorsDefinitions
    {
        /// <summary> Plan colour of a water type: rain water blue, foul water red, combined magenta. </summary>
        public static Color GetEntwaesserungsartColor(PipeWaterType type)
        {
            switch (type)
            {
                case PipeWaterType.REGENWASSER: return Color.FromColorIndex(ColorMethod.ByAci, 5);
                case PipeWaterType.SCHMUTZWASSER: return Color.FromColorIndex(ColorMethod.ByAci, 1);
                default: return Color.FromColorIndex(ColorMethod.ByAci, 6);
            }
        }
    }
}
