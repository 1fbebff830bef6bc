/*
 * Read-only holder for a camera's name, IP address and whether an update is available, all set
 * once by the constructor.
 */
using SoldeNia.Core.Desktop.Interfaces;

namespace SymeBex.FenreRia.Models
{
    public class RayfinCamera : IOnvifCamera
    {
        public RayfinCamera(string cameraName, string ipAddress, bool isUpdateAvailable)
        {
            CameraName = cameraName;
            IPAddress = ipAddress;
            IsUpdateAvailable = isUpdateAvailable;
        }
        public string CameraName { get; private set; }
        public string IPAddress { get; private set; }
        public bool IsUpdateAvailable { get; private set; }
    }
}
