using System;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// The view model of one selectable input of a channel; only one of a channel's inputs runs at a time.
    /// </summary>
    public interface IPreviewInputVM
    {
        event EventHandler<bool?> IsStartedChanged;

        bool? IsStarted { get; }

        Task StopAsync();
    }
}
