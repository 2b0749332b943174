/*
 * Base class for a stretch of a source curve between two points. Positions are measured as
 * distances from the stretch's start. Subclasses supply point lookup, distance lookup and
 * intersection. The base class derives a horizontal direction at any distance by sampling two
 * nearby points.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Marking.Models.PlSections.Core;

/// <summary>
/// Thrown by the 3d section when a vertical probe does not meet its polyline exactly once.
/// </summary>
internal class IntersectionException : Exception
{
    public IntersectionException(string message) : base(message) { }
}

internal abstract class PlSection : IPlSection, IDisposable
{
    /// <summary>
    /// Id of source polyline.
    /// </summary>
    public abstract ObjectId SourceId { get; }

    /// <summary>
    /// Get 3d point with real slope value (Z).
    /// </summary>
    public abstract Point3d GetSlopePointAtDistance(double distance);
    public abstract void IntersectWith(IPlSection other, Point3dCollection collection, Intersect intersect = Intersect.OnBothOperands);
    public abstract void IntersectWith(IPlSection other, Plane plane, Point3dCollection collection, Intersect intersect = Intersect.OnBothOperands);
    public abstract void IntersectWith(Entity entity, Plane plane, Point3dCollection collection, Intersect intersect = Intersect.OnBothOperands);
    public abstract double GetSlopeDistanceAtPoint(Point3d point);

    public double StartDistance { get; protected set; }
    public double EndDistance { get; protected set; }

    public int SectionIndex { get; set; }
    public double TotalDistance { get; protected set; }

    protected Point3d StartPoint { get; }
    protected Point3d EndPoint { get; }

    /// <summary>
    /// Subclasses set StartDistance, EndDistance and TotalDistance themselves, since only they can
    /// measure along their curve.
    /// </summary>
    protected PlSection(int index, Point3d startPoint, Point3d endPoint)
    {
        SectionIndex = index;
        StartPoint = startPoint;
        EndPoint = endPoint;
    }

    /// <summary>
    /// Maps the point to a distance along the section, then reuses the distance-based direction.
    /// </summary>
    public Vector2d GetDirectionAtPoint(Point3d pt)
    {
        var distance = GetSlopeDistanceAtPoint(pt);
        return GetDirectionAtDistance(distance);
    }

    /// <summary>
    /// Returns the unit XY direction between the point at distance and one 0.010 further. Negative
    /// distances are not checked here.
    /// </summary>
    public Vector2d GetDirectionAtDistance(double distance)
    {
        if (distance > TotalDistance)
        {
            throw new PlSectionException($"Distance of {distance:0.000} is larger than section's {SectionIndex} length {TotalDistance:0.000}");
        }

        var smallDistance = 0.010;
        // Near the end the sample pair is shifted back so the second point stays in range. With
        // TotalDistance 5 and distance 4.995, the points at 4.985 and 4.995 are used.
        if (distance + smallDistance > TotalDistance)
        {
            distance -= smallDistance;
        }

        var p1 = GetSlopePointAtDistance(distance);
        var p2 = GetSlopePointAtDistance(distance + smallDistance);

        // Z is dropped, so the direction is purely horizontal.
        return p1.GetAs2d().GetVectorTo(p2.GetAs2d()).GetNormal();
    }

    public virtual void Dispose()
    {
    }
}
