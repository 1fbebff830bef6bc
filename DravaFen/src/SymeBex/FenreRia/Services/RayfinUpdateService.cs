using SoldeNia.Core.Desktop.Interfaces;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Core.Desktop.Updaters;
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Services
{
    /// <summary>
    /// Updates Rayfin cameras over ADB with the OTA package at the path given from the settings.
    /// </summary>
    public class RayfinUpdateService
    {
        private readonly IDialogService dialog;

        public RayfinUpdateService(FileInfo package, IDialogService dialog)
        {
            Package = package;
            this.dialog = dialog;
        }

        public FileInfo Package { get; }

        public bool IsUpdateAvailable => Package.Exists;

        public async Task UpdateAsync(IOnvifCamera camera)
        {
            try
            {
                await Task.Run(() => RayfinUpdater.UpdateRayfin(IPAddress.Parse(camera.IPAddress), () =>
                    dialog.Show("The camera's storage is not internal storage. It will be formatted before the update.", "Rayfin"), Package));
            }
            catch (Exception e)
            {
                dialog.Show($"The update failed: {e.Message}", "Rayfin");
            }
        }
    }
}
