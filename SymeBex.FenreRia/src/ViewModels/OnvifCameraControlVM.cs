/*
 * Holds the credentials entered for a camera and resolves that camera's RTSP stream address.
 * GetRTSPAddress either builds a fixed address from the camera's IP or asks the injected grabber
 * using the stored username and password. The result is exposed through RTSPAddress, and
 * IsFetchingAddress marks the lookup as busy so bindings can react while it runs.
 */
using GalaSoft.MvvmLight;

using SoldeNia.Core.Desktop.Interfaces;

using SymeBex.FenreRia.Services;

using System;
using System.Linq;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.ViewModels
{
    public class OnvifCameraControlVM : ObservableObject, IRTSPCamera
    {
        private readonly SymeBex.FenreRia.Interfaces.IRTSPGrabber rtspGrabber;
        private bool isFetchingAddress;
        private string password;
        private Uri rtspAddress;
        private string username;

        /// <summary>
        /// Neither argument is null-checked here; a null camera fails only once GetRTSPAddress
        /// reads its name.
        /// </summary>
        public OnvifCameraControlVM(IOnvifCamera camera, SymeBex.FenreRia.Interfaces.IRTSPGrabber rtspGrabber)
        {
            Camera = camera;
            this.rtspGrabber = rtspGrabber;
        }

        public IOnvifCamera Camera { get; }

        public bool IsFetchingAddress
        {
            get => isFetchingAddress;
            set => Set(nameof(IsFetchingAddress), ref isFetchingAddress, value);
        }

        public string Password
        {
            get => password;
            set => Set(nameof(Password), ref password, value);
        }

        /// <summary>
        /// Only GetRTSPAddress assigns this, and only with a non-null grabber result.
        /// </summary>
        public Uri RTSPAddress
        {
            get => rtspAddress;
            private set => Set(nameof(RTSPAddress), ref rtspAddress, value);
        }

        public string Username
        {
            get => username;
            set => Set(nameof(Username), ref username, value);
        }

        /// <summary>
        /// Callers should use the returned Uri rather than RTSPAddress, since the fixed-address
        /// path returns without assigning the property.
        /// </summary>
        public async Task<Uri> GetRTSPAddress()
        {
            // Cameras whose name contains "rayfin" use a fixed RTSP address on port 5540 and skip
            // the lookup, without updating RTSPAddress.
            if (Camera.CameraName.ToLower().Contains("rayfin"))
            {
                return new Uri("rtsp://" + Camera.IPAddress + ":5540/ch0");
            }

            // Set before the await, so the busy state is visible for the whole time the grabber
            // runs.
            IsFetchingAddress = true;
            try
            {
                // Credentials are read from the backing fields as entered; a null result leaves the
                // previous RTSPAddress in place.
                Uri uri = await rtspGrabber.GetRTSPUriAsync(username, password, Camera.IPAddress).ConfigureAwait(false);
                if (uri != null)
                {
                    RTSPAddress = uri;
                }

                return uri;
            }
            finally
            {
                // Reset also when the lookup throws.
                IsFetchingAddress = false;
            }
        }
    }
}
