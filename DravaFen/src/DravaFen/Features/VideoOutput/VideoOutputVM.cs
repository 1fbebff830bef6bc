using GalaSoft.MvvmLight;

namespace DravaFen.Features.VideoOutput
{
	/// <summary>
	/// The video output of one channel, held by PriorityVideo as SoldeNiaOutputVM.
	/// </summary>
	public class VideoOutputVM : ObservableObject
	{
	}
}
