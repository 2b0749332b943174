/*
 * Code-behind for a dialog window that passes button clicks to the LoadSelectionViewModel held in
 * its DataContext and closes with a true result when confirmed. Colors are edited per item: the
 * clicked button's DataContext is cast to a SingleDisplayItem, and its HatchColor is changed
 * through a Windows Forms color dialog.
 */
using _draviTix.ViewModel.LoadSelectionModels;
using LoadSelectionViewModel = _draviTix.ViewModel.LoadSelectionViewModel;


namespace _draviTix.Views
{
    /// <summary>
    /// Interaction logic for LoadSelection.xaml
    /// </summary>
    public partial class LoadSelection : System.Windows.Window
    {
        public LoadSelection()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            // Setting DialogResult to true makes ShowDialog return true to the caller.
            this.DialogResult = true;

            Close();
        } 

        private void ChangeColor_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.Button source = (System.Windows.Controls.Button)e.Source;
            SingleDisplayItem data = (SingleDisplayItem)source.DataContext;

            System.Windows.Forms.ColorDialog dialog = new System.Windows.Forms.ColorDialog();
            // Starting the dialog at the item's current color means a cancel leaves it as it was,
            // because HatchColor is only written on OK.
            dialog.Color = data.HatchColor;

            
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) //will return true if the user presses ok.
            {
                data.HatchColor = dialog.Color;
            }
        }

        private void ToggleClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // The cast expects the DataContext to be a LoadSelectionViewModel; any other type
            // throws InvalidCastException.
            LoadSelectionViewModel model = (LoadSelectionViewModel)this.DataContext;
            model.ToggleLoadAll();
        }


        private void LoadPredefinedClick(object sender, System.Windows.RoutedEventArgs e)
        {
            LoadSelectionViewModel model = (LoadSelectionViewModel)this.DataContext;
            model.LoadPredefined();
        }
        private void LoadNotPredefinedClick(object sender, System.Windows.RoutedEventArgs e)
        {
            LoadSelectionViewModel model = (LoadSelectionViewModel)this.DataContext;
            model.LoadNotPredefined();
        }
    }
}
