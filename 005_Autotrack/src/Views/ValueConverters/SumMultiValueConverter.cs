/*
 * Adds up the bound values that are non-empty strings parsing as doubles in the binding culture.
 * Anything else, boxed numbers included, is skipped. A format string in the parameter shapes the
 * result; otherwise the sum is shown, or an empty string when nothing parsed.
 */
using MyLog;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Autotrack.Views.ValueConverters
{
    public class SumMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var doubles = new List<double>();

            foreach (var val in values)
            {
                double res;
                var str = val as string;
                if (!string.IsNullOrEmpty(str) && double.TryParse(str, NumberStyles.Float, culture, out res))
                    doubles.Add(res);
            }

            // Example: values "1.5", "abc" and a boxed 2.0 count only 1.5; with parameter "{0:F2}"
            // the result is "1.50".
            var format = parameter as string;
            var sum = doubles.Sum();
            string text;
            if (!string.IsNullOrEmpty(format))
                text = string.Format(culture, format, sum);
            else if (doubles.Count > 0)
                text = sum.ToString();
            else
                text = "";
            return text;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only: pushing a value back from the target throws.
            throw new NotSupportedException();
        }
    }
}
