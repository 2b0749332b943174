/*
 * Base for drawers of things other than the vehicle body; Enqueue does nothing unless a subclass
 * overrides it.
 */
using Autotrack.Models.VehicleModels;

namespace Autotrack.Models.Drawing.VehicleDrawers {
    public abstract class NonVehicleDrawer : Drawer {
        public NonVehicleDrawer(Vehicle vehicle) : base(vehicle) {
        }

        public virtual void Enqueue() {

        }
    }
}
