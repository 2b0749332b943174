/*
 * Steers the vehicle chain by aiming the first vehicle's front point straight at the next path
 * point. The computed steer angle is passed through unchanged.
 */
using Autotrack.Models.VehicleModels;
using Autodesk.AutoCAD.Geometry;

namespace Autotrack.Models.PathTracking
{
    public class MiddlePathTracker : PathTrackerBase
    {
        public MiddlePathTracker(ComplexVehicle frontVehicle, INextPathPoint nextPoint) : base(frontVehicle, nextPoint)
        {
        }

        protected override double AdjustAngle(Point2d frontPosition, double angleDeg, Vector2d wheelDirection) =>
            angleDeg;

        protected override Point2d GetCurrentPosition() => CADGraphicsConverter.ToCADPoint(firstVehicle.Position.FrontPoint);
    }
}
