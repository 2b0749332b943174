/*
 * Exposes a trailer's connection length from the builder's dimensions and re-announces it whenever
 * the builder changes, so bindings refresh.
 */
using Autotrack.Models.VehicleBuilders;

namespace Autotrack.Views.UserControls.VehicleUserControls.Models
{
    public class TrailerModel:VehicleUserControlModelBase
    {
        /// <summary>
        /// Null when there is no builder or its dimensions are not TrailerDimensions, so the getter
        /// then reads 0.
        /// </summary>
        private Autotrack.Models.TrailerDimensions dimensions { get { return (builder?.Dimensions) as Autotrack.Models.TrailerDimensions; } }
        public double ConnectionLength
        {
            set 
            { 
                dimensions.ConnectionLength = value;
                OnPropertyChanged("ConnectionLength");
            }
            get { return dimensions?.ConnectionLength??0; }
        }

        protected override void OnBuilderChanged()
        {
            OnPropertyChanged("ConnectionLength");
        }
    }
}
