/*
 * Modal dialog that fills a RenameModel through data binding; callers go only through the static
 * GetRenameParameters, since the constructor is private.
 */
using System.Windows;

using BrameFen.Views.KSoptModels;

namespace BrameFen.Views
{
    /// <summary>
    /// Логика взаимодействия для RenameSelector.xaml
    /// </summary>
    public partial class RenameSelector : Window
    {
        static public RenameModel GetRenameParameters()
        {
            RenameModel result = new RenameModel();
            var window = new RenameSelector();
            window.DataContext = result;
            var dialogResult = window.ShowDialog();
            // ShowDialog returns a nullable bool; only true, set by OK, yields the model, so
            // Cancel or closing the window returns null.
            return dialogResult == true ? result : null;
        }

        private RenameSelector()
        {
            InitializeComponent();
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }



    }
}
