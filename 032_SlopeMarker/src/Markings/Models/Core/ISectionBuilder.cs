/*
 * Declares builders of path sections from a pair of polylines, with one overload each for 2D,
 * lightweight and 3D polylines.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.Markings.Models.Core
{
    interface ISectionBuilder
    {
        List<PathSection> Execute(TransactionMediator entitiesManager, Polyline2d c1, Polyline2d c2);
        List<PathSection> Execute(TransactionMediator entitiesManager, Polyline c1, Polyline c2);
        List<PathSection> Execute(TransactionMediator entitiesManager, Polyline3d c1, Polyline3d c2);
    }
}
