/*
 * Section over a 3d polyline. Distances are measured on a flat projection of it, and heights are
 * read back from the 3d line. The constructor builds a Z=0 copy of the vertices as a 2d polyline
 * and wraps it in a PlSection2d, which owns all distance arithmetic. To get a real point, a
 * vertical probe line is placed through the projected point and intersected with the 3d polyline.
 * Exactly one hit is required. Dispose erases the probe line and the projected polyline, so it
 * must be called once the section is no longer needed.
 */
using SlopeMarker.Marking.Models.PlSections.Core;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Marking.Models.PlSections.Core;

internal class PlSection3dIntersection : PlSection
{
    private TransactionWrapper tw;
    private Polyline3d pl;
    private PlSection2d<Polyline> section2d;

    /// <summary>
    /// Probe line and result collection are reused by every point lookup rather than created per
    /// call.
    /// </summary>
    private Point3dCollection tempCollection = new();
    private Line tempLine;

    public override ObjectId SourceId => pl.Id;

    public PlSection3dIntersection(TransactionWrapper tw, ObjectId plId, Point3d startPoint, Point3d endPoint, int sectionIndex) : base(sectionIndex, startPoint, endPoint)
    {
        this.tw = tw;
        pl = tw.GetObjectRead<Polyline3d>(plId)!;
        Create2dProjection();
        tempLine = tw.CreateEntity<Line>();
    }

    private void Create2dProjection()
    {
        var points = pl.GetPoints(tw);
        var polyline = tw.CreateEntity<Polyline>();
        polyline.AddPoints(points.Select(x => x.To2d()).ToArray());

        // Both ends are flattened so they lie on the projected polyline before distances are
        // taken.
        var p1 = StartPoint.GetOnZ(0);
        var p2 = EndPoint.GetOnZ(0);

        var sd = polyline.GetDistAtPoint(p1);
        var ed = polyline.GetDistAtPoint(p2);

        section2d = new PlSection2d<Polyline>(tw, polyline.Id, p1, p2, SectionIndex);

        // Distances are copied from the projection, so every distance of this section is a
        // horizontal length.
        StartDistance = section2d.StartDistance;
        EndDistance = section2d.EndDistance;
        TotalDistance = section2d.TotalDistance;
    }

    public override Point3d GetSlopePointAtDistance(double distance)
    {
        var p = section2d.GetSlopePointAtDistance(distance);


        // A unit segment pointing up. ExtendThis below lets it reach the 3d polyline at any
        // height.
        tempLine.StartPoint = p;
        tempLine.EndPoint = p.Add(Vector3d.ZAxis);

        tempCollection.Clear();

        tempLine.IntersectWith(pl, Intersect.ExtendThis, tempCollection, default, default);

        // No hit means the projected point has no matching spot on the 3d polyline.
        if (tempCollection.Count == 0)
        {
            var message = $"Intersection 3d not found (relation 2d-3d not exists). Distance2d {distance:0.00}, section {SectionIndex}";
            throw new IntersectionException(message);
        }

        var pts = tempCollection.Cast<Point3d>().ToList();
        // More than one hit, for example where the 3d polyline has a vertical segment, leaves the
        // height ambiguous and is rejected.
        if (tempCollection.Count > 1)
        {
            var message2 = $"Found {tempCollection.Count} intersection points, where it should be only 1.";
            message2 += $"Distance2d {distance:0.00}, section {SectionIndex}. ";

            message2 += $"Points " + string.Join("", pts.Select(x => $"({x.X:0.00}, {x.Y:0.00}, {x.Z:0.00})"));

            throw new IntersectionException(message2);
        }

        return pts.First();
    }

    public override void IntersectWith(
        IPlSection other,
        Point3dCollection collection,
        Intersect intersect = Intersect.OnBothOperands)
    {
        // The other section must also be a PlSection3dIntersection.
        var otherPl = (PlSection3dIntersection)other;
        pl.IntersectWith(otherPl.pl, intersect, collection, default, default);
    }

    public override void IntersectWith(
        IPlSection other,
        Plane plane,
        Point3dCollection collection,
        Intersect intersect = Intersect.OnBothOperands)
    {
        var otherPl = (PlSection3dIntersection)other;
        pl.IntersectWith(otherPl.pl, intersect, plane, collection, default, default);
    }

    public override void IntersectWith(
        Entity entity,
        Plane plane,
        Point3dCollection collection,
        Intersect intersect = Intersect.OnBothOperands)
    {
        pl.IntersectWith(entity, intersect, plane, collection, default, default);
    }

    public override double GetSlopeDistanceAtPoint(Point3d point)
    {
        // The point is flattened first, because distances live on the Z=0 projection.
        return section2d.GetSlopeDistanceAtPoint(point.GetOnZ(0));
    }

    /// <summary>
    /// After this call, the nulled fields make any further point or distance lookup throw.
    /// </summary>
    public override void Dispose()
    {
        tempLine.Erase();
        tw.GetObjectWrite<Entity>(section2d.SourceId).Erase();

        tempLine = null;
        section2d = null;
    }
}
