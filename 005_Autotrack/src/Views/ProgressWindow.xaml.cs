/*
 * Progress dialog whose bar maximum is the total step count. Its Stop button raises StopExecution
 * for whoever subscribed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Autotrack.Views
{
    /// <summary>
    /// Interaction logic for ProgressWindow.xaml
    /// </summary>
    public partial class ProgressWindow : Window
    {
        public event Action StopExecution;

        public ProgressWindow(int totalSteps)
        {
            InitializeComponent();
            progress.Maximum = totalSteps;
        }

        public void AddStep(int count = 1)
        {
            // BeginInvoke queues the increment on the window's UI thread, so AddStep can be called
            // from a worker thread without blocking it.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                progress.Value += count;
            }));
        }

        void stop_Click(object sender, RoutedEventArgs e)
        {
            StopExecution?.Invoke();
        }
    }
}
