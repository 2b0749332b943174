/*
 * Colors and sizes for drawing a shape and its text; IDrawer takes one per call.
 */
using System.Drawing;
using Profiler.Enums;

namespace Profiler.Settings
{
    public interface IStyle
    {
        Color Color { get; set; }

        int Size { get; set; }

        Color TextColor { get; set; }

        int TextSize { get; set; }
    }
}
