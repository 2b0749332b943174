/*
 * Each named drawing part has its own single bit value, and All sets the low sixteen bits, which
 * covers every named part.
 */
using Autotrack.Models.Drawing.VehicleDrawers;
using Autotrack.Views.UserControls;


namespace Autotrack.Models.Drawing
{
    public enum DrawParts
    {
        Body = 1,
        Wheels = 2,
        TruckWheels = 4,
        NonVehicle = 8,
        Vehicle = 16,

        All = 0xFFFF
    }
}
