/*
 * WPF window that turns button clicks into four plain Action events: add to the current LS, remove
 * from it, focus it, or create a new LS. The window keeps no LS state; subscribers do all the
 * work, and the null-conditional invoke makes a click with no subscriber do nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BrameFen.Views
{
    /// <summary>
    /// Логика взаимодействия для LSManagerView.xaml
    /// </summary>
    public partial class LSManagerView : Window
    {
        public event Action AddToCurrentLS;
        public event Action RemoveFromCurrentLS;
        public event Action CreateNewLS;
        public event Action FocusCurrentLS;

        public LSManagerView()
        {
            InitializeComponent();
        }

        private void addToCurrent_Click(object sender, RoutedEventArgs e)
        {
            AddToCurrentLS?.Invoke();
        }

        private void removeFromCurrent_Click(object sender, RoutedEventArgs e)
        {
            RemoveFromCurrentLS?.Invoke();
        }

        private void focurCurrent_Click(object sender, RoutedEventArgs e)
        {
            FocusCurrentLS?.Invoke();
        }

        private void createNew_Click(object sender, RoutedEventArgs e)
        {
            CreateNewLS?.Invoke();
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
