/*
 * Supplies the default element colours, blue for pipes and green for shafts, both replaceable
 * through their setters.
 */
using System.Drawing;

namespace CadPlugin.RenlaTro.CADModels.SewageColors
{
    public class DefaultColor : IColors
    {
        public Autodesk.AutoCAD.Colors.Color PipeColor  { get; set; } = Autodesk.AutoCAD.Colors.Color.FromColor(Color.Blue);

        public Autodesk.AutoCAD.Colors.Color ShaftColor { get; set; } = Autodesk.AutoCAD.Colors.Color.FromColor(Color.Green);

        public DefaultColor()
        {
        }
    }
}
