using System;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Services
{
    /// <summary>
    /// A found camera that can give the RTSP address to connect a channel to.
    /// </summary>
    public interface IRTSPCamera
    {
        Task<Uri> GetRTSPAddress();
    }
}
