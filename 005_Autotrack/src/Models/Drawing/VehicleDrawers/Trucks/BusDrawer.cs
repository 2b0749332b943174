/*
 * Draws a bus as a Truck that never has a rear attach point. Draw handles the wheels, then calls
 * InitializeChasis, updates the attach point and aligns the chassis to the vehicle's position. The
 * other overrides only defer to Truck.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autotrack.Models.Drawing.VehicleDrawers.Trucks {
    public class BusDrawer : Truck {
        public BusDrawer(Vehicle vehicle) : base(vehicle, false){ }

        public override void Draw(TransactionWrapper tw) {
            DrawWheels(tw);

            InitializeChasis(tw);

            drawOrUpdateAttach(tw);

            AlignToNewPosition(tw, chasisId);
        }

        public override IEnumerable<ObjectId> GetObjectIds() {
            return base.GetObjectIds();
        }

        public override void Delete(Document document) {
            base.Delete(document); 
        }

        public override void Dispose() {
            base.Dispose(); 
        }

    }
}
