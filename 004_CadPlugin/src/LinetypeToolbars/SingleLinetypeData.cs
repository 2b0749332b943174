/*
 * Holds the settings of one linetype stamp: a name, a text size and a LinetypeType pattern. The
 * default instance is named "[Längen-Stempel]" with text size 1. The copy constructor takes the
 * pattern through Clone() instead of sharing the reference. ApplyPattern passes an entity on to
 * that pattern.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace CadPlugin.LinetypeToolbars
{
    public class SingleLinetypeData
    {
        public string Name { get; set; }
        public double TextSize { get; set; }
        public Data.LinetypeType LinetypeType { get; set; }

        public SingleLinetypeData()
        {
            Name = "[Längen-Stempel]";
            TextSize = 1;
            LinetypeType = new Data.LinetypeType();
        }

        public SingleLinetypeData(SingleLinetypeData data)
        {
            Name = data.Name;
            TextSize = data.TextSize;
            LinetypeType = data.LinetypeType.Clone();
        }

        public void ApplyPattern(Entity h)
        {
            LinetypeType.ApplyPattern(h);
        }
    }
}
