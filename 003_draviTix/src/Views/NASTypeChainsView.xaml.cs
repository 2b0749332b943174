using System.Windows;
using System.Windows.Controls;

namespace _draviTix.Views
{
    /// <summary>
    /// Interaction logic for NASTypeChainsView.xaml
    /// </summary>
    public partial class NASTypeChainsView : Window
    {
        /// <summary>
        /// The constructor only builds the XAML tree; there is no further code-behind.
        /// </summary>
        public NASTypeChainsView()
        {
            InitializeComponent();
        }
    }
}
