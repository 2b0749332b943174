using Autotrack.Models.VehicleModels;
using Ninject;
using System;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autotrack.Models.PathTracking
{
    /// <summary>
    /// Defines the base structure of classes used for tracking a path of the vehicle.
    /// </summary>
    public abstract class PathTrackerBase : IDisposable
    {
        /// <summary>
        /// Base vehicle of the vehicle structure.
        /// </summary>
        public ComplexVehicle Vehicle { get; }

        protected Vehicle firstVehicle { get; }
        INextPathPoint nextCalculator { get; set; }

        bool isDebug { get; set; }

        /// <summary>
        /// A hook to allow external code to get information on calculations.
        /// </summary>
        public event Action<TrackerArguments> PositionCalculated;

        public PathTrackerBase(ComplexVehicle frontVehicle, INextPathPoint nextPoint)
        {
            this.nextCalculator = nextPoint;
            this.Vehicle = frontVehicle;
            // The first vehicle of the combination is the one that is steered toward the path.
            firstVehicle = Vehicle.First();

            // The diagnose flag is read once, at construction.
            GlobalSettings gs = myPlugin.DI.Get<GlobalSettings>();
            isDebug = gs.DIAGNOSE_ON;
        }

        #region Public methods

        /// <summary>
        /// Prepares the vechicle to move in the move step.
        /// </summary>
        /// <returns>False if no more motion is expected.</returns>
        public bool PrepareMove()
        {
            // When the calculator reports the end of the path, nothing is steered and false is
            // returned.
            var current = GetCurrentPosition();
            Point2d next = default;
            if (!nextCalculator.GetNextPoint(current, ref next))
                return false;
            Vector2d vecToNext = current.GetVectorTo(next);

            // Steer angle is the negated angle from the current heading to the vector toward the
            // target.
            var steerDeg = -Vehicle.First().Position.Direction.GetAngleDeg(CADGraphicsConverter.FromCADVector(vecToNext));


            steerDeg = AdjustAngle(current, steerDeg, vecToNext);
            Vehicle.Steer(steerDeg);


            // The event is raised only when diagnostics are on.
            if (isDebug)
            {
                var e = new TrackerArguments()
                {
                    ReferentPosition = next,
                    CalculatedSteerAngle = steerDeg,
                    CurrentPosition = CADGraphicsConverter.ToCADPoint(Vehicle.FrontVehicle.Position.FrontPoint),
                    CurrentDirection = CADGraphicsConverter.ToCADVector(Vehicle.FrontVehicle.Position.Direction)
                };
                PositionCalculated?.Invoke(e);
            }

            return true;
        }

        /// <summary>
        /// Pivot is where the perpendicular to the wheel direction through the front point meets
        /// the perpendicular to the vehicle heading through the rear Ackermann point.
        /// </summary>
        public Point2d GetPivotPoint(Vector2d vehicleDirection, Point2d frontPoint, Vector2d frontDirection,
            Point2d rearAckermann, double steerDeg)
        {
            int sign = -System.Math.Sign(steerDeg); //if already left - get right
            var frontPerpendicular = frontDirection.RotateBy(sign * System.Math.PI / 2);
            var vehiclePerpendicular = vehicleDirection.RotateBy(sign * System.Math.PI / 2);

            // Line2d objects are disposable and are released right after the intersection is
            // taken.
            using (var front = new Line2d(frontPoint, frontPerpendicular))
            {
                using (var rear = new Line2d(rearAckermann, vehiclePerpendicular))
                {
                    var pts = front.IntersectWith(rear);
                    return pts.First();
                }
            }
        }

        /// <summary>
        /// Allows to update the next point path calcualator on the fly.
        /// </summary>
        public void UpdateNextPath(INextPathPoint next)
        {
            nextCalculator = next;
        }

        #endregion

        #region Protected methods

        protected abstract Point2d GetCurrentPosition();

        protected abstract double AdjustAngle(Point2d frontPosition, double angleDeg, Vector2d wheelDirection);

        #endregion

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Provides arguments to calculator events.
    /// </summary>
    public class TrackerArguments : EventArgs
    {
        /// <summary>
        /// The predicted position of the next movement.
        /// </summary>
        public Point2d ReferentPosition { get; set; }

        /// <summary>
        /// The angle by which the vehicle should steer.
        /// </summary>
        public double CalculatedSteerAngle { get; set; }

        /// <summary>
        /// Position of the science vehicle before calucations are performed.
        /// Point on the wheel axle.
        /// </summary>
        public Point2d CurrentPosition { get; set; }

        /// <summary>
        /// Direction of the science vehicle before calculations are performed.
        /// Vector aligned with wheel axle.
        /// </summary>
        public Vector2d CurrentDirection { get; set; }


        public Vector2d GetWheelDirection()
        {
            // Degrees are converted to radians for RotateBy.
            return CurrentDirection.RotateBy(CalculatedSteerAngle * Math.PI / 180);
        }
    }
}
