/*
 * Maps a converter parameter of "path", "mouse" or "steer" to the pack URI of that tab's image in
 * the assembly's images folder, ignoring the bound value. Any other or null parameter yields null,
 * and conversion back is unsupported.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Autotrack.Views.DriveView.Models
{
    public class TabImageValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string p = parameter as string;
            string name = null;
            switch (p)
            {
                case "path":
                    name = "PathTrack.png";
                    break;
                case "mouse":
                    name = "MouseFollow.png";
                    break;
                case "steer":
                    name = "Drive.png";
                    break;
            }
            if (name == null) return null;
            return new Uri("pack://application:,,,/Autotrack;component/images/" + name);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
