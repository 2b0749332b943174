/*
 * Code-behind for a WPF dialog that uses itself as its data context for the Export and Diagnose
 * flags. It sets a true dialog result when start is clicked.
 */
using System.Windows;
using System.Windows.Controls;

namespace Autotrack.debugging.Diagnostics
{
    /// <summary>
    /// Interaction logic for StartDiagnosticsWindow.xaml
    /// </summary>
    public partial class StartDiagnosticsWindow : Window
    {
        public bool Export { get; set; } = false;
        public bool Diagnose { get; set; } = true;

        public StartDiagnosticsWindow()
        {
            InitializeComponent();
            DataContext = this;
        }

        private void export_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void start_Clicked(object sender, RoutedEventArgs e)
        {
            // A true DialogResult makes ShowDialog return true, so the caller can tell that start
            // was chosen.
            DialogResult = true;
            Close();
        }
    }
}
