/*
 * Converts a PipeWaterType to its ISYBAU text for display, and maps the text back for binding
 * updates. Convert unboxes value directly, so it must be a PipeWaterType.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SewageUtilities;

namespace BrameFen.CADModels.Views.MainWindow.Views.ValueConverters
{
    public class PipeWaterTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            PipeWaterType type = (PipeWaterType)value;
            
            string text = PipeWaterTypeIsybauConverter.ToIsybau(type);
            
            return text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string value2 = value as string;
            // Only KR, KS and KM are mapped. Any other string, or a non-string, falls back to
            // Regenwasser.
            var type = PipeWaterType.REGENWASSER;
            switch (value2)
            {
                case "KR":
                    type = PipeWaterType.REGENWASSER;
                    break;
                case "KS":
                    type = PipeWaterType.SCHMUTZWASSER;
                    break;
                case "KM":
                    type = PipeWaterType.MISCHWASSER;
                    break;
            }

            return type;
        }
    }
    
}
