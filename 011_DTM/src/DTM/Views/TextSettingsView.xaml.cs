/*
 * Code-behind for the text settings window; it creates a TextSettingsViewModel and accepts OK only
 * when validation reports no errors.
 */
using DTM.DTM.Models;
using DTM.DTM.ViewModels;
using System.Windows;

namespace DTM.DTM.Views
{
    /// <summary>
    /// Interaction logic for TextSettingsView.xaml
    /// </summary>
    public partial class TextSettingsView : Window
    {
        /// <summary>
        /// The view model edits this formatter while the user types, so its values change even if
        /// the dialog is cancelled.
        /// </summary>
        public TextFormatter Formatter { get => model.TextFormatter; }
        private TextSettingsViewModel model { get => (TextSettingsViewModel)DataContext; }
        public TextSettingsView(TextFormatter textFormatter = null)
        {
            InitializeComponent();
            DataContext = new TextSettingsViewModel(textFormatter);            
        }
        private void OkClick(object sender, RoutedEventArgs e)
        {
            if (model.HasErrors)
            {
                MessageBox.Show("Please correct errors", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            DialogResult = true;
            Close();
        }
        private void CancelClick(object sender, RoutedEventArgs e)
        {            
            // Setting DialogResult closes a window opened with ShowDialog.
            DialogResult = false;
        }
    }
}
