/*
 * Code-behind for a WPF window that only loads its XAML and closes on request.
 */
using System.Windows;

namespace BrameFen.Views
{
    public partial class AxisSelectionView : Window
    {
        public AxisSelectionView()
        {
            InitializeComponent();
        }

        private void closeClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
