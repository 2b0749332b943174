/*
 * Presents a bus trailer's front length as the negation of the builder's stored value, and
 * WheelBase1 as the builder's wheelbase minus that front length; swapping builders re-announces
 * WheelBase1.
 */
namespace Autotrack.Views.UserControls.VehicleUserControls.Models
{
    public class BusTrailerModel:VehicleUserControlModelBase
    {
        public override double FrontLength
        {
            set
            {

                builder.Dimensions.FrontLength = -value;
                OnPropertyChanged("FrontLength");
            }
            get { return -(builder?.Dimensions.FrontLength ?? 0); }
        }

        public double WheelBase1
        {
            set
            {
                // With FrontLength 2 and an entry of 5, Wheelbase becomes 7.
                Wheelbase = value + FrontLength;
                OnPropertyChanged("WheelBase1");
            }
            get { return (builder?.Dimensions.WheelBase - FrontLength)??0; }
        }

        protected override void OnBuilderChanged()
        {
            OnPropertyChanged("WheelBase1");
        }
    }
}
