using System;
using System.Globalization;
using System.Windows.Data;

namespace DravaFen.Features.Rayfin;

public partial class GridRowConverter : IValueConverter
{
    /// <summary>
    /// Aux slots are numbered from 1 and laid out two to a row.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return ((int)value - 1) / 2;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
