/*
 * Truck box editor code-behind: it loads its XAML and returns its named grid, through which the
 * base class passes the builder to the model.
 */
using System.Windows;
using System.Windows.Controls;

namespace Autotrack.Views.UserControls.VehicleUserControls.TruckUserControls
{
    /// <summary>
    /// TruckBoxUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class TruckBoxUserControl : VehicleChangedBaseUserControl
    {
        override protected Grid gridBase
        {
            get { return grid; }
        }

        public TruckBoxUserControl()
        {
            InitializeComponent();
        }
    }
}
