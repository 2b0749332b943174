/*
 * Shows the truck box's attachment length as the negation of the builder's rear attach distance.
 * Entering 3 stores -3, and a missing builder reads 0.
 */
using Autotrack.Models.VehicleBuilders;

namespace Autotrack.Views.UserControls.VehicleUserControls.Models
{
    public class TruckBoxModel : VehicleUserControlModelBase
    {
        public override double AttachmentLength
        {
            set
            {
                builder.Dimensions.RearAttachDistance = -value;
                OnPropertyChanged("AttachmentLength");
            }
            get { return -(builder?.Dimensions.RearAttachDistance??0); }
        }
    }
}
