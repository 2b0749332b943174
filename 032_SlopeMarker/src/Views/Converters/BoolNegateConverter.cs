/*
 * A value converter that returns the negation of a boolean in both directions, for two-way
 * bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SlopeMarker.Views.Converters
{
    internal class BoolNegateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws when the bound value is null or not a bool.
            var b = (bool) value;
            return !b;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var b = (bool) value;
            return !b;
        }
    }
}
