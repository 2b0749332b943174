/*
 * Chooses how a vehicle outline is filled: no fill, a custom hatch or a solid hatch.
 */
using Autotrack.Runners;
using Autotrack.Models.Drawing.VehicleDrawers;
using Autotrack.Models.Drawing.NonVehicleDrawers;
using Autotrack.Models.Drawing.VehicleDrawers.Parts;

namespace Autotrack.Models
{
    public enum VehicleFillType
    {
        None,
        CustomHatch,
        SolidHatch
    }
}
