/*
 * Passes the truck's attachment length straight through to the builder's rear attach distance with
 * no sign change. A missing builder reads as 0.
 */
namespace Autotrack.Views.UserControls.VehicleUserControls.Models
{
    public class TruckModel : VehicleUserControlModelBase
    {
        public override double AttachmentLength
        {
            set 
            {
                builder.Dimensions.RearAttachDistance = value;
                OnPropertyChanged("AttachmentLength"); 
            }
            get { return builder?.Dimensions.RearAttachDistance ?? 0; }
        }
    }
}
