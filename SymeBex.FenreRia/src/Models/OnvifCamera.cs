/*
 * Holds a discovered camera's display name and network address, set once by the constructor and
 * read-only outside the class.
 */
using SoldeNia.Core.Desktop.Interfaces;

namespace SymeBex.FenreRia.Models
{
    public class OnvifCamera : IOnvifCamera
    {
        public OnvifCamera(string cameraName, string ipAddress)
        {
            CameraName = cameraName;
            IPAddress = ipAddress;
        }

        public string CameraName { get; private set; }

        public string IPAddress { get; private set; }
    }
}
