/*
 * Returns the object itself or its nearest visual-tree ancestor of type T, or null when nothing
 * matches or the input is not a DependencyObject.
 */
using System.Windows;
using System.Windows.Media;

namespace CadPlugin.Common.WPF
{
    public class VisualTreeHelpers
    {
        public static T GetVisualParent<T>(object childObject) where T : System.Windows.Media.Visual
        {
            DependencyObject child = childObject as DependencyObject;
            while ((child != null) && !(child is T))
            {
                child = VisualTreeHelper.GetParent(child);
            }
            return child as T;
        }
    }
}
