/*
 * Finds, for a distance along the source section, where a line perpendicular to the source at that
 * point meets the other section. One scratch Line and one point collection are created up front
 * and reused by every GetIntersection call, and Dispose erases the line so it does not remain in
 * the drawing. The side manager narrows the candidate hits on both sections. A hit on the source
 * itself, if it is closer than the hits on the other section, limits how far along the
 * perpendicular a hit on the other section may be accepted.
 */
using MyUtilities.Geometry;
using SlopeMarker.Marking.Models;
using SlopeMarker.Marking.Models.Core;
using SlopeMarker.Marking.Models.PlSections.Core;
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;
using Vector2d = MyUtilities.Geometry.Vector2d;

namespace SlopeMarker.Marking.Services
{
    internal class IntersectionCalculator : IDisposable
    {
        IPlSection source, other;
        TransactionWrapper tw;
        Point3dCollection tempCollection = new Point3dCollection();
        Line tempLine;
        Plane intersectionPlane = new Plane(Point3d.Origin, Vector3d.ZAxis);
        double lastDistanceOther;
        ISideManager sideManager { get; }
        public IntersectionCalculator(TransactionWrapper tw, IPlSection source, IPlSection other, ISideManager sideManager)
        {
            this.source = source;
            this.other = other;
            this.sideManager = sideManager;
            this.tw = tw;
            this.tempLine = tw.CreateEntity<Line>();
        }

        public void Dispose()
        {
            tempCollection.Dispose();
            tempLine.Erase();
            tempCollection = null;
            tempLine = null;
        }

        public Result GetIntersection(double sourceDistance)
        {
            const double delta = 0.01;
            var sourcePoint = source.GetSlopePointAtDistance(sourceDistance);
            var res = new Result()
            {
                SourcePoint = new CalculationPoint(sourcePoint, sourceDistance)
            };
            // There must be room for the delta step that samples a second point. For example, with
            // TotalDistance 10 and sourceDistance 9.995, the check 10.005 > 10 holds, so the
            // result is returned as not found.
            if (sourceDistance + delta > source.TotalDistance)
            {
                res.IsPointFound = false;
                res.SourcePoint.Messages.Add("Distance passed.");
                return res;
            }
            var nextPointOnSource = source.GetSlopePointAtDistance(sourceDistance + delta);
            // Unit 2D direction of the source at this distance, taken from the short chord between
            // the two sampled points.
            Vector2d dir = CADGraphicsConverter.FromCADVector(sourcePoint.GetVectorTo(nextPointOnSource).To2d().GetNormal());

            tempLine.StartPoint = (sourcePoint);
            // The end point is one unit from sourcePoint along the direction turned by 90. The
            // line only fixes a direction, because the intersection calls below extend it.
            tempLine.EndPoint = sourcePoint.Add(CADGraphicsConverter.ToCADVector(dir.Rotate(90).GetAs3d()));

            tempCollection.Clear();
            // With Intersect.ExtendArgument, only the argument (the scratch line) is extended, so
            // the unit segment acts as an unbounded line through sourcePoint.
            other.IntersectWith(tempLine, intersectionPlane, tempCollection, Intersect.ExtendArgument);
            // Hits on the other section are sorted nearest-first before the side manager filters
            // them, and the loop below relies on that order.
            var collectionOffset = tempCollection.Cast<Point3d>().OrderBy(x => x.DistanceTo(sourcePoint)).ToList();
            collectionOffset = sideManager.GetValidPoints(source, other, sourceDistance, collectionOffset);

            // gets intersection with source
            tempCollection.Clear();
            source.IntersectWith(tempLine, intersectionPlane, tempCollection, Intersect.ExtendArgument);
            // The line passes through sourcePoint on the source by construction, so hits within
            // 0.01 of it are dropped and only genuine re-crossings of the source remain.
            var collection = tempCollection.Cast<Point3d>().Where(x => x.DistanceTo(sourcePoint) > 0.01).OrderBy(x => x.DistanceTo(sourcePoint)).ToList();
            collection = sideManager.GetValidPoints(source, other, sourceDistance, collection);

            // The nearest re-crossing of the source caps the search. With no re-crossing the cap
            // is double.MaxValue, so any hit qualifies. For example, a cap of 3.2 with other hits
            // at 1.5 and 4.0 takes 1.5; hits at 3.5 and 4.0 are both ignored.
            double otherDistance = collection.Any() ? (collection.First()).DistanceTo(sourcePoint) : double.MaxValue;
            for (int i = 0; i < collectionOffset.Count; i++)
            {
                var intersectionPointCAD = collectionOffset[i];
                var dirVector = sourcePoint.GetVectorTo(intersectionPointCAD);
                var dist = intersectionPointCAD.DistanceTo(sourcePoint);
                // Because the list is sorted, once one hit exceeds the cap every later one does
                // too. All of them are recorded as ignored, and the result is returned without an
                // intersection point.
                if (dist > otherDistance)
                {
                    for (int j = i; j < collectionOffset.Count; j++)
                    {
                        var ip = collectionOffset[j];
                        var distance = ip.DistanceTo(sourcePoint);
                        res.IgnoredIntersectionPoints.Add(new CalculationPoint(ip, distance).AddMessage($"Limit distance of {otherDistance:0.000} passed by distance {distance:0.00}"));
                    }
                    return res;
                }
                // The result point carries the other section's slope distance at the hit, not the
                // length of the perpendicular.
                double currDistOther = other.GetSlopeDistanceAtPoint(intersectionPointCAD);
                var resPoint = new CalculationPoint(intersectionPointCAD, currDistOther);
                if (currDistOther < lastDistanceOther)
                {
                    resPoint.AddMessage($"Current IP is behind previous IP");
                }
                res.IntersectionPoint = resPoint;
                res.IsPointFound = true;
                // Only the nearest hit within the cap is used.
                break;
            }
            return res;
        }
    }
}
