/*
 * Base class for truck drawers; it only passes the vehicle and the rear attach flag on to
 * VehicleDrawer.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autotrack.Models.Drawing.VehicleDrawers
{
    public abstract class Truck : VehicleDrawer
    {
        public Truck(Vehicle vehicle,  bool drawRearAttachPoint) : base(vehicle, drawRearAttachPoint)
        {
        }
    }
}
