/*
 * Drawing surface used by IDrawable objects: points, lines and strings at given coordinates with a
 * style, each in two overloads, one of which also takes the display side.
 */
using Profiler.Settings;
using Profiler.Enums;

namespace Profiler.Drawing
{
    public interface IDrawer
    {
        void DrawPoint(double x, double y, IStyle style);

        void DrawLine(double x1, double y1, double x2, double y2, IStyle style);

        void DrawString(double x, double y, string s, IStyle style);

        void DrawPoint(double x, double y, IStyle style, DisplaySide side);

        void DrawLine(double x1, double y1, double x2, double y2, IStyle style, DisplaySide side);

        void DrawString(double x, double y, string s, IStyle style, DisplaySide side);
    }
}
