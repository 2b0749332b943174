/*
 * Garbage vehicle editor code-behind: it loads its XAML and gives the base class the grid whose
 * model receives the builder.
 */
using System.Windows.Controls;

namespace Autotrack.Views.UserControls.VehicleUserControls.TruckUserControls
{
    /// <summary>
    /// GarbageUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class GarbageUserControl : VehicleChangedBaseUserControl
    {
        override protected Grid gridBase
        {
            get { return grid; }
        }

        public GarbageUserControl()
        {
            InitializeComponent();
        }
    }
}
