/*
 * WPF window for driving, bound to a DriveModel passed through Initialize. It sets the global
 * IsDriving flag while it is open, places itself once on load, and turns button clicks, the
 * fast-move checkbox and the mouse wheel into speed changes, mark requests, model refreshes or
 * closing. Initialize must be called before showing, because the constructor does not load the
 * XAML.
 */
using Autotrack.Models;
using Autotrack.Runners;
using Autotrack.Views.UserControls;
using Ninject;
using System;

using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Autotrack.Views.DriveView
{
    /// <summary>
    /// Interaction logic for DriveWindow.xaml
    /// </summary>
    public partial class DriveWindow : Window
    {
        private DriveModel model;

        public DriveWindow()
        {
            // The flag is cleared when the window closes.
            myPlugin.DI.Get<GlobalSettings>().IsDriving = true;
            Closed += (_,__) => myPlugin.DI.Get<GlobalSettings>().IsDriving = false;
            Loaded += DriveWindow_Loaded;
        }

        /// <summary>
        /// Sets a fixed screen position on the first load only; the handler unsubscribes itself.
        /// </summary>
        private void DriveWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Left = 100;
            this.Top = 300;
            Loaded -= DriveWindow_Loaded;
        }

        public event Action<double> SteerAngleChanged;
        public event Action MakeMark;

        /// <summary>
        /// DataContext is set before InitializeComponent so bindings find the model when the XAML
        /// elements are created.
        /// </summary>
        public void Initialize(DriveModel m)
        {
            this.DataContext = m;
            InitializeComponent();

            this.model = m;
            wheelControl.Initialize(m.Vehicle, !m.SupportFastMove);
        }

        private void steerChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        private void SingleStep_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Stops the vehicle by setting speed to zero; the window stays open.
        /// </summary>
        private void Stop_Click(object sender, RoutedEventArgs e)
        {
            model.Speed = 0;
        }

        private void Speed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        private void mark_Click(object sender, RoutedEventArgs e)
        {
            MakeMark?.Invoke();
        }

        private void moveFast_Checked(object sender, RoutedEventArgs e)
        {
            model.FastMoveUpdated();
        }

        private void moveFast_Unchecked(object sender, RoutedEventArgs e)
        {
            model.FastMoveUpdated();
        }

        private void stopAndClose_Click(object sender, RoutedEventArgs e)
        {
            model.Speed = 0;
            this.Close();
        }

        /// <summary>
        /// Delta is divided by 10 in integer arithmetic: one notch of -120 with SmallChange 0.1
        /// moves a value of 2 to 0.8. Deltas below 10 in size change nothing, and the result is
        /// clamped at 0.
        /// </summary>
        private void mouse_Wheel(object sender, MouseWheelEventArgs e)
        {
            var val = sliderSpeed.Value + e.Delta / 10 * sliderSpeed.SmallChange;
            if (val < 0.0) val = 0;
            sliderSpeed.Value = val;
        }
    }
}
