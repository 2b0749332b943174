/*
 * Shows the track-position dialog modally for a vehicle, bound to a view model that starts at the
 * current offset. Only a true dialog result returns the edited TrackOffset; any other result
 * returns the current offset unchanged.
 */
using System.Windows;
using Autotrack.Models.VehicleModels;

namespace Autotrack.Views
{
    class PathTrackingPositionSelectorController
    {
        public static double GetOffset(ComplexVehicle v, double currentTrackOffset)
        {
            PathTrackingPositionSelectorViewModel viewModel = new PathTrackingPositionSelectorViewModel(v, currentTrackOffset);
            PathTrackingPositionSelector selector = new PathTrackingPositionSelector();
            selector.DataContext = viewModel;

            if (selector.ShowDialog() == true)
            {
                return viewModel.TrackOffset;
            }

            return currentTrackOffset;
        }
    }


}
