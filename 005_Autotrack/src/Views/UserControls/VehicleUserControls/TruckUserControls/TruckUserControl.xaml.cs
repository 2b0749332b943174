/*
 * Truck editor code-behind: it loads its XAML and supplies the grid whose DataContext model
 * receives the builder when this control's DataContext changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Autotrack.Views.UserControls.VehicleUserControls.TruckUserControls
{
    /// <summary>
    /// TruckUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class TruckUserControl : VehicleChangedBaseUserControl
    {
        override protected Grid gridBase
        {
            get { return grid; }
        }

        public TruckUserControl()
        {
            InitializeComponent();
        }
    }
}
