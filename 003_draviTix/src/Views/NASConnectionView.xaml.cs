/*
 * Code-behind for a window whose DataContext is a NASConnectionViewModel. It splits the list's
 * width evenly across its columns, tells the view model when the window closes, and scrolls to the
 * selected id or selects from the search results.
 */
using _draviTix.ViewModel.NASConnectionModels;
using System.Windows;
using System.Windows.Controls;

namespace _draviTix.Views
{
    /// <summary>
    /// Interaction logic for NASConnectionView.xaml
    /// </summary>
    public partial class NASConnectionView : System.Windows.Window
    {
        private NASConnectionViewModel model { get => (NASConnectionViewModel)this.DataContext; }
        public NASConnectionView()
        {
            InitializeComponent();
            
        }

        private void ListView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ListView listView = (ListView)sender;

            // Each column gets an equal share of the list's actual width, so 600 pixels over 3
            // columns gives 200 each.
            var width = listView.ActualWidth/gridview.Columns.Count;
            foreach (var col in gridview.Columns)
            {
                col.Width = width;
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            model.OnClosing();
            base.OnClosing(e);
        }
        private void selectedIdChanged(object sender, SelectionChangedEventArgs e)
        {
            // Scrolling happens only while the search box or the search result list has focus, so
            // other selection changes leave the scroll position alone.
            if (!searchBox.IsFocused && !searchResult.IsFocused)
            {
                return;
            }

            if (string.IsNullOrEmpty(model.SelectedItemId))
            {
                return;
            }

            ListView listView = (ListView)sender;
            listView.ScrollIntoView(model.SelectedItemId);

        }
        

        private void selectedSearchResult_Changed(object sender, SelectionChangedEventArgs e)
        {
            model.SelectFromSearchResult();
            
        }
    }
}
