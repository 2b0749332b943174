/*
 * A disposable contract that writes the next path point into a ref argument and returns a boolean
 * result.
 */
using System;
using Autodesk.AutoCAD.Geometry;

namespace Autotrack.Models.PathTracking
{
    public interface INextPathPoint : IDisposable
    {
        bool GetNextPoint(Point2d current, ref Point2d next);
    }
}
