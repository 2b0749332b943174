using System.Windows;
using System.Windows.Controls;

namespace _draviTix.Views
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : System.Windows.Window
    {
        /// <summary>
        /// The constructor only builds the XAML tree; there is no further code-behind.
        /// </summary>
        public MainView()
        {
            InitializeComponent();
        }
    }
}
