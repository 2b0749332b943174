/*
 * Car editor code-behind: it loads its XAML and exposes its named grid, so the base class can pass
 * the builder to that grid's model.
 */
using System.Windows;
using System.Windows.Controls;

namespace Autotrack.Views.UserControls.VehicleUserControls.TruckUserControls
{
    /// <summary>
    /// CarUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class CarUserControl : VehicleChangedBaseUserControl
    {
        override protected Grid gridBase
        {
            get { return grid; }
        }

        public CarUserControl()
        {
            InitializeComponent();
        }
    }
}
