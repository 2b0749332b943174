/*
 * A window that shows an AdjustPolylinesViewModel, which also serves as its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using SlopeMarker.ViewModels.AdjustPolylines;

namespace SlopeMarker.Views
{
    public partial class AdjustPolylinesView : Window
    {
        private AdjustPolylinesViewModel model;

        public AdjustPolylinesView(AdjustPolylinesViewModel model)
        {
            InitializeComponent();

            this.model = model;
            DataContext = model;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The button disposes the model before closing, so the model's cleanup runs while the
            // window is still open.
            model.Dispose();

            Close();
        }
    }
}
