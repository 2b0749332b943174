/*
 * Plain style holders: StyleBase stores a stroke color and size plus a text color and size for the
 * IStyle contract, and PointStyle adds the point draw style.
 */
using Profiler.Enums;
using System.Drawing;

namespace Profiler.Settings
{
    public class StyleBase : IStyle
    {
        public Color Color { get; set; }
        public int Size { get; set; }
        public Color TextColor { get; set; }
        public int TextSize { get; set; }

        public StyleBase(Color color, int size, Color textColor, int textSize)
        {
            this.Color = color;
            this.Size = size;
            this.TextColor = textColor;
            this.TextSize = textSize;
        }
    }

    public class PointStyle : StyleBase
    {
        public PointDrawStyle PointStyleType { get; set; }

        public PointStyle(Color color, int size, Color textColor, int textSize, PointDrawStyle p) : base(color, size, textColor, textSize)
        {
            this.PointStyleType = p;
        }
    }
}
