using System.ComponentModel;
using System.Windows;
using BrameFen.Views;
using CadPlugin.RenlaTro.Views.ConnectionPositionsViews.Model;

namespace CadPlugin.RenlaTro.Views.ConnectionPositionsViews
{
    /// <summary>
    /// The connection-angle dialog ConnectionPositionController opens (for a branch pipe on a pipe
    /// or an input pipe on a shaft); OK closes it with DialogResult true and AngleDeg the angle.
    /// </summary>
    public partial class ConnectionPositionView : Window
    {
        public enum ElementType
        {
            Pipe,
            Shaft
        }

        private ConnectionPositionViewModel model { get; }
        private CanvasDrawManager drawManager { get; }

        public double AngleDeg => model.AngleDeg;

        public ConnectionPositionView(CirclePositionCalculator calc, InputData input, ElementType type)
        {
            InitializeComponent();
            header.Text = (type == ElementType.Pipe ? "Haltung " : "Schacht ") + input.MainElementName
                + " - " + input.ConnectionPipeName;
            model = new ConnectionPositionViewModel
            {
                MinAngleDeg = 0,
                MaxAngleDeg = 360,
                AngleDeg = input.InitialAngleDeg,
                SliderAngleDeg = input.InitialAngleDeg
            };
            DataContext = model;
            drawManager = new CanvasDrawManager(canvas, calc, input.InitialAngleDeg);
            drawManager.AngleChanged += () =>
            {
                model.AngleDeg = drawManager.CurrentAngle;
                model.SliderAngleDeg = drawManager.CurrentAngle;
            };
            model.PropertyChanged += Model_PropertyChanged;
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The slider and the text box move the drawing; a drag on the canvas sets both.
            if (e.PropertyName == nameof(ConnectionPositionViewModel.SliderAngleDeg) && drawManager.CurrentAngle != model.SliderAngleDeg)
            {
                drawManager.SetNewAngle(model.SliderAngleDeg);
                model.AngleDeg = model.SliderAngleDeg;
            }
            else if (e.PropertyName == nameof(ConnectionPositionViewModel.AngleDeg) && drawManager.CurrentAngle != model.AngleDeg)
            {
                drawManager.SetNewAngle(model.AngleDeg);
                model.SliderAngleDeg = model.AngleDeg;
            }
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
