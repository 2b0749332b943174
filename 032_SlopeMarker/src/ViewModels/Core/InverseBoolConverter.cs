using System;
using System.Globalization;
using System.Windows.Data;

namespace SlopeMarker.ViewModels
{
    /// <summary> True shown as false and back (the polyline choice is off while it is locked). </summary>
    internal class InverseBoolConverter : IValueConverter
    {
        public static InverseBoolConverter Instance { get; } = new InverseBoolConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;
    }
}
