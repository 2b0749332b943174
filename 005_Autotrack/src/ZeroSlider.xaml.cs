/*
 * Zero-button handler for a slider template: it climbs from the button through its parent to the
 * enclosing Grid and sets the first Track in that Grid to 0.
 */
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows;

namespace Autotrack
{
    public partial class ZeroSlider : ResourceDictionary
    {
        private void zero_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            FrameworkElement panel = btn.Parent as FrameworkElement;
            Grid parentGrid = panel.Parent as Grid;
            Track slider = parentGrid.Children.OfType<Track>().First();
            slider.Value = 0;
        }
    }
}
