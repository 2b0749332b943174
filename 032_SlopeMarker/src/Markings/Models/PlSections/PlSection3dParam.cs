/*
 * Represents a section of a 3d polyline by mapping distances through curve parameters. Distances
 * are measured on a light gray 2d projection built from the 3d polyline's points. Each distance
 * becomes a parameter on that projection, and the 3d point is taken at the same parameter on the
 * 3d polyline. Both polylines are read through the transaction mediator by id, and Dispose erases
 * the projection.
 */
using SlopeMarker.Markings.Models.Core;
using SlopeMarker.Markings.Models.PlSections.Core;
using System;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Markings.Models.PlSections
{
    internal class PlSection3dParam : PlSection
    {
        private Polyline3d pl => transactionManager.GetRead<Polyline3d>(SourceId);
        /// <summary>
        /// Opened for write through the mediator. Repeated accesses within one transaction return
        /// the same cached object.
        /// </summary>
        private Polyline helpPl2d => transactionManager.GetWrite<Polyline>(helpPl2dId);

        private TransactionMediator transactionManager;
        private ObjectId helpPl2dId;

        private TransactionWrapper tw => transactionManager.Transaction;

        public bool DrawAs2d { get; set; }

        public PlSection3dParam(TransactionMediator transactionManager, ObjectId sourceId, Point3d startPoint, Point3d endPoint, int sectionIndex)
            : base(sectionIndex, startPoint, endPoint)
        {
            this.transactionManager = transactionManager;
            SourceId = sourceId;
            Create2dProjection();
        }

        private void Create2dProjection()
        {
            var points = pl.GetPoints(tw);
            var projection = tw.CreateEntity<Polyline>();
            projection.Color = Color.FromColor(System.Drawing.Color.LightGray);
            // The projection gets one vertex per 3d vertex, in the same order. This is what lets a
            // parameter on it address the matching position on the 3d polyline.
            projection.AddPoints(points.Select(x => x.To2d()).ToArray());
            helpPl2dId = projection.Id;
            var stPt = StartPoint.GetOnZ();
            var endPt = EndPoint.GetOnZ();
            var stDst = helpPl2d.GetDistAtPoint(stPt);
            var endDst = helpPl2d.GetDistAtPoint(endPt);
            // Unlike PlSection2d, the end distance is always projected from the end point, with no
            // snap to the curve's end.
            StartDistance = stDst;
            EndDistance = endDst;
            TotalDistance = EndDistance - StartDistance;
        }

        public override Point3d GetSlopePointAtDistance(double distance)
        {
            if (distance > TotalDistance)
            {
                throw new Exceptions.PlSectionException($"Distance {distance:0.00} is too big {TotalDistance:0.00} for section index {SectionIndex}");
            }
            // Example: with StartDistance 10 and distance 5, the parameter at 15 on the projection
            // might be 1.5, halfway along its second segment. The result is then the 3d point at
            // parameter 1.5.
            var par = helpPl2d.GetParameterAtDistance(StartDistance + distance);
            return pl.GetPointAtParameter(par);
        }

        public override void IntersectWith(IPlSection other, Point3dCollection collection, Intersect intersect = Intersect.OnBothOperands)
        {
            var o = (PlSection3dParam)other;
            pl.IntersectWith(o.pl, intersect, collection, IntPtr.Zero, IntPtr.Zero);
        }

        public override void IntersectWith(IPlSection other, Plane plane, Point3dCollection collection, Intersect intersect = Intersect.OnBothOperands)
        {
            var o = (PlSection3dParam)other;
            pl.IntersectWith(o.pl, intersect, plane, collection, IntPtr.Zero, IntPtr.Zero);
        }

        public override void IntersectWith(Entity entity, Plane plane, Point3dCollection collection, Intersect intersect)
        {
            pl.IntersectWith(entity, intersect, plane, collection, IntPtr.Zero, IntPtr.Zero);
        }

        public override double GetSlopeDistanceAtPoint(Point3d point)
        {
            // The point's GetOnZ result is measured on the projection, so the returned distance is
            // a 2d distance, the kind GetSlopePointAtDistance accepts.
            double distance = helpPl2d.GetDistAtPoint(point.GetOnZ());
            distance -= StartDistance;
            return distance;
        }

        public override void Dispose()
        {
            transactionManager.EraseEntity(helpPl2dId);
            helpPl2dId = ObjectId.Null;
        }
    }
}
