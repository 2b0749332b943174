/*
 * Flips the sign of the base class's front length in both directions, so bindings see its
 * negation.
 */
namespace Autotrack.Views.UserControls.VehicleUserControls.Models
{
    public class SemiTrailerModel:VehicleUserControlModelBase
    {
        public override double FrontLength
        {
            set { base.FrontLength = -value; }
            get { return -base.FrontLength; }
        }

    }
}
