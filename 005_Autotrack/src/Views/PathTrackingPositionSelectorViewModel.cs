/*
 * Binding source for the track-position dialog. It exposes the vehicle, a symmetric allowed offset
 * range and the editable TrackOffset, which raises change notification.
 */
using Autotrack.Helpers;
using System.Windows;
using Autotrack.Models.VehicleModels;

namespace Autotrack.Views
{
    internal class PathTrackingPositionSelectorViewModel : Notify
    {
        public ComplexVehicle Vehicle
        {
            get;
        }

        public double TrackRightMaximum
        {
            // The maximum is half the front axle width plus half the front tire width. For
            // example, an axle of 1.8 and a tire of 0.2 give 0.9 + 0.1 = 1.0, so offsets run from
            // -1.0 to 1.0.
            get => Vehicle.FrontVehicle.Dimensions.FrontAxleWidth / 2 + Vehicle.FrontVehicle.Dimensions.FrontTireWidth / 2;
        }

        public double TrackLeftMaximum
        {
            get => -TrackRightMaximum;
        }

        double trackOffset;
        public double TrackOffset
        {
            get => trackOffset;
            set
            {
                trackOffset = value;
                OnPropertyChanged("TrackOffset");
            }
        }

        double originalTrackOffset;

        public PathTrackingPositionSelectorViewModel(ComplexVehicle vehicle, double originalTrackOffset)
        {
            Vehicle = vehicle;
            this.originalTrackOffset = originalTrackOffset;
            // The backing field is set directly because nothing is bound yet during construction.
            trackOffset = originalTrackOffset;
        }
    }
}
