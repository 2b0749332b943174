using Autotrack.Models;
using MyUtilities.Geometry;

namespace Autotrack.Models
{
    public interface IDimensions
    {
        /// <summary>
        /// Lengths share the drawing units; FrontLength and RearLength may be zero.
        /// </summary>
        double WheelBase { get; }
        double FrontAxleWidth { get; }

        /// <summary>
        /// Length between front axle and beginnigng of the vehicle. Could be 0, if vehicle is attached
        /// to tractor like RD vehicle or combination I vehicle.
        /// </summary>
        double FrontLength { get; }

        double FrontTireLength { get; }
        double FrontTireWidth { get; }

        double RearAxleWidth { get; }

        /// <summary>
        /// Length between rear axle and end of the vehicle.
        /// </summary>
        double RearLength { get; }

        double RearTireLength { get; }
        double RearTireWidth { get; }
        double MaxWidth { get; }

        double RearAttachDistance { get; }

        double AckermannWheelbase { get; set; }

        /// <summary>
        /// Steering limit in degrees, not radians.
        /// </summary>
        double MaxSteerAngleDeg { get; }

        /// <summary>
        /// When includeRearAttachPoint is true the length reaches the rear attach point instead of
        /// the vehicle end.
        /// </summary>
        double GetTotalLength(bool includeRearAttachPoint = false);

        /// <summary>
        /// I dont know why are these parameters here
        /// </summary>
        /// <param name="fromFrontConnect">Length from front connect point, rather than axle connect</param>
        /// <param name="toRearAttach">Length to rear attach point, rather than end of vehicle</param>
        double GetLength(bool fromFrontConnect = false, bool toRearAttach = false);

        /// <summary>
        /// Returns the concrete type, so a copy can be edited without touching this instance.
        /// </summary>
        Dimensions Clone();
    }
}
