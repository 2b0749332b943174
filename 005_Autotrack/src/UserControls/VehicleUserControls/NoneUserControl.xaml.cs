/*
 * Code-behind for a WPF user control with no logic of its own; the constructor only loads the
 * layout defined in its XAML.
 */
using System.Windows.Controls;
using Autotrack.Models;
using Autotrack.Models.VehicleBuilders;
using Autodesk.AutoCAD.Runtime;

namespace Autotrack.UserControls.VehicleUserControls
{
    /// <summary>
    /// Interaction logic for NoneUserControl.xaml
    /// </summary>
    public partial class NoneUserControl : UserControl
    {
        public NoneUserControl()
        {
            InitializeComponent();
        }
    }
}
