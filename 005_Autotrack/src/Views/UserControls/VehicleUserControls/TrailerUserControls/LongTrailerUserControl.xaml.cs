/*
 * Long trailer editor code-behind: it loads its XAML and exposes its named grid, so the base class
 * can pass the builder to that grid's model.
 */
using System.Windows;
using System.Windows.Controls;

namespace Autotrack.Views.UserControls.VehicleUserControls.TrailerUserControls
{
    /// <summary>
    /// LongTrailerUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class LongTrailerUserControl : VehicleChangedBaseUserControl
    {
        override protected Grid gridBase
        {
            get { return grid; }
        }

        public LongTrailerUserControl()
        {
            InitializeComponent();
        }
    }
}
