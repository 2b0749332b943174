/*
 * Holds one vehicle's position and steer angle in degrees. The position is stored as a new
 * CurrentPosition built from the one passed in.
 */
namespace Autotrack.Models.VehicleModels.States
{
    public class VehicleState
    {
        public ICurrentPosition Position { get; private set; }
        public double SteerAngleDeg { get; private set; }

        public VehicleState(CurrentPosition position, double steerAngleDeg)
        {
            Position = new CurrentPosition(position);
            SteerAngleDeg = steerAngleDeg;
        }
    }
}
