/*
 * Presents the dashboard window for a DashboardModel and turns each button click into a plain .NET
 * event that outside code subscribes to, so the window itself holds no driving logic. The three go
 * buttons each raise RunnerChanged with their runner kind and then Drive, so a listener always
 * gets the runner choice before the drive request. Finish only closes the window and raises no
 * event. Every event is raised with the null-conditional operator, so a click with no subscriber
 * does nothing.
 */
using Autotrack.Views.DashboardView.Models;
using System;
using System.Windows;

namespace Autotrack.Views.DashboardView
{
    /// <summary>
    /// Interaction logic for DashboardWindow.xaml
    /// </summary>
    public partial class DashboardWindow : Window
    {
        public DashboardWindow(DashboardModel model)
        {
            // Set before InitializeComponent so the bindings built from the XAML find the model as
            // they are created, rather than waiting for a later context change.
            DataContext = model;

            InitializeComponent();
        }

        int warningTasksCount = 0;

        public event Action<int> SelectedHistoryIndexChanged;

        public event Action Drive;
        /// <summary>
        /// Raised ahead of Drive in goPath_Click, goMouse_Click and goDrive_Click, carrying the
        /// runner kind tied to that button.
        /// </summary>
        public event Action<SupportedRunners> RunnerChanged;
        public event Action Mark;
        public event Action OpenTracePoints;
        public event Action ResetToState;
        public event Action SelectPathOffset;
        private void sliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }



        private void MakeMark_Click(object sender, RoutedEventArgs e)
        {
            Mark?.Invoke();
        }

        private void stopStateRunner(object sender, RoutedEventArgs e)
        {
            
        }

        private void sliderExpander_Collapsed(object sender, RoutedEventArgs e)
        {

        }

        private void openTracePoints_Click(object sender, RoutedEventArgs e)
        {
            OpenTracePoints?.Invoke();
        }

        private void reset_Click(object sender, RoutedEventArgs e)
        {
            ResetToState?.Invoke();
        }

        private void finish_Click(object sender, RoutedEventArgs e)
        {
            // Closes the window directly; subscribers are not told through any of the events
            // above.
            this.Close();
        }

        private void goPath_Click(object sender, RoutedEventArgs e)
        {
            // The runner is announced first so that a handler of Drive can rely on the runner from
            // this click already having been delivered.
            RunnerChanged?.Invoke(SupportedRunners.Path);
            Drive?.Invoke();
        }

        private void goMouse_Click(object sender, RoutedEventArgs e)
        {
            RunnerChanged?.Invoke(SupportedRunners.Mouse);
            Drive?.Invoke();
        }

        private void goDrive_Click(object sender, RoutedEventArgs e)
        {
            RunnerChanged?.Invoke(SupportedRunners.Manual);
            Drive?.Invoke();
        }

        private void selectOffset_Click(object sender, RoutedEventArgs e)
        {
            SelectPathOffset?.Invoke();
        }

        private void sliderHistory_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            
        }
    }
}
