using SymeBex.FenreRia.Models;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.FenreRia.Interfaces;
using System.Collections.Generic;

namespace DravaFen.Features.VideoSync;

public class StreamSyncVM
{
    private readonly IEnumerable<SoldeNiaPreview> previews;
    private readonly IEnumerable<ISoldeNiaStream> streamers;
    private RelayCommand startCmd;

    /// <summary>
    /// Created on first access and reused after that.
    /// </summary>
    public RelayCommand StartCmd => startCmd ??= new RelayCommand(Start);
}
