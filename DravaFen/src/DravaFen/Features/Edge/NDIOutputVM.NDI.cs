using MPLATFORMLib;
using SymeBex.FenreRia.Models;
using System.Threading.Tasks;

namespace DravaFen.Features.Edge;

public partial class NDIOutputVM
{
    public NDIOutputVM(int channel, MRendererClass output, SoldeNiaPreview preview)
    {
        this.channel = channel;
        this.output = output;
        this.preview = preview;
    }

    /// <summary>
    /// Sends the channel's preview out through the renderer.
    /// </summary>
    private Task StartAsync()
    {
        return Task.Run(() => output.ObjectStart(preview));
    }

    private Task StopAsync()
    {
        return Task.Run(() => output.ObjectClose());
    }
}
