/*
 * Draws a car as a Truck. Unlike the other truck drawers here, it sets up and aligns the chassis
 * before it draws the wheels.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace Autotrack.Models.Drawing.VehicleDrawers.Trucks {
    public class CarDrawer : Truck {
        public CarDrawer(Vehicle vehicle, bool drawRearAttachPoint) : base(vehicle, drawRearAttachPoint) { }

        public override void Draw(TransactionWrapper tw) {
            InitializeChasis(tw);

            drawOrUpdateAttach(tw);

            AlignToNewPosition(tw, chasisId);

            DrawWheels(tw);
        }
    }
}
