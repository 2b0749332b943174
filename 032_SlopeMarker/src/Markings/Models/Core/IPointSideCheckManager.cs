/*
 * Declares a filter for points based on a distance along the source.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Markings.Models.Core
{
    interface IPointSideCheckManager
    {
        List<Point3d> GetValidPoints(double sourceDistance, List<Point3d> testPoints);
    }
}
