using Autotrack.Runners;
using Autotrack.Models.Drawing.VehicleDrawers;
using Autotrack.Models.Drawing.NonVehicleDrawers;
using Autotrack.Models.Drawing.VehicleDrawers.Parts;
using Autotrack.Models.Drawing.VehicleDrawers.TractorTrailers.Drawers;
using Autotrack.Models.Drawing.VehicleDrawers.TractorTrailers;

namespace Autotrack.Models
{
    /// <summary>
    /// None leaves the vehicle outline unfilled; the two hatches fill it.
    /// </summary>
    public enum VehicleFillType
    {
        None,
        CustomHatch,
        SolidHatch
    }
}
