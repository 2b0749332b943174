/*
 * Code-behind of the slope dialog window. It tells the model when the window closes and lets the
 * dialog close either for good or with Reopen set. StartGui reads Reopen after the modal window
 * returns and builds a new dialog when it is set.
 */
using System.ComponentModel;
using System.Windows;
using SlopeMarker.ViewModels;
using SlopeMarker.ViewModels.SlopeViews;

namespace SlopeMarker.Views
{
    public partial class SlopeView : ISlopeViewNavigation
    {
        /// <summary>
        /// Set by CloseAndOpen and read by StartGui after the window has closed.
        /// </summary>
        public bool Reopen;

        public SlopeView()
        {
            InitializeComponent();
            Closing += SlopeView_Closing;
        }

        private void SlopeView_Closing(object sender, CancelEventArgs e)
        {
            ((SlopeViewModel)DataContext).Closing();
        }

        /// <summary>
        /// The cast calls Window.Close, because this class declares its own Close members.
        /// </summary>
        private void Close(object sender, RoutedEventArgs e)
        {
            ((Window)this).Close();
        }

        public void CloseAndOpen()
        {
            Reopen = true;
            ((Window)this).Close();
        }

        void ISlopeViewNavigation.Close() => ((Window)this).Close();

    }
}
