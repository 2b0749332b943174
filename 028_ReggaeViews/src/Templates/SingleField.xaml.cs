/*
 * Code-behind for a text field template that writes the text box to its bound source when focus
 * leaves, then reads the value back.
 */
using System.Windows;
using System.Windows.Controls;

namespace Reggae.Views.Templates
{
    /// <summary>
    /// Interaction logic for SingleField.xaml
    /// </summary>
    public partial class SingleField : UserControl
    {
        public SingleField()
        {
            InitializeComponent();  
        }

        /// <summary>
        /// Pushing and then pulling makes the box show the value the source holds after the update,
        /// rather than the raw typed text.
        /// </summary>
        private void text_LostFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateSource();
            ((TextBox)sender).GetBindingExpression (TextBox.TextProperty).UpdateTarget();
        }
    }
}
