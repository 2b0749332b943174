/*
 * Editor code-behind for vehicles without dimension fields: it loads its XAML and still exposes
 * its grid, so the builder is forwarded to that grid's model.
 */
using System.Windows;
using System.Windows.Controls;

namespace Autotrack.Views.UserControls.VehicleUserControls.TruckUserControls
{
    /// <summary>
    /// NoneDimensionsUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class NoneDimensionsUserControl : VehicleChangedBaseUserControl
    {
        override protected Grid gridBase
        {
            get { return grid; }
        }

        public NoneDimensionsUserControl()
        {
            InitializeComponent();
        }
    }
}
