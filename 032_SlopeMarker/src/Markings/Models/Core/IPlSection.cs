/*
 * Declares a disposable piece of a source polyline. It has an index, a 2D extent, Z bounds, and
 * start and end distances. It converts between distances and points, reports direction, and
 * intersects with other sections or entities.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Markings.Models.Core
{
    interface IPlSection : IDisposable
    {
        ObjectId SourceId { get; }

        /// <summary>
        /// In PlSection these bounds come from the two endpoints only.
        /// </summary>
        Extents2d Extents { get; }

        double MinZ { get; }
        double MaxZ { get; }

        double TotalDistance { get; }

        int SectionIndex { get; }

        double StartDistance { get; }

        double EndDistance { get; }

        Point3d GetSlopePointAtDistance(double distance);

        double GetSlopeDistanceAtPoint(Point3d point);

        void IntersectWith(IPlSection other, Point3dCollection collection, Intersect intersect = Intersect.OnBothOperands);

        void IntersectWith(IPlSection other, Plane plane, Point3dCollection collection, Intersect intersect = Intersect.OnBothOperands);

        void IntersectWith(Entity entity, Plane plane, Point3dCollection collection, Intersect intersect = Intersect.OnBothOperands);

        Vector2d GetDirectionAtPoint(Point3d pt);

        Vector2d GetDirectionAtDistance(double distance);
    }
}
