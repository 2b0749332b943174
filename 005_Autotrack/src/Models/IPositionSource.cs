/*
 * Declares a source that gives a point for a given vehicle and exposes an offset vector.
 */
using Autodesk.AutoCAD.Geometry;

namespace Autotrack.Models
{
    public interface IPositionSource
    {
        Point2d GetPosition(Vehicle vh);
        Vector2d Offset { get; }
    }
}
