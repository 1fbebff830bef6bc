using System.Globalization;
using System.Windows.Data;
namespace DravaFen.Features.VideoOutput;

partial class VideoFormatsConverter : IValueConverter
{
    /// <summary>
    /// One-way only: a bound value can never be written back through this converter, and any
    /// attempt throws.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
