using DravaFen.Services;
using SoldeNia.Core.Desktop.Messaging.Interfaces;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Keeps a separate ROM directory each for mk1, mk2 and zoom.
/// </summary>
public class CloudRayfinUpdateService : UpdateService
{
    private string mk1RomDirectory;
    private string mk2RomDirectory;
    private string zoomRomDirectory;

    /// <summary>
    /// The locator's CloudRayfinService: checks for and downloads the Rayfin updates of the storage
    /// container like the program's own UpdateService.
    /// </summary>
    public CloudRayfinUpdateService(string storage, string container, IDialogService dialog, string version)
        : base(storage, container, dialog, version)
    {
    }
}
