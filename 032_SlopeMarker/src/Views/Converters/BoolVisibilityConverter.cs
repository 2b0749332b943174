/*
 * Converts a boolean to a WPF Visibility and back for bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SlopeMarker.Views.Converters
{
    internal class BoolVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // False gives Hidden, which keeps the element's layout space, rather than Collapsed.
            return (bool) value ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var v = (Visibility) value;
            // Only Visible maps back to true, and both Hidden and Collapsed give false.
            return v == Visibility.Visible;
        }
    }
}
