using MyUtilities.Geometry;

namespace Autotrack.Models
{
    /// <summary>
    /// Pose of a vehicle in plan, which the movement steps read every step.
    /// </summary>
    public interface ICurrentPosition
    {
        Vector2d Direction { get; }

        Point2d FrontPoint { get; }

        /// <summary>
        /// My subjective point on which I "pull the vehicle" during movement.
        /// This point is overriden in trailers by hitch point.
        /// Its not used during rear steering axle.
        /// </summary>
        Point2d? PivotPoint { get; }

        /// <summary>
        /// Position of the vehicle itself, as opposed to its front, rear and attach points below.
        /// </summary>
        Point2d Position { get; }

        /// <summary>
        /// The pivot point of rear axle. Where is hitch supposed to touch (before calculating circle)
        /// </summary>
        Point2d RearPoint { get; }

        /// <summary>
        /// During rear axle steering, the second measurement is made between the rear point
        /// and the point of the middle of the rear axle
        /// </summary>
        Point2d RearAckermannPoint { get; }

        /// <summary>
        /// Mostly for trailers, trailers are usually attached to the middle of a rear axle.
        /// Could be the same as the rear point.
        /// All angle calculations are made with this point
        /// </summary>
        Point2d RearAttachPosition { get; }
    }
}
