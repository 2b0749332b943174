/*
 * A value converter that negates a boolean both ways, so a two-way binding round-trips the
 * inverted value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SlopeMarker.Views.Converters
{
    internal class BoolInvertConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws on a null value or a value that is not a bool.
            return !((bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !((bool)value);
        }
    }
}
