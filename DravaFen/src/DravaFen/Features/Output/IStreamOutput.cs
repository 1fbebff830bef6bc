using System;
using System.Threading.Tasks;

namespace DravaFen.Features.Output
{
    /// <summary>
    /// One output a stream can be sent to; it reports when it starts or halts.
    /// </summary>
    public interface IStreamOutput
    {
        event EventHandler<bool> IsStartedChanged;

        Task StartAsync();

        Task StopAsync();
    }
}
