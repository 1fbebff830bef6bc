/*
 * Overlays timecode through a character generator on an MMixer exposed as IMPlugins; each encode
 * timer elapse calls EmbedData directly.
 */
using MLCHARGENLib;
using MPLATFORMLib;
using System.Timers;
using SymeBex.FenreRia.Interfaces;

namespace DravaFen.Features.DataSync;

public partial class TimecodeMixer : IMixer
{
    private readonly CoMLCharGenClass chargen;
    private readonly MMixerClass mixer;
    private System.Timers.Timer? encodeTimer;
    private bool overlayAdded;

    public IMPlugins Mixer => mixer;
    /// <summary>
    /// Runs EmbedData on the timer's thread-pool thread.
    /// </summary>
    private void EncodeTimer_Elapsed(object? sender, ElapsedEventArgs e)
    {
        EmbedData();
    }
}
