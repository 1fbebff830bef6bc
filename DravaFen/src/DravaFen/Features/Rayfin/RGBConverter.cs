using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DravaFen.Features.Rayfin
{
    public class RGBConverter : IValueConverter
    {
        /// <summary>
        /// No state is set up; the converter holds nothing between calls.
        /// </summary>
        public RGBConverter()
        {
        }

        /// <summary>
        /// A channel gain (0 to 3) to the whole hundredths a slider shows and the Update commands
        /// take, in the type of the bound property.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ChangeType(Math.Round(System.Convert.ToSingle(value) * 100), targetType, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToSingle(value) / 100f;
        }
    }
}
