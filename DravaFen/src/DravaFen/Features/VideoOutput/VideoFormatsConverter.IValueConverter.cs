using System.Windows.Data;

namespace DravaFen.Features.VideoOutput
{
	internal partial class VideoFormatsConverter : IValueConverter
	{
	}
}
