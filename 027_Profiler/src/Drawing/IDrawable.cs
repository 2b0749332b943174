/*
 * Objects that draw themselves through an IDrawer; DrawDestination names three targets.
 */
using Profiler.Enums;

namespace Profiler.Drawing
{
    enum DrawDestination
    {
        SELECTION,
        CONSTRUCTION,
        SCALE
    }

    public interface IDrawable
    {
        void Draw(IDrawer drawer);
    }
}
