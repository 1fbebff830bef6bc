using System;
using System.Globalization;
using System.Windows.Data;

namespace DravaFen.Features.Rayfin
{
	public partial class GridColumnConverter : IValueConverter
	{
		/// <summary>
		/// Aux slots are numbered from 1 and laid out two to a row.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ((int)value - 1) % 2;
		}

		/// <summary>
		/// The converter is one-way; a TwoWay binding that writes back would throw here.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
