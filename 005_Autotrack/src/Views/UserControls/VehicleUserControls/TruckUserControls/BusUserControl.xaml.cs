/*
 * Bus editor code-behind: it loads its XAML and supplies the grid through which the base class
 * passes the builder to the model.
 */
using System.Windows.Controls;

namespace Autotrack.Views.UserControls.VehicleUserControls.TruckUserControls
{
    /// <summary>
    /// BusUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class BusUserControl : VehicleChangedBaseUserControl
    {
        override protected Grid gridBase
        {
            get { return grid; }
        }

        public BusUserControl()
        {
            InitializeComponent();
        }
    }
}
