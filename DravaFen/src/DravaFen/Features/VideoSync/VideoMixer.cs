/*
 * Wraps the MMixerClass passed to the constructor and exposes it read-only as Mixer.
 */
using MPLATFORMLib;
using DravaFen.ViewModels;

namespace DravaFen.Features.VideoSync;

public class VideoMixer
{
	public MMixerClass Mixer { get; }

	public VideoMixer(MMixerClass mixer)
	{
		Mixer = mixer;
	}
}
