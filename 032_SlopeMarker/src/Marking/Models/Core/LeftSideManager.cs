/*
 * Filters candidate points to those lying on one chosen side of a polyline section. The side is
 * found from the section's direction at a given distance. The normal is flipped unless the section
 * comes from the stored polyline, so both edges of a slope test toward each other.
 */
using SlopeMarker.Marking.Models.PlSections.Core;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Marking.Models.Core;
internal class LeftSideManager : ISideManager
{
    readonly ObjectId leftPolyline;

    public LeftSideManager(ObjectId leftPolyline)
    {
        this.leftPolyline = leftPolyline;
    }

    public List<Point3d> GetValidPoints(IPlSection source, IPlSection other, double sourceDistance, List<Point3d> testPoints)
    {
        var dir = source.GetDirectionAtDistance(sourceDistance).To3d(0);
        // A quarter turn clockwise about Z. For dir (1,0,0) this gives (0,-1,0).
        var leftNorm = dir.RotateBy(-Math.PI / 2, Vector3d.ZAxis);

        if (source.SourceId != leftPolyline) leftNorm = -leftNorm;

        // The sign of this Z marks which side of dir the normal lies on. For the example above,
        // (0,-1,0)×(1,0,0) has Z = 1.
        var baseCross = leftNorm.CrossProduct(dir).Z;

        var validPoints = new List<Point3d>();

        var p = source.GetSlopePointAtDistance(sourceDistance).GetOnZ(0);

        foreach (var pointInSpan in testPoints)
        {
            var vector = p.GetVectorTo(pointInSpan).GetWithZ(0);
            var cross = vector.CrossProduct(dir);

            // A point is kept only if it is on the normal's side. With dir (1,0,0) and normal
            // (0,-1,0), a point 5 below p gives cross Z = 5 and is kept. Points exactly on the
            // direction line give zero and are dropped.
            if ((cross.Z > 0 && baseCross > 0 || (cross.Z < 0 && baseCross < 0)))
            {
                validPoints.Add(pointInSpan);
            }
        }

        return validPoints;
    }
}
