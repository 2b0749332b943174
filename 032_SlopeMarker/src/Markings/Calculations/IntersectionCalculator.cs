/*
 * Finds, for a point at a given distance along the source polyline section, where a cross line
 * through it meets the opposite section. The constructor picks the source and other sections for
 * the chosen side, creates one temporary Line and builds a PointSideManager for side filtering.
 * Each GetIntersection call reuses that line and a shared point buffer, so calls must not overlap.
 * Crossings with the other section are kept only up to the nearest valid crossing of the source
 * section with itself. Dispose erases the temporary line and releases the buffer, and it must come
 * after the last GetIntersection call.
 */
using MyUtilities.Geometry;
using SlopeMarker.Markings.Extensions;
using SlopeMarker.Markings.Models;
using SlopeMarker.Markings.Models.Calculations;
using SlopeMarker.Markings.Models.Core;
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;

namespace SlopeMarker.Markings.Calculations
{
    class IntersectionCalculator : IDisposable
    {
        private readonly PathSection section;
        private readonly PathSectionSide fromSide;
        private IPointSideCheckManager sideManager { get; }
        private readonly IPlSection plFrom;
        private readonly IPlSection plTo;
        private TransactionWrapper tw;
        /// <summary>
        /// Shared buffer for IntersectWith output, cleared before each of the two intersections in
        /// GetIntersection.
        /// </summary>
        private Point3dCollection tempCollection = new Point3dCollection();
        /// <summary>
        /// The XY plane through the origin, passed as the projection plane for both intersections.
        /// </summary>
        private Plane intersectionPlane = new Plane(Point3d.Origin, Vector3d.ZAxis);
        /// <summary>
        /// Created through the transaction in the constructor, moved to each new cross line and
        /// erased in Dispose.
        /// </summary>
        private Line tempLine;
        /// <summary>
        /// Serves both as the step ahead used to sample the travel direction and as the minimum
        /// distance a self-crossing must have from the source point.
        /// </summary>
        private const double testDistance = 0.01;
        private double lastDistanceOther;

        public IntersectionCalculator(TransactionWrapper tw, PathSection section, PathSectionSide fromSide)
        {
            this.section = section;
            this.fromSide = fromSide;
            this.tw = tw;
            tempLine = tw.CreateEntity<Line>();
            this.sideManager = new PointSideManager(section, fromSide);
            var (plFrom, plTo) = section.GetPlSectionPair(fromSide);
            this.plFrom = plFrom;
            this.plTo = plTo;
        }

        public void Dispose()
        {
            tempCollection.Dispose();
            tempLine.Erase();
            tempCollection = null;
            tempLine = null;
        }

        public LinePointResult GetIntersection(double sourceDistance)
        {
            double testDistance = 0.01;
            var sourcePoint = plFrom.GetSlopePointAtDistance(sourceDistance);
            var result = new LinePointResult
            {
                SourcePoint = new CalculationPoint(sourcePoint, sourceDistance)
            };
            // Leaves room to sample a second point ahead. For example, with TotalDistance 10 a
            // sourceDistance of 9.995 gives 10.005, so the method returns not found with a
            // message.
            if (sourceDistance + testDistance > this.plFrom.TotalDistance)
            {
                result.IsPointFound = false;
                result.SourcePoint.Messages.Add("Distance passed.");
                return result;
            }

            var sourceTestPoint = this.plFrom.GetSlopePointAtDistance(sourceDistance + Calculations.IntersectionCalculator.testDistance);

            // Gives the unit travel direction in XY, from the source point towards a point 0.01
            // further along.
            var direction = sourcePoint.GetVectorTo(sourceTestPoint).To2d().GetNormal().FromCADVector();

            tempLine.StartPoint = sourcePoint;
            // Unit-length line from the source point along the direction passed through
            // Rotate(90). ExtendArgument below extends this line, so its length does not limit the
            // hits.
            tempLine.EndPoint = sourcePoint.Add(direction.Rotate(90).GetAs3d().ToCADVector());

            this.tempCollection.Clear();
            this.plTo.IntersectWith(tempLine, this.intersectionPlane, this.tempCollection, Intersect.ExtendArgument);

            // Orders the hits on the other section nearest-first, then keeps only those on the
            // allowed side, so index 0 is the candidate.
            var pointsOther = tempCollection.Cast<Point3d>().OrderBy(x => x.DistanceTo(sourcePoint)).ToList();
            pointsOther = this.sideManager.GetValidPoints(sourceDistance, pointsOther);

            this.tempCollection.Clear();
            this.plFrom.IntersectWith(tempLine, this.intersectionPlane, this.tempCollection, Intersect.ExtendArgument);

            // Drops hits within 0.01 of the source point, which the cross line always touches at
            // its start. This leaves only genuine self-crossings of the source section.
            var pointsSource = tempCollection.Cast<Point3d>().Where(x => x.DistanceTo(sourcePoint) > Calculations.IntersectionCalculator.testDistance).OrderBy(x => x.DistanceTo(sourcePoint)).ToList();
            pointsSource = this.sideManager.GetValidPoints(sourceDistance, pointsSource);
            // The nearest allowed self-crossing caps how far a hit may lie. With no such crossing
            // there is no cap.
            var maxPointSourceDistance = pointsSource.Any() ? pointsSource.First().DistanceTo(sourcePoint) : double.MaxValue;

            for (int i = 0; i < pointsOther.Count; i++)
            {
                var intersectionPoint = pointsOther[i];

                var distanceSource = intersectionPoint.DistanceTo(sourcePoint);

                // Hits are ordered, so once one lies beyond the cap all later ones do too. For
                // example, with a cap of 5 and hits at 3 and 7, 3 is taken. With hits at 6 and 8,
                // both are recorded as ignored and the result stays not found.
                if (distanceSource > maxPointSourceDistance)
                {
                    for (int j = i; j < pointsOther.Count; j++)
                    {
                        var passedPoint = pointsOther[j];
                        var passedDist = passedPoint.DistanceTo(sourcePoint);
                        result.IgnoredIntersectionPoints
                            .Add(new CalculationPoint(passedPoint, passedDist)
                            .AddMessage($"Limit distance of {maxPointSourceDistance:0.000} passed by distance {passedDist:0.00}"));
                    }
                    return result;
                }

                var distanceOther = plTo.GetSlopeDistanceAtPoint(intersectionPoint);
                var pt = new CalculationPoint(intersectionPoint, distanceOther);
                if (distanceOther < lastDistanceOther)
                {
                    pt.AddMessage("Current IP is behind previous IP");
                }

                // Takes the nearest allowed hit and stops. Its distance is measured along the
                // other section.
                result.IntersectionPoint = pt;
                result.IsPointFound = true;
                break;
            }

            // Reached with IsPointFound still false when no allowed hit exists on the other
            // section.
            return result;
        }
    }
}
