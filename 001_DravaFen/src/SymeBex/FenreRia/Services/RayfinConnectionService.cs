using GalaSoft.MvvmLight.CommandWpf;

using DravaFen.Features.Rayfin;

using SymeBex.FenreRia.ViewModels;

namespace SymeBex.FenreRia.Services
{
    public class RayfinConnectionService
    {
        /// <summary>
        /// This is the RTSP input that connect and update act on.
        /// </summary>
        private readonly RayfinRTSPInputVM inputVm;

        /// <summary>
        /// The commands take a nullable camera control view model, so they must handle a null
        /// argument.
        /// </summary>
        private RelayCommand<RayfinCameraControlVM?>? connectCmd;
        private RelayCommand<RayfinCameraControlVM?>? updateCmd;

        public RelayCommand<RayfinCameraControlVM?> ConnectCmd { get; }
        public RelayCommand<RayfinCameraControlVM?> UpdateCmd { get; }
    }
}
