/*
 * Code-behind for a WPF dialog. OK and cancel set DialogResult, while the reset and radio handlers
 * pass the user's choice to the AttributesAssignModel held in DataContext, so DataContext must
 * hold that type before any of them fires.
 */
using CadPlugin.RenlaTro.SewageElements;
using System.Windows;
using System.Windows.Controls;


namespace BrameFen.CADModels.MainPathCreator
{
	/// <summary>
	/// Interaction logic for AttributesAssign.xaml
	/// </summary>
	public partial class AttributesAssign : Window
	{
		public AttributesAssign()
		{
			this.InitializeComponent();
		}

		private void buttonOk_Cancel( object sender, RoutedEventArgs e )
		{
			this.DialogResult = true;
			this.Close();
		}

		private void buttonCancel_Click( object sender, RoutedEventArgs e )
		{
			// On a window opened with ShowDialog, assigning DialogResult also closes it.
			this.DialogResult = false;
		}


		private void Button_Click( object sender, RoutedEventArgs e )
		{
			(this.DataContext as AttributesAssignModel).Reset();
		}

		/// <summary>
		/// Each radio handler stores its matching AttributeCombination in the model's Combo.
		/// </summary>
		private void radioButton_DmpSmp( object sender, RoutedEventArgs e )
		{
			(this.DataContext as AttributesAssignModel).Combo = AttributeCombination.DmpSmp;
		}

		private void radioButton_DmpDepth( object sender, RoutedEventArgs e )
		{
			(this.DataContext as AttributesAssignModel).Combo = AttributeCombination.DmpDepth;
		}
		private void radioButton_SmpDepth( object sender, RoutedEventArgs e )
		{
			(this.DataContext as AttributesAssignModel).Combo = AttributeCombination.SmpDepth;
		}
	}
}
