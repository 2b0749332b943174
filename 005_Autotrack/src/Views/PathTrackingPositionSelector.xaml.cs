/*
 * Code-behind for the dialog where a track offset is picked. OK sets DialogResult to true, and the
 * controller reads that to accept the offset bound in its view model.
 */
using System.Windows;
using Autotrack.Models.VehicleModels;

namespace Autotrack.Views
{
    /// <summary>
    /// Interaction logic for PathTrackingPositionSelector.xaml
    /// </summary>
    public partial class PathTrackingPositionSelector : Window
    {
        public PathTrackingPositionSelector()
        {
            this.InitializeComponent();
        }

        void cancel_Click(object sender, RoutedEventArgs e)
        {
        }

        void ok_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }
    }
}
