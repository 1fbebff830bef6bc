using System;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// Looks up a camera's RTSP address; null when the camera cannot give one.
    /// </summary>
    public interface IRTSPGrabber
    {
        Task<Uri> GetRTSPUriAsync(string username, string password, string ipAddress);
    }
}
