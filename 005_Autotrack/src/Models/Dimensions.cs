using System;

namespace Autotrack.Models
{
    /// <summary>
    /// Measures of one vehicle in its own frame: the front axle (for a trailer: the hitch) at the
    /// origin, Y forward. Lengths in drawing units (metres).
    /// </summary>
    [Serializable]
    public class Dimensions : IDimensions
    {
        public double WheelBase { get; set; }
        public double FrontAxleWidth { get; set; }
        public double FrontLength { get; set; }
        public double FrontTireLength { get; set; }
        public double FrontTireWidth { get; set; }
        public double RearAxleWidth { get; set; }
        public double RearLength { get; set; }
        public double RearTireLength { get; set; }
        public double RearTireWidth { get; set; }
        public double MaxWidth { get; set; }

        /// <summary>
        /// Distance of the rear attach point in front of the rear axle (negative: behind it).
        /// </summary>
        public double RearAttachDistance { get; set; }
        public double AckermannWheelbase { get; set; }
        public double MaxSteerAngleDeg { get; set; }

        /// <summary>
        /// The attach point lies at or behind the end of the body (a tow hitch).
        /// </summary>
        public bool IsAttachBehindVehicle => RearAttachDistance < 0 && -RearAttachDistance >= RearLength;

        public double GetTotalLength(bool includeRearAttachPoint = false) =>
            GetLength(false, includeRearAttachPoint);

        public double GetLength(bool fromFrontConnect = false, bool toRearAttach = false) =>
            (fromFrontConnect ? 0 : FrontLength) + WheelBase + (toRearAttach ? -RearAttachDistance : RearLength);

        public Dimensions Clone() => (Dimensions)MemberwiseClone();

        public override bool Equals(object obj)
        {
            if (!(obj is Dimensions d) || d.GetType() != GetType())
                return false;
            foreach (var p in GetType().GetProperties())
                if (p.CanWrite && !Equals(p.GetValue(this), p.GetValue(d)))
                    return false;
            return true;
        }

        public override int GetHashCode() => WheelBase.GetHashCode();
    }

    /// <summary>
    /// A trailer pulled by a drawbar: ConnectionLength is the drawbar from the hitch to the
    /// turntable of the front axle.
    /// </summary>
    [Serializable]
    public class TrailerDimensions : Dimensions
    {
        public double ConnectionLength { get; set; }
    }
}
