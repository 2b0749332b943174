/*
 * Represents a section of a 3d polyline by measuring distances on a 2d projection and recovering
 * 3d points by vertical intersection. The constructor copies the 3d polyline's points into a new
 * 2d Polyline and wraps it in a PlSection2d, which supplies the start, end and total distances. A
 * single temporary line is reused for point lookups. Dispose erases both helper entities, so the
 * projection lives only as long as this section.
 */
using SlopeMarker.Markings.Exceptions;
using SlopeMarker.Markings.Models.Core;
using SlopeMarker.Markings.Models.PlSections.Core;
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Markings.Models.PlSections
{
    internal class PlSection3dIntersection : PlSection
    {
        private Polyline3d pl => transactionManager.GetRead<Polyline3d>(SourceId);
        private PlSection2d<Polyline> section2d;

        private TransactionMediator transactionManager;

        private TransactionWrapper tw => transactionManager.Transaction;

        /// <summary>
        /// The line is created once and moved on each lookup, so no new entity is made per call.
        /// tempCollection is reused the same way and cleared before each use.
        /// </summary>
        private Line tempLine;
        Point3dCollection tempCollection = new Point3dCollection();

        public PlSection3dIntersection(TransactionMediator transactionManager, ObjectId sourceId, Point3d startPoint, Point3d endPoint, int sectionIndex)
            : base(sectionIndex, startPoint, endPoint)
        {
            this.transactionManager = transactionManager;
            SourceId = sourceId;
            // The projection is built first because the base distances come from it. Both creation
            // steps need an active transaction token.
            Create2dProjection();
            tempLine = tw.CreateEntity<Line>();
        }

        private void Create2dProjection()
        {
            var points = pl.GetPoints(tw);
            var projection = tw.CreateEntity<Polyline>();
            projection.AddPoints(points.Select(x => x.To2d()).ToArray());
            var stPt = StartPoint.GetOnZ();
            var endPt = EndPoint.GetOnZ();
            var stDst = projection.GetDistAtPoint(stPt);
            var endDst = projection.GetDistAtPoint(endPt);
            section2d = new PlSection2d<Polyline>(transactionManager, projection.Id, stPt, endPt, SectionIndex);
            StartDistance = section2d.StartDistance;
            EndDistance = section2d.EndDistance;
            TotalDistance = section2d.TotalDistance;
        }

        public override Point3d GetSlopePointAtDistance(double distance)
        {
            // Finds the 2d point at the distance on the projection and places a unit vertical line
            // there. That line, extended (ExtendThis), is intersected with the 3d polyline, and
            // the single hit is the matching 3d point.
            var stPt = section2d.GetSlopePointAtDistance(distance);
            tempLine.StartPoint = stPt;
            tempLine.EndPoint = stPt.Add(Vector3d.ZAxis);
            tempCollection.Clear();
            tempLine.IntersectWith(pl, Intersect.ExtendThis, tempCollection, IntPtr.Zero, IntPtr.Zero);
            // No hit means the 2d position has no matching spot on the 3d polyline.
            if (tempCollection.Count == 0)
            {
                var str = $"Intersection 3d not found (relation 2d-3d not exists). Distance2d {distance:0.00}, section {SectionIndex}";
                throw new IntersectionException(str);
            }
            var col = tempCollection.Cast<Point3d>().ToList();
            // More than one hit is rejected rather than one being picked. This can happen where
            // the 3d polyline crosses the same XY position twice.
            if (tempCollection.Count > 1)
            {
                var str = $"Found {tempCollection.Count} intersection points, where it should be only 1.";
                str += $"Distance2d {distance:0.00}, section {SectionIndex}. ";
                str += $"Points " + string.Join("", col.Select(x => $"({x.X:0.00}, {x.Y:0.00}, {x.Z:0.00})"));
                throw new IntersectionException(str);
            }
            return col.First();
        }

        public override void IntersectWith(IPlSection other, Point3dCollection collection, Intersect intersect = Intersect.OnBothOperands)
        {
            var o = (PlSection3dIntersection)other;
            pl.IntersectWith(o.pl, intersect, collection, IntPtr.Zero, IntPtr.Zero);
        }

        public override void IntersectWith(IPlSection other, Plane plane, Point3dCollection collection, Intersect intersect = Intersect.OnBothOperands)
        {
            var o = (PlSection3dIntersection)other;
            pl.IntersectWith(o.pl, intersect, plane, collection, IntPtr.Zero, IntPtr.Zero);
        }

        public override void IntersectWith(Entity entity, Plane plane, Point3dCollection collection, Intersect intersect)
        {
            pl.IntersectWith(entity, intersect, plane, collection, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// The distance is measured on the projection, so the result is a 2d distance from the
        /// section start, the same kind GetSlopePointAtDistance accepts.
        /// </summary>
        public override double GetSlopeDistanceAtPoint(Point3d point)
        {
            return section2d.GetSlopeDistanceAtPoint(point.GetOnZ());
        }

        /// <summary>
        /// The projection is erased through the mediator so its cached instance is dropped too.
        /// This needs an active token.
        /// </summary>
        public override void Dispose()
        {
            tempLine.Erase();
            tempLine = null;
            transactionManager.EraseEntity(section2d.SourceId);
            section2d = null;
        }
    }
}
