/*
 * Resolves the RTSP stream address of one camera. A camera whose name contains "rayfin" in any
 * letter case gets a fixed address built from its IP address, with no network call. Any other
 * camera is asked through the RTSP grabber, using the stored username and password, while
 * IsFetchingAddress is true.
 */
using GalaSoft.MvvmLight;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using System;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.ViewModels
{
    public class RayfinCameraControlVM : ObservableObject, IRTSPCamera
    {
        private readonly IRTSPGrabber rtspGrabber;

        private bool isFetchingAddress;
        private string password;
        private Uri rtspAddress;
        private string username;

        #region Constructors
        public RayfinCameraControlVM(RayfinCamera camera, IRTSPGrabber rtspGrabber)
        {
            Camera = camera;
            this.rtspGrabber = rtspGrabber;
        }
        #endregion

        #region Properties
        public RayfinCamera Camera { get; }

        public bool IsFetchingAddress
        {
            get => isFetchingAddress;
            set => Set(ref isFetchingAddress, value);
        }

        public string Password
        {
            get => password;
            set => Set(ref password, value);
        }

        public Uri RTSPAddress
        {
            get => rtspAddress;
            private set => Set(ref rtspAddress, value);
        }

        public string Username
        {
            get => username;
            set => Set(ref username, value);
        }
        #endregion

        #region Methods
        public async Task<Uri> GetRTSPAddress()
        {
            // The fixed path returns at once and leaves RTSPAddress and IsFetchingAddress
            // unchanged.
            if (Camera.CameraName.ToLower().Contains("rayfin"))
                return new Uri("rtsp://" + Camera.IPAddress + ":5540/ch0"); //Known static RTSP address for Rayfin cameras DO NOT CHANGE
            IsFetchingAddress = true;
            try
            {
                // Because of ConfigureAwait(false), the code after the await, including the
                // property changes, may run on a thread-pool thread.
                Uri uri = await rtspGrabber.GetRTSPUriAsync(username, password, Camera.IPAddress).ConfigureAwait(false);
                // A null result keeps the previous RTSPAddress, but null is still returned.
                if (uri != null)
                    RTSPAddress = uri;
                return uri;
            }
            finally
            {
                IsFetchingAddress = false;
            }
        }
        #endregion
    }
}
