/*
 * Declares a filter that reduces test points to those accepted for a source section, another
 * section and a distance along the source.
 */
using SlopeMarker.Marking.Models.PlSections.Core;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Marking.Models.Core
{
    interface ISideManager
    {
        List<Point3d> GetValidPoints(IPlSection source, IPlSection other, double sourceDistance, List<Point3d> testPoints);
    }
}
