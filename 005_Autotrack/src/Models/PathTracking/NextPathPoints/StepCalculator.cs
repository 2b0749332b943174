/*
 * Gives path-following targets along an AutoCAD polyline. Each call projects the current point
 * onto the polyline, aims one Step further along it, and clamps to the end point near the finish.
 * If the target falls behind the front vehicle's heading, it is pushed further along the path. The
 * calculator disposes the polyline it was given.
 */
using Autotrack.Models.VehicleModels;
using MyUtilities.Geometry;
using Ninject;
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Vector2d = Autodesk.AutoCAD.Geometry.Vector2d;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;

namespace Autotrack.Models.PathTracking.NextPathPoints
{
    public class StepCalculator : INextPathPoint, IDisposable
    {
        Polyline polyline;
        Vehicle vehicle;
        public double Step { get; }

        public StepCalculator(Vehicle frontVehicle, Polyline pl)
        {
            polyline = pl;
            vehicle = frontVehicle;
            GlobalSettings gs = myPlugin.DI.Get<GlobalSettings>();
            // The step length is read once from global settings and stays fixed for the life of
            // this calculator.
            Step = gs.CurrentMaxStep;
        }

        double lastDistance = 0;
        double lastParameter = 0;

        public bool GetNextPoint(Point2d current, ref Point2d next)
        {
            var p = polyline;
            // With extend set to false, the projection stays on the polyline itself, so
            // currentDistance lies between 0 and Length.
            var point = p.GetClosestPointTo(current.GetAs3d(), false);
            double parameter = p.GetParameterAtPoint(point);

            double step = Step;

            double currentDistance = p.GetDistanceAtParameter(parameter);
            double nextDistance = currentDistance + step;

            // Within one step of the end, targets the polyline end point until the current
            // point reaches the full length.
            if (nextDistance > p.Length)
            {
                // Only a projection at the very end of the polyline stops the tracking. Any
                // earlier point still gets the end point as its target.
                if (currentDistance >= p.Length)
                    return false; //processing completed

                next = p.GetPointAtDist(p.Length).To2d();
                return true;
            }

            var nextParameter = p.GetParameterAtDistance(p.GetDistanceAtParameter(parameter) + step);
            // For an open polyline the last vertex has parameter NumberOfVertices - 1. A target at
            // or past it is treated like reaching the end by distance.
            if (nextParameter >= p.NumberOfVertices - 1)
            {
                if (parameter >= p.NumberOfVertices - 1)
                    return false; //processing completed

                next = p.GetPointAtDist(p.Length).To2d();
                return true;
            }

            lastParameter = nextParameter;

            next = p.GetPointAtParameter(nextParameter).To2d();
            next = adjustForSharpAngle(current, next, nextDistance);

            return true;
        }

        Point2d adjustForSharpAngle(Point2d current, Point2d next, double nextDistance)
        {
            var pos = vehicle.Position;
            var fdirection = pos.Direction;
            MyUtilities.Geometry.Vector2d vecToCurrent = pos.FrontPoint.GetVectorTo(CADGraphicsConverter.FromCADPoint(current));
            MyUtilities.Geometry.Vector2d vecToNext = pos.FrontPoint.GetVectorTo(CADGraphicsConverter.FromCADPoint(next));
            // The angle is measured between the vehicle heading and the vector from its front
            // point to the target. Up to 90 degrees either way means the target is ahead, and it
            // is kept.
            double angle = fdirection.GetAngleDeg(vecToNext);

            if (Math.Abs(angle) <= 90)
                return next;


            // A target behind the vehicle is moved 2 drawing units further along the path.
            nextDistance += 2;
            if (nextDistance > polyline.Length)
            {
                var secondLast = polyline.GetPointAtDist(polyline.Length - 0.1).To2d();
                var last = polyline.GetPointAtDist(polyline.Length).To2d();
                // Past the end, the path is extended along the direction of its last 0.1 units.
                // Example: Length 100 and pushed distance 101.5 put the target 1.51 units beyond
                // the last point.
                var newDir = secondLast.GetVectorTo(last).GetNormal() * (nextDistance - polyline.Length + 0.01);
                next = last.Add(newDir);
            }
            else
            {
                next = polyline.GetPointAtDist(nextDistance).To2d();
            }

            return next;
        }


        /// <summary>
        /// The polyline is owned by this calculator, so callers must not use it after disposal.
        /// </summary>
        public void Dispose()
        {
            polyline?.Dispose();
        }
    }
}
