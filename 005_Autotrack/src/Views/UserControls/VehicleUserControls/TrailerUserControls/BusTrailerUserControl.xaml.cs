/*
 * Bus trailer editor code-behind: it loads its XAML and gives the base class its named grid, whose
 * model receives the builder on DataContext changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Autotrack.Views.UserControls.VehicleUserControls.TrailerUserControls
{
    /// <summary>
    /// BusTrailerUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class BusTrailerUserControl : VehicleChangedBaseUserControl
    {
        override protected Grid gridBase
        {
            get { return grid; }
        }

        public BusTrailerUserControl()
        {
            InitializeComponent();
        }
    }
}
