/*
 * Holds the vehicle builder chosen in the settings view and reports changes to it through
 * INotifyPropertyChanged.
 */
using Autotrack.Annotations;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Models.VehicleBuilders.Builders;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Autotrack.Views.UserControls.VehicleSettingsModels
{
	public class VehicleSettingsViewModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		private IVehicleBuilder builder;
		public IVehicleBuilder CurrentBuilder
		{
			get => builder;
			// Raises the change event on every assignment, even when the same builder is set
			// again, so bound views are notified each time.
			set
			{
				builder = value;
				OnPropertyChanged(nameof(CurrentBuilder));
			}
		}

		public VehicleSettingsViewModel()
		{
		}

		[NotifyPropertyChangedInvocator]
		private void OnPropertyChanged([CallerMemberName] string name = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}
	}
}
