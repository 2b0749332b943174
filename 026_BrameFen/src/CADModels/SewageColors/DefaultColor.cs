/*
 * Default entity colours: blue for pipes and green for shafts, both replaceable through the
 * setters.
 */
using Autodesk.AutoCAD.Colors;

namespace BrameFen.CADModels.SewageColors
{
    public class DefaultColor : IColors
    {
        public Color PipeColor { get; set; } = Color.FromColor(System.Drawing.Color.Blue);
        public Color ShaftColor { get; set; } = Color.FromColor(System.Drawing.Color.Green);
    }
}
