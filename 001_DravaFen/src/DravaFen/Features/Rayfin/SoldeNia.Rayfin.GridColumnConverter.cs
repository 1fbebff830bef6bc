using System;
using System.Globalization;
using System.Windows.Data;

namespace DravaFen.Features.Rayfin
{
	public partial class GridColumnConverter : IValueConverter
	{
		/// <summary>
		/// The converter is one-way; a TwoWay binding that writes back would throw here.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
