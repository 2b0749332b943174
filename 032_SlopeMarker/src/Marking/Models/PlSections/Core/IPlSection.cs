/*
 * Declares a disposable piece of a source polyline, identified by its ObjectId and index. It can
 * convert between a distance along the piece and a point on it, and it reports the 2D direction at
 * a point or distance. It can also intersect itself with another section or an entity, either
 * directly or through a projection plane.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Marking.Models.PlSections.Core
{
    interface IPlSection : IDisposable
    {
        ObjectId SourceId { get; }

        double TotalDistance { get; }

        int SectionIndex { get; }

        Point3d GetSlopePointAtDistance(double distance);

        double GetSlopeDistanceAtPoint(Point3d point);

        void IntersectWith(IPlSection other, Point3dCollection collection, Intersect intersect = Intersect.OnBothOperands);

        void IntersectWith(IPlSection other, Plane plane, Point3dCollection collection, Intersect intersect = Intersect.OnBothOperands);

        void IntersectWith(Entity entity, Plane plane, Point3dCollection collection, Intersect intersect = Intersect.OnBothOperands);

        Vector2d GetDirectionAtPoint(Point3d pt);

        Vector2d GetDirectionAtDistance(double distance);
    }
}
