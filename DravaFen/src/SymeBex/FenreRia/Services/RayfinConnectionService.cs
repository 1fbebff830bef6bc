/*
 * Gives the view two camera commands: connect asks the camera control for its RTSP address and
 * opens it on the shared RTSP input under the camera's name and IP, and update hands the camera to
 * the update service.
 */
using GalaSoft.MvvmLight.CommandWpf;

using DravaFen.Features.Rayfin;

using SymeBex.FenreRia.ViewModels;

using System;

namespace SymeBex.FenreRia.Services
{
    public class RayfinConnectionService
    {
        private readonly RayfinRTSPInputVM inputVm;

        private RelayCommand<RayfinCameraControlVM?>? connectCmd;
        private RelayCommand<RayfinCameraControlVM?>? updateCmd;

        public RelayCommand<RayfinCameraControlVM?> ConnectCmd { get; }
        public RelayCommand<RayfinCameraControlVM?> UpdateCmd { get; }

        private readonly RayfinUpdateService rayfinUpdateService;

        public RayfinConnectionService(RayfinRTSPInputVM inputVm, RayfinUpdateService rayfinUpdateService)
        {
            this.inputVm = inputVm;
            this.rayfinUpdateService = rayfinUpdateService;
            ConnectCmd = connectCmd = new RelayCommand<RayfinCameraControlVM?>(async camera =>
            {
                // The command may run with no camera bound; a null parameter does nothing.
                if (camera is null) return;
                // Awaited first, since ConnectAsync needs the resolved address.
                Uri uri = await camera.GetRTSPAddress();
                await this.inputVm.ConnectAsync(camera.Camera.CameraName, camera.Camera.IPAddress, uri);
            });
            UpdateCmd = updateCmd = new RelayCommand<RayfinCameraControlVM?>(async camera =>
            {
                if (camera is null) return;
                await this.rayfinUpdateService.UpdateAsync(camera.Camera);
            });
        }
    }
}
