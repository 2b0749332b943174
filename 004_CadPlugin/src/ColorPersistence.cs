using System;
using System.Drawing;

namespace CadPlugin
{
    /// <summary>
    /// A colour the toolbars keep in their settings (System.Drawing.Color does not serialize to XML).
    /// </summary>
    [Serializable]
    public class ColorPersistence
    {
        public int R { get; set; }
        public int G { get; set; }
        public int B { get; set; }

        public ColorPersistence()
        {
        }

        public ColorPersistence(Color c)
        {
            R = c.R;
            G = c.G;
            B = c.B;
        }

        public Color ToColor()
        {
            return Color.FromArgb(R, G, B);
        }
    }
}
