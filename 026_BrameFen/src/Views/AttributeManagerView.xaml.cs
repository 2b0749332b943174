using System.Windows;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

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
        /// Only closes the window; the Decimal checkbox value is not read here.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
