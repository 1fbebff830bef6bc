/*
 * Pairs video previews with streams and exposes a command that starts each stream on its paired
 * preview. The command is built on first access and has no can-execute check, so it is always
 * enabled.
 */
using SymeBex.FenreRia.Models;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.FenreRia.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace DravaFen.Features.VideoSync;

public class StreamSyncVM
{
    private readonly IEnumerable<SoldeNiaPreview> previews;
    private readonly IEnumerable<ISoldeNiaStream> streamers;
    private RelayCommand startCmd;

    public StreamSyncVM(IEnumerable<SoldeNiaPreview> previews, IEnumerable<ISoldeNiaStream> streamers)
    {
        this.previews = previews;
        this.streamers = streamers;
    }

    /// <summary>
    /// Starts every stream on its preview at once.
    /// </summary>
    private void Start()
    {
        // Zip pairs previews and streamers by position and stops at the end of the shorter
        // sequence, so any extra items in the longer one are not started.
        foreach (var (preview, streamer) in previews.Zip(streamers))
        {
            streamer.StartAsync(preview);
        }
    }

    public RelayCommand StartCmd => startCmd ??= new RelayCommand(Start);
}
