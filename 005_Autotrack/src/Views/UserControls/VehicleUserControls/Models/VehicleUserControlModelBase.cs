using Autotrack.Helpers;
using Autotrack.Models.VehicleBuilders;

namespace Autotrack.Views.UserControls.VehicleUserControls.Models
{
    /// <summary>
    /// Model of a vehicle part's editor: the measures of the builder in edit, as the editor shows
    /// them (a derived model may show a measure with another sign).
    /// </summary>
    public class VehicleUserControlModelBase : Notify, IModelBuilder
    {
        protected BuilderBase builder;

        public BuilderBase Builder
        {
            get => builder;
            set
            {
                builder = value;
                OnBuilderChanged();
                OnPropertyChanged(null);
            }
        }

        protected virtual void OnBuilderChanged()
        {
        }

        public virtual double FrontLength
        {
            set
            {
                builder.Dimensions.FrontLength = value;
                OnPropertyChanged("FrontLength");
            }
            get { return builder?.Dimensions.FrontLength ?? 0; }
        }

        public virtual double Wheelbase
        {
            set
            {
                builder.Dimensions.WheelBase = value;
                builder.UpdateAckermann();
                OnPropertyChanged("Wheelbase");
            }
            get { return builder?.Dimensions.WheelBase ?? 0; }
        }

        public virtual double AttachmentLength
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
