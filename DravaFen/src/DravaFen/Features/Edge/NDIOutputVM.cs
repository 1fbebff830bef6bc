using GalaSoft.MvvmLight.CommandWpf;
using MPLATFORMLib;
using SymeBex.FenreRia.Models;

namespace DravaFen.Features.Edge;
public partial class NDIOutputVM
{
    readonly int channel;

    readonly MRendererClass output;

    readonly SoldeNiaPreview preview;

    private RelayCommand startCmd;
    private RelayCommand stopCmd;

    /// <summary>
    /// Each command is built on first read and then reused. The lambdas do not await the returned
    /// work.
    /// </summary>
    public RelayCommand StopCmd => stopCmd ??= new RelayCommand(() => StopAsync());
    public RelayCommand StartCmd => startCmd ??= new RelayCommand(() => StartAsync());
}
