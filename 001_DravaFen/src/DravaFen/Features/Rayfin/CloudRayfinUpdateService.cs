namespace DravaFen.Features.Rayfin;

/// <summary>
/// Keeps a separate ROM directory each for mk1, mk2 and zoom.
/// </summary>
public class CloudRayfinUpdateService
{
    private string mk1RomDirectory;
    private string mk2RomDirectory;
    private string zoomRomDirectory;
}
