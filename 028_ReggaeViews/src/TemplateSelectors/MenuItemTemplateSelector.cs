/*
 * Chooses a menu entry template: a null item is drawn with the Separator template, and any other
 * item with the Item template.
 */
using System.Windows;
using System.Windows.Controls;

namespace Reggae.Views.TemplateSelectors
{
    public class MenuItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Item { get; set; }
        public DataTemplate Separator { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
            {
                return Separator;
            }

            return Item;
        }
    }
}
