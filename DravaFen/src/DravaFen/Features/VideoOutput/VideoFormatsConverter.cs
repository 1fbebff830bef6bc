using System;
using System.Globalization;
using System.Windows.Data;
using MPLATFORMLib;
namespace DravaFen.Features.VideoOutput;

partial class VideoFormatsConverter : IValueConverter
{
    /// <summary>
    /// Shows a video format as its frame size and rate, e.g. "1920x1080 25".
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var props = (M_VID_PROPS)value;
        return string.Format(culture, "{0}x{1} {2:0.##}", props.nWidth, Math.Abs(props.nHeight), props.dblRate);
    }

    /// <summary>
    /// One-way only: a bound value can never be written back through this converter, and any
    /// attempt throws.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
