/*
 * Semi-trailer editor code-behind: it loads its XAML and supplies the grid whose DataContext model
 * gets the builder when this control's DataContext changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Autotrack.Views.UserControls.VehicleUserControls.TrailerUserControls
{
    /// <summary>
    /// SemiTrailerUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class SemiTrailerUserControl : VehicleChangedBaseUserControl
    {
        override protected Grid gridBase
        {
            get { return grid; }
        }

        public SemiTrailerUserControl()
        {
            InitializeComponent();
        }
    }
}
