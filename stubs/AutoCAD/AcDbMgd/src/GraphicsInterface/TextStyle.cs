// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's GraphicsInterface.TextStyle: font settings and the extents of a text in them,
// estimated as the DatabaseServices texts do (0.6 × size per character × XScale wide, one size high;
// the oblique angle widens the box by size × tan(angle)).
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public class TextStyle : RXObject
    {
        public string FileName { get; set; } = "";
        public string BigFontFileName { get; set; } = "";
        public double TextSize { get; set; } = 1.0;
        public double XScale { get; set; } = 1.0;
        public double ObliquingAngle { get; set; }

        /// <summary>Loads the style's fonts; 0 when they load (the stand-in has no font files to miss).</summary>
        public byte LoadStyleRec => 0;

        public Extents2d ExtentsBox(string text, bool bigFontFlag, bool penups, WorldDraw worldDraw)
        {
            int chars = (text ?? "").Length;
            double width = chars * TextSize * 0.6 * XScale + Math.Abs(TextSize * Math.Tan(ObliquingAngle));
            return new Extents2d(0, 0, width, chars == 0 ? 0 : TextSize);
        }
    }
}
