using System;
using Autotrack.Models.VehicleModels;
using Autotrack.Models.VehicleModels.States;
using MyUtilities.Geometry;

namespace Autotrack.Models
{
    /// <summary>
    /// One unit of a vehicle combination (a truck or a trailer) with its pose, steering and speed.
    /// Steering angles are in degrees, negative to the left (the turn centre then lies left).
    /// </summary>
    public abstract class Vehicle
    {
        public CurrentPosition Position { get; private set; }
        public Dimensions Dimensions { get; }
        public Geometry Geometry { get; }

        /// <summary>
        /// The unit pulling this one; null for the first unit.
        /// </summary>
        public Vehicle FrontVehicle { get; internal set; }

        public event Action SteerChanged;
        public event Action SpeedChanged;

        protected Vehicle(CurrentPosition position, Dimensions dimensions, Geometry geometry)
        {
            Position = position;
            Dimensions = dimensions;
            Geometry = geometry;
            Geometry?.AssignVehicle(this);
        }

        private double steerAngleDeg;
        public double SteerAngleDeg
        {
            get => steerAngleDeg;
            set => Steer(value);
        }
        public double SteerDeg => SteerAngleDeg;

        public bool IsTurning => Math.Abs(steerAngleDeg) > 1e-6;

        private Speed speed = new Speed(0, SpeedUnit.MS);
        public Speed Speed
        {
            get => speed;
            set
            {
                speed = value;
                SpeedChanged?.Invoke();
            }
        }

        public double TotalLength => Dimensions.GetTotalLength();

        /// <summary>
        /// Sets the steering angle, limited to the vehicle's maximum (when it has one).
        /// </summary>
        public virtual void Steer(double deg)
        {
            var max = Dimensions.MaxSteerAngleDeg;
            if (max > 0)
                deg = Math.Max(-max, Math.Min(max, deg));
            steerAngleDeg = deg;
            UpdatePivot();
            SteerChanged?.Invoke();
        }

        /// <summary>
        /// Ackermann turn centre: on the perpendicular through the rear Ackermann point, at
        /// AckermannWheelbase / tan(steer) from it, on the side steered to.
        /// </summary>
        protected void UpdatePivot()
        {
            if (!IsTurning)
            {
                Position.PivotPoint = null;
                return;
            }
            double rad = steerAngleDeg * Math.PI / 180;
            double radius = Dimensions.AckermannWheelbase / Math.Tan(Math.Abs(rad));
            var left = Position.Direction.Rotate(90);
            Position.PivotPoint = Position.RearAckermannPoint.Add(left * (-Math.Sign(steerAngleDeg) * radius));
        }

        /// <summary>
        /// Moves the front point by distance (negative: backwards) along the arc the steering
        /// gives; the body turns about the Ackermann turn centre.
        /// </summary>
        public virtual void Move(double distance)
        {
            if (!IsTurning)
            {
                Position.Position = Position.Position.Add(Position.Direction * distance);
                return;
            }
            var pivot = Position.PivotPoint.Value;
            double frontRadius = pivot.GetDistanceTo(Position.FrontPoint);
            // Left turns (negative steering) turn the vehicle counter-clockwise.
            double angleDeg = -Math.Sign(steerAngleDeg) * distance / frontRadius * 180 / Math.PI;
            Position.Position = Position.Position.Rotate(angleDeg, pivot);
            Position.Direction = Position.Direction.Rotate(angleDeg);
            UpdatePivot();
        }

        /// <summary>
        /// A towed unit: its front point goes to the hitch, and its rear (Ackermann) axle is
        /// dragged behind it towards the hitch.
        /// </summary>
        public virtual void Follow(Point2d hitch)
        {
            var rear = Position.RearAckermannPoint;
            var dir = rear.GetVectorTo(hitch);
            if (!dir.IsZeroLength())
                Position.Direction = dir;
            Position.Position = hitch;
            UpdatePivot();
        }

        public VehicleState CreateState() => new VehicleState(Position, SteerAngleDeg);

        public void SetState(VehicleState state)
        {
            Position = new CurrentPosition((CurrentPosition)state.Position);
            Steer(state.SteerAngleDeg);
        }
    }
}
