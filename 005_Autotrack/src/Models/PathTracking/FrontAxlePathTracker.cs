using Autotrack.Models.VehicleModels;
using MyUtilities.Geometry;
using Ninject;
using Autodesk.AutoCAD.Geometry;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;
using Vector2d = Autodesk.AutoCAD.Geometry.Vector2d;

namespace Autotrack.Models.PathTracking
{
    /// <summary>
    /// Calculates the path assuming vehicles are connected on the middle rear axle of the science vehicle.
    /// </summary>
    public class FrontAxlePathTracker : PathTrackerBase
    {
        IPositionSource positionSource { get; }

        /// <summary>
        /// The tracked point is the front vehicle's position shifted by middleOffset along X.
        /// </summary>
        public FrontAxlePathTracker(ComplexVehicle frontVehicle, double middleOffset, INextPathPoint nextPoint) : base(frontVehicle, nextPoint)
        {
            positionSource = new CustomPositionSource(new Vector2d(middleOffset, 0));
        }

        /// <summary>
        /// Finds the turn pivot, turns the front-point-to-pivot vector a quarter turn toward the
        /// steer side to get the travel tangent, and returns that tangent's angle to the vehicle
        /// heading.
        /// </summary>
        protected override double AdjustAngle(Point2d frontPosition, double steerDeg, Vector2d wheelDirection)
        {
            int sign = System.Math.Sign(steerDeg); 
            // Straight ahead there is no turn centre (the two lines are one): nothing to adjust.
            if (sign == 0) return steerDeg;

            MyUtilities.Geometry.Vector2d dir = firstVehicle.Position.Direction;
            // need to get angle from turn circle of the front wheel to the horizontal direction of the Science Vehicle
            var pivot = GetPivotPoint(CADGraphicsConverter.ToCADVector(dir), frontPosition, wheelDirection,
                CADGraphicsConverter.ToCADPoint(firstVehicle.Position.RearAckermannPoint), steerDeg);
            var frontPoint = CADGraphicsConverter.ToCADPoint(firstVehicle.Position.FrontPoint);
            var vecToPivot = frontPoint.GetVectorTo(pivot);
            vecToPivot = vecToPivot.RotateBy(sign * System.Math.PI / 2);

            return CADGraphicsConverter.FromCADVector(vecToPivot).GetAngleDeg(dir);
        }

        protected override Point2d GetCurrentPosition() => positionSource.GetPosition(firstVehicle);
    }
}
