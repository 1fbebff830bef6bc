using System.Drawing;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// A live device input: devices are chosen by type ("video", "video::line-in", "audio") before it starts.
    /// </summary>
    public interface ILiveSource
    {
        int DeviceSet(string bsDeviceType, string bsName, string bsParam);

        Size GetResolution();

        Task StartAsync();

        Task StopAsync();
    }
}
