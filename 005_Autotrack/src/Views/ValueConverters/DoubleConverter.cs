/*
 * Shows a double as fixed-point text and parses it back, rounded. A ConverterParameter that parses
 * as an integer overrides Decimals for that call; anything else falls back to Decimals.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Autotrack.Views.ValueConverters
{
    public class DoubleConverter : IValueConverter
    {
        public int Decimals { get; set; } = 2;

        private int GetDecimals(object value)
        {
            var decimals = Decimals;
            var temp = value as string;
            if (!String.IsNullOrEmpty(temp))
            {
                int t;
                if (Int32.TryParse(temp, out t))
                    decimals = t;
            }
            return decimals;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var decimals = GetDecimals(parameter);
            // Example: value 3.14159 with parameter "3" formats with "F3" and gives "3.142". The
            // value must be a boxed double or the cast throws.
            return ((double)value).ToString("F" + decimals, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var decimals = GetDecimals(parameter);
            var temp = (string)value;
            // Double.Parse throws on text that does not parse in the binding culture.
            var result = Double.Parse(temp, culture);
            result = Math.Round(result, decimals);
            return result;
        }
    }
}
