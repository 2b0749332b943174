/*
 * Section over an ordinary curve read through the transaction wrapper. Distances are the curve's
 * own lengths offset by the start point's distance. Points therefore carry the curve's own Z.
 */
using SlopeMarker.Marking.Models.PlSections;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Marking.Models.PlSections.Core;

internal class PlSection2d<T> : PlSection where T : Curve
{
    public override ObjectId SourceId => pl.Id;

    readonly TransactionWrapper tw;
    readonly T pl;

    /// <summary>
    /// If endPoint lies before startPoint along the curve, TotalDistance comes out negative.
    /// </summary>
    public PlSection2d(TransactionWrapper tw, ObjectId plId, Point3d startPoint, Point3d endPoint, int sectionIndex) : base(sectionIndex, startPoint, endPoint)
    {
        this.tw = tw;
        pl = tw.GetObjectRead<T>(plId)!;

        StartDistance = pl.GetDistAtPoint(startPoint);
        EndDistance = pl.GetDistAtPoint(endPoint);
        TotalDistance = EndDistance - StartDistance;
    }

    public override Point3d GetSlopePointAtDistance(double distance)
    {
        if (distance > TotalDistance)
        {
            throw new PlSectionException($"Distance {distance:0.00} is too big {TotalDistance:0.00} for section index {SectionIndex}");
        }

        // Converts the section-relative distance to a distance along the whole curve. For example,
        // StartDistance 10 and distance 3 read the curve at 13.
        var d = StartDistance + distance;
        return pl.GetPointAtDist(d);
    }

    public override void IntersectWith(
        IPlSection other,
        Point3dCollection collection,
        Intersect intersect = Intersect.OnBothOperands)
    {
        // The other section must be a PlSection2d of the same T, otherwise the cast throws.
        var otherPl = (PlSection2d<T>)other;

        pl.IntersectWith(otherPl.pl, intersect, collection, default, default);
    }


    public override void IntersectWith(
        IPlSection other,
        Plane plane,
        Point3dCollection collection,
        Intersect intersect = Intersect.OnBothOperands)
    {
        var otherPl = (PlSection2d<T>)other;

        pl.IntersectWith(otherPl.pl, intersect, plane, collection, default, default);
    }

    public override void IntersectWith(
        Entity entity,
        Plane plane,
        Point3dCollection collection,
        Intersect intersect = Intersect.OnBothOperands)
    {
        pl.IntersectWith(entity, intersect, collection, default, default);
    }

    /// <summary>
    /// Inverse of GetSlopePointAtDistance: the curve distance minus StartDistance, so the section
    /// start gives 0.
    /// </summary>
    public override double GetSlopeDistanceAtPoint(Point3d point)
    {
        var distance = pl.GetDistAtPoint(point);
        distance -= StartDistance;

        return distance;
    }
}
