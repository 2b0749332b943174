/*
 * Exposes a settable BuilderBase that a view model can read or replace.
 */
using Autotrack.Models.VehicleBuilders;

namespace Autotrack.Views.UserControls.VehicleUserControls.Models
{
    public interface IModelBuilder
    {
        BuilderBase Builder { get; set; }
    }
}
