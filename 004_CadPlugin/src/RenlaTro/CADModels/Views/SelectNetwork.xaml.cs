using System.Collections.Generic;
using System.Linq;
using System.Windows;
using NetworksOnSameFeatureLayer = CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.NetworkData;
using System.ComponentModel;

namespace CadPlugin.RenlaTro.CADModels.Views
{
	/// <summary>
	/// Interaction logic for SelectNetwork.xaml
	/// </summary>
	public partial class SelectNetwork : Window
	{
		/// <summary>
		/// Networks to choose from networksOnSameFeatureLayer
		/// </summary>
		public IEnumerable<NetworksOnSameFeatureLayer> Networks
		{
			get;
		}
		/// <summary>
		/// The selected Network
		/// </summary>
		public NetworksOnSameFeatureLayer SelectedData
		{
			get;
			set;
		}

		internal SelectNetwork(IEnumerable<NetworksOnSameFeatureLayer> data)
		{
			InitializeComponent();
			Networks = data;
			DataContext = this;
			this.Closing += SelectNetwork_Closing;
		}

		/// <summary>
		/// if the user clicked the cancel button
		/// </summary>
		bool userCanceled = true;
		/// <summary>
		/// Closing the window any way other than OK or double click clears the selection, so a null
		/// SelectedData means cancelled.
		/// </summary>
		private void SelectNetwork_Closing(object sender, CancelEventArgs e)
		{
			if (userCanceled)
				SelectedData = null;
		}

		private void ok_Click(object sender, RoutedEventArgs e)
		{
			// Marks the dialog as accepted before Close triggers the Closing handler.
			userCanceled = false;
			Close();
		}

		private void network_DoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// A double click accepts the item bound to SelectedData, the same way OK does.
			userCanceled = false;
			Close();
		}
	}
}
