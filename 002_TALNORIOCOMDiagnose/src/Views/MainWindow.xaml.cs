/*
 * Hosts the main window and turns its button clicks and version selection into Action events that
 * outside code subscribes to; the window itself does no diagnostic work. Handlers run
 * synchronously. After a version switch, the clear-demand-load action and the setup action, the
 * window rebinds its DataContext so bindings reread the view model.
 */
using _TALNORIO_COM_Diagnose.Models;
using System;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Controls;

namespace _TALNORIO_COM_Diagnose.Views
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public event Action RefreshDiagnostics;
        public event Action RunRegisterBat;
        public event Action RunClearDemandLoad;
        public event Action RunSetupV7;
        public event Action SwitchToVersion;

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call this before any handler runs so the bindings have a MainViewModel to read.
        /// </summary>
        public void Initialize(MainViewModel model)
        {
            this.DataContext = model;

            ((MainViewModel)this.DataContext).SelectedVersion = model.SelectedVersion;
        }

        /// <summary>
        /// Clearing the DataContext and restoring the same object makes every binding re-evaluate.
        /// This picks up properties such as SelectedVersion that raise no change notification.
        /// </summary>
        private void RebindView()
        {
            var viewModel = this.DataContext;
            this.DataContext = null;
            this.DataContext = viewModel;
        }

        private void diagnoseVersion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshDiagnostics?.Invoke();
        }

        /// <summary>
        /// The rebind comes after the event because the subscribers run synchronously first, so the
        /// rebind reads the values they have updated.
        /// </summary>
        private void switchVersion_Click(object sender, RoutedEventArgs e)
        {
            SwitchToVersion?.Invoke();
            RebindView();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Raises the same event as a version selection change, with no rebind afterwards.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            RefreshDiagnostics?.Invoke();
        }

        /// <summary>
        /// Unlike the two handlers that follow, this one does not rebind the view.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            RunRegisterBat?.Invoke();
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            RunClearDemandLoad?.Invoke();
            RebindView();
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            RunSetupV7?.Invoke();
            RebindView();
        }
    }
}
