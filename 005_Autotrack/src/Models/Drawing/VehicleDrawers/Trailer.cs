/*
 * Abstract vehicle drawer for trailers; it passes the optional rear-attach-point flag to
 * VehicleDrawer and disposes through the base class.
 */
using Autotrack.Models.VehicleBuilders;
using Autotrack.Models.VehicleModels;

namespace Autotrack.Models.Drawing.VehicleDrawers
{
    public abstract class Trailer : VehicleDrawer
    {
        public Trailer(Vehicle vehicle, bool drawRearAttachPoint = false) : base(vehicle, drawRearAttachPoint) { 
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
