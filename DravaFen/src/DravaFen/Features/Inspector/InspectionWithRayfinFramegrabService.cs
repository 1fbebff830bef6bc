using System.IO;
using System.Threading.Tasks;
using DravaFen.Services;

namespace DravaFen.Features.Inspector;

public class InspectionWithRayfinFramegrabService : IInspectionFramegrabService
{
    private readonly FrameGrabService frameGrabService;
    private readonly Rayfin.RayfinService rayfin;
    public DirectoryInfo? Directory { get; set; }

    /// <param name="rayfin">Built with the frame grab service's GetPath as its still path and its
    /// TakeFramegrabAsync as its frame grab.</param>
    public InspectionWithRayfinFramegrabService(FrameGrabService frameGrabService, Rayfin.RayfinService rayfin)
    {
        this.frameGrabService = frameGrabService;
        this.rayfin = rayfin;
    }

    /// <summary>
    /// Takes the camera's own still into Directory, or a frame grab of its video when the camera
    /// is in frame grab mode.
    /// </summary>
    public Task TakeFramegrabAsync()
    {
        if (Directory != null)
        {
            frameGrabService.Directory = Directory;
        }
        return rayfin.RayfinControl.TakeStill();
    }
}
