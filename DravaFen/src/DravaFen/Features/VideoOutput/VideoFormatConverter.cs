namespace DravaFen.Features.VideoOutput
{
	/// <summary>
	/// The same converter under its other name: it converts as VideoFormatsConverter does.
	/// </summary>
	internal partial class VideoFormatConverter : VideoFormatsConverter
	{
	}
}
