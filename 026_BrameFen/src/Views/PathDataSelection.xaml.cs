using System.Windows;

namespace BrameFen.Views
{
    public partial class PathDataSelection : Window
    {
        /// <summary>
        /// The layout holds no controls; it closes only through the window frame.
        /// </summary>
        public PathDataSelection()
        {
            InitializeComponent();
        }
    }
}
