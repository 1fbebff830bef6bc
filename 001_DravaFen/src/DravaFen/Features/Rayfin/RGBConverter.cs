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
    }
}
