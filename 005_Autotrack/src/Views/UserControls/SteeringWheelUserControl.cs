using System.Windows.Controls;

namespace Autotrack.Views.UserControls
{
    /// <summary>
    /// Place of the steering wheel picture in the drive window; the steering itself is done with
    /// WheelsUserControl.
    /// </summary>
    public class SteeringWheelUserControl : UserControl
    {
    }
}
