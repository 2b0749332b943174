/*
 * Represents a section of a 3D polyline whose distances are measured in plan rather than along the
 * sloped line. The constructor reads the polyline and builds a helper 2D polyline from its
 * flattened vertices. It then records the section's start and end distances along that projection.
 * GetSlopePointAtDistance turns a plan distance into a parameter on the helper and evaluates the
 * 3D polyline at the same parameter; this works because both polylines share the same vertices and
 * so the same parameters. GetSlopeDistanceAtPoint does the reverse. Dispose erases the helper,
 * after which neither distance method can be used.
 */
using System;
using System.Linq;

using SharedUtilities;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Marking.Models.PlSections.Core
{
    internal class PlSection3dParam : PlSection
    {
        private TransactionWrapper tw;
        private Polyline3d pl;
        private Polyline? helpPl2d;

        public override ObjectId SourceId => pl.Id;

        public PlSection3dParam(TransactionWrapper tw, ObjectId plId, Point3d startPoint, Point3d endPoint, int sectionIndex)
            : base(sectionIndex, startPoint, endPoint)
        {
            this.tw = tw;
            this.pl = tw.GetObjectRead<Polyline3d>(plId);
            Create2dProjection();
        }

        private void Create2dProjection()
        {
            var points = pl.GetPoints(tw);
            this.helpPl2d = tw.CreateEntity<Polyline>();
            // Each vertex keeps its X and Y values, so the helper runs along the same path seen
            // from above.
            helpPl2d.AddPoints(points.Select(x=>x.To2d()).ToArray());

            // The section points are moved to Z = 0 so that they lie on the helper before their
            // distances are looked up.
            var start = StartPoint.GetOnZ(0);
            var end = EndPoint.GetOnZ(0);

            var startDistance = helpPl2d.GetDistAtPoint(start);
            var endDistance = helpPl2d.GetDistAtPoint(end);

            StartDistance = startDistance;
            EndDistance = endDistance;
            TotalDistance = EndDistance - StartDistance;
        }

        public override Point3d GetSlopePointAtDistance(double distance)
        {
            // Any request past the section's plan length throws; for example, a total length of
            // 10.00 rejects a distance of 10.50.
            if (distance > TotalDistance)
            {
                throw new PlSectionException($"Distance {distance:0.00} is too big {TotalDistance:0.00} for section index {SectionIndex}");
            }

            // The distance is relative to the section start; for example, a StartDistance of 25
            // and a distance of 5 give 30 along the helper.
            var targetDistance = StartDistance + distance;

            var param = helpPl2d.GetParameterAtDistance(targetDistance);

            return pl.GetPointAtParameter(param);
        }

        // IntersectWith
        public override void IntersectWith(IPlSection other, Point3dCollection collection, Intersect intersect = Intersect.OnBothOperands)
        {
            // The other section must also be a PlSection3dParam, otherwise the cast throws
            // InvalidCastException.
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
            var adjustPoint = point.GetOnZ(0);
            // The result is the plan distance relative to the section start, which matches the
            // distances that GetSlopePointAtDistance accepts.
            var distance =  helpPl2d.GetDistAtPoint(adjustPoint);
            distance = distance - StartDistance;
            return distance;
        }

        public override void Dispose()
        {
            this.helpPl2d.Erase();
            this.helpPl2d = null;
        }
    }
}
