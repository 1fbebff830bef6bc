using System;
using System.Drawing;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// A video source that a preview, a recorder or an overlay can attach to once it has started.
    /// </summary>
    public interface IPreviewInput
    {
        event EventHandler<bool?> IsStartedChanged;

        bool? IsStarted { get; }

        MPLATFORMLib.IMObject GetMObject();

        Size GetResolution();

        Task StartAsync();

        Task StopAsync();
    }
}
