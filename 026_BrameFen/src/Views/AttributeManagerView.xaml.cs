/*
 * Code-behind for a WPF window whose only logic is loading its XAML and closing.
 */
using System.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.Views
{
    /// <summary>
    /// Логика взаимодействия для AttributeManagerView.xaml
    /// </summary>
    public partial class AttributeManagerView : Window
    {
        public AttributeManagerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Whatever control the XAML wires to this handler just closes the window.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
