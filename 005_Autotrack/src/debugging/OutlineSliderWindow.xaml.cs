/*
 * Code-behind whose constructor only loads the window's XAML-defined content via
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;


namespace Autotrack.debugging
{
    /// <summary>
    /// Interaction logic for OutlineSliderWindow.xaml
    /// </summary>
    public partial class OutlineSliderWindow : Window
    {
        public OutlineSliderWindow()
        {
            InitializeComponent();
        }
    }
}
