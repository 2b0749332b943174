/*
 * Limits a temporary move to 3.5 times the vehicle's total length. StartMove resets the travelled
 * distance, and PerformStep adds each step and reports whether the limit is not yet reached.
 */
using Autotrack.Models.VehicleModels;

namespace Autotrack.Runners.MouseFollowRunners
{
    public class LimitedTempMove : ITemporaryMoveLimiter
    {
        private double distance;
        private double maxDistance;

        public LimitedTempMove(ComplexVehicle vehicle)
        {
            maxDistance = vehicle.TotalLength * 3.5;
        }

        public void StartMove()
        {
            distance = 0;
        }

        public bool PerformStep(double step)
        {
            distance += step;
            // Example: a 10 m vehicle may move until it has travelled 35 m in total.
            return distance < maxDistance;
        }
    }
}
