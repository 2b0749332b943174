/*
 * Implementers raise CursorMoved with the cursor position as a 3D point.
 */
using System;
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.Common
{
    public interface ICursorScreenMovement
    {
        event Action<Point3d> CursorMoved;
    }
}
