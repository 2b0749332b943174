/*
 * Trailer editor code-behind: it loads its XAML and returns its named grid to the base class,
 * which forwards the builder to that grid's model.
 */
using System.Windows;
using System.Windows.Controls;

namespace Autotrack.Views.UserControls.VehicleUserControls.TrailerUserControls
{
    /// <summary>
    /// TrailerUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class TrailerUserControl : VehicleChangedBaseUserControl
    {
        override protected Grid gridBase
        {
            get { return grid; }
        }

        public TrailerUserControl()
        {
            InitializeComponent();
        }

    }
}
