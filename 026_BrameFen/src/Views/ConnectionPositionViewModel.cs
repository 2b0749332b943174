/*
 * Bindable state for choosing a connection angle: four degree values (current, slider, minimum and
 * maximum), each setter handing its assignment as a lambda to the inherited OnPropertyChanged; the
 * setters themselves do no range checks.
 */
using DTM.DTM.Views.ColorRangesModels;

namespace BrameFen.Views
{
    class ConnectionPositionViewModel : Notify
    {
        private double _angleDeg;
        private double _sliderAngleDeg;
        private double _minAngleDeg;
        private double _maxAngleDeg;

        public double AngleDeg { get => _angleDeg; set => OnPropertyChanged(() => _angleDeg = value); }
        public double SliderAngleDeg { get => _sliderAngleDeg; set => OnPropertyChanged(() => _sliderAngleDeg = value); }
        public double MinAngleDeg { get => _minAngleDeg; set => OnPropertyChanged(() => _minAngleDeg = value); }
        public double MaxAngleDeg { get => _maxAngleDeg; set => OnPropertyChanged(() => _maxAngleDeg = value); }
    }
}
