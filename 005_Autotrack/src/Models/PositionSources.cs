using Autodesk.AutoCAD.Geometry;

namespace Autotrack.Models
{
    /// <summary>
    /// A point fixed in the vehicle frame (X right, Y forward, from the front point).
    /// </summary>
    public class CustomPositionSource : IPositionSource
    {
        public Vector2d Offset { get; }

        public CustomPositionSource(Vector2d offset)
        {
            Offset = offset;
        }

        /// <summary>
        /// Offset is in the vehicle frame. ToWorld places it using the vehicle's current position
        /// and heading.
        /// </summary>
        public Point2d GetPosition(Vehicle vh) =>
            vh.Position.ToWorld(CADGraphicsConverter.FromCADVector(Offset)).ToCADPoint();
    }

    /// <summary>
    /// The centre of an axle or of one of its wheels.
    /// </summary>
    public class AxlePositionSource : IPositionSource
    {
        public enum AxlePosition
        {
            FrontCenter,
            FrontLeftWheelCenter,
            FrontRightWheelCenter,
            RearCenter,
            RearLeftWheelCenter,
            RearRightWheelCenter
        }

        public Vehicle Vehicle { get; }
        public AxlePosition Position { get; }
        public Vector2d Offset { get; }

        public AxlePositionSource(Vehicle vehicle, AxlePosition position)
        {
            Vehicle = vehicle;
            Position = position;
            // The offset is computed once from the dimensions at construction.
            var d = vehicle.Dimensions;
            switch (position)
            {
                // Half the axle width to either side, so a width of 2.5 gives ±1.25.
                case AxlePosition.FrontLeftWheelCenter: Offset = new Vector2d(-d.FrontAxleWidth / 2, 0); break;
                case AxlePosition.FrontRightWheelCenter: Offset = new Vector2d(d.FrontAxleWidth / 2, 0); break;
                // The rear axle lies one wheelbase behind: a wheelbase of 3.8 gives y = -3.8.
                case AxlePosition.RearCenter: Offset = new Vector2d(0, -d.WheelBase); break;
                case AxlePosition.RearLeftWheelCenter: Offset = new Vector2d(-d.RearAxleWidth / 2, -d.WheelBase); break;
                case AxlePosition.RearRightWheelCenter: Offset = new Vector2d(d.RearAxleWidth / 2, -d.WheelBase); break;
                // FrontCenter falls here: the frame's origin is the front axle centre.
                default: Offset = new Vector2d(0, 0); break;
            }
        }

        public Point2d GetPosition(Vehicle vh) =>
            vh.Position.ToWorld(CADGraphicsConverter.FromCADVector(Offset)).ToCADPoint();
    }
}
