using MyUtilities.Geometry;

namespace Autotrack.Models
{
    /// <summary>
    /// Pose of one vehicle: Position is its front point (front axle centre, for a trailer the
    /// hitch), Direction its heading; the other points follow from the dimensions.
    /// </summary>
    public class CurrentPosition : ICurrentPosition
    {
        public Dimensions Dimensions { get; }

        private Vector2d direction = Vector2d.YAxis;
        public Vector2d Direction
        {
            get => direction;
            set => direction = value.GetUnitVector();
        }
        public Point2d Position { get; set; }
        public Point2d FrontPoint => Position;
        public Point2d? PivotPoint { get; set; }
        public Point2d RearPoint => Position.Add(Direction * -Dimensions.WheelBase);
        public Point2d RearAckermannPoint => Position.Add(Direction * -Dimensions.AckermannWheelbase);
        public Point2d RearAttachPosition => RearPoint.Add(Direction * Dimensions.RearAttachDistance);

        public CurrentPosition(Dimensions dimensions)
        {
            Dimensions = dimensions;
        }

        public CurrentPosition(CurrentPosition other) : this(other.Dimensions)
        {
            direction = other.direction;
            Position = other.Position;
            PivotPoint = other.PivotPoint;
        }

        /// <summary>
        /// A point given in the vehicle frame (X right, Y forward, origin at Position) in plan.
        /// </summary>
        public Point2d ToWorld(Vector2d local)
        {
            var right = Direction.Rotate(-90);
            return Position.Add(right * local.X).Add(Direction * local.Y);
        }
    }
}
