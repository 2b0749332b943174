/*
 * Represents a section of a 2d curve of type T by its start and end distances along the curve. It
 * converts between distances measured from the section start and points on the curve. The curve is
 * read again through the transaction mediator on each use.
 */
using SlopeMarker.Markings.Models.Core;
using SlopeMarker.Markings.Models.PlSections.Core;
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Markings.Models.PlSections
{
    internal class PlSection2d<T> : PlSection where T : Curve
    {
        /// <summary>
        /// The curve is fetched through the mediator on every access. Every member that uses it,
        /// the constructor included, must run while a transaction token is active.
        /// </summary>
        private T pl => transactionManager.GetRead<T>(SourceId);
        private TransactionMediator transactionManager;

        public PlSection2d(TransactionMediator transactionManager, ObjectId sourceId, Point3d startPoint, Point3d endPoint, int sectionIndex)
            : base(sectionIndex, startPoint, endPoint)
        {
            this.transactionManager = transactionManager;
            SourceId = sourceId;

            StartDistance = pl.GetDistAtPoint(startPoint);

            // Within 0.0001 of the curve's end point, the end distance is taken as the full curve
            // length from EndParam instead of projecting the point. Example: a curve 100 long with
            // the start at distance 20 and the end at its end gives TotalDistance 80.
            if (endPoint.DistanceTo(pl.EndPoint) < 0.0001)
                EndDistance = pl.GetDistanceAtParameter(pl.EndParam);
            else
                EndDistance = pl.GetDistAtPoint(endPoint);

            TotalDistance = EndDistance - StartDistance;
        }

        public override Point3d GetSlopePointAtDistance(double distance)
        {
            if (distance > TotalDistance)
            {
                throw new Exceptions.PlSectionException($"Distance {distance:0.00} is too big {TotalDistance:0.00} for section index {SectionIndex}");
            }

            // The distance is relative to the section start. With StartDistance 20, a distance of
            // 30 returns the point 50 along the curve.
            double currentDistance = StartDistance + distance;
            return pl.GetPointAtDist(currentDistance);
        }

        public override void IntersectWith(IPlSection other, Point3dCollection collection, Intersect intersect)
        {
            // The other section must also be a PlSection2d<T>; otherwise the cast throws
            // InvalidCastException.
            var o = (PlSection2d<T>)other;
            pl.IntersectWith(o.pl, intersect, collection, IntPtr.Zero, IntPtr.Zero);
        }

        public override void IntersectWith(IPlSection other, Plane plane, Point3dCollection collection, Intersect intersect)
        {
            var o = (PlSection2d<T>)other;
            pl.IntersectWith(o.pl, intersect, plane, collection, IntPtr.Zero, IntPtr.Zero);
        }

        public override void IntersectWith(Entity entity, Plane plane, Point3dCollection collection, Intersect intersect)
        {
            pl.IntersectWith(entity, intersect, collection, IntPtr.Zero, IntPtr.Zero);
        }

        public override double GetSlopeDistanceAtPoint(Point3d point)
        {
            double distance = pl.GetDistAtPoint(point);
            distance -= StartDistance;
            return distance;
        }

    }
}
