using System.IO;
using DravaFen.Services;

namespace DravaFen.Features.Inspector;

public class InspectionWithRayfinFramegrabService : IInspectionFramegrabService
{
    private readonly FrameGrabService frameGrabService;
    private readonly Rayfin.RayfinService rayfin;
    public DirectoryInfo? Directory { get; set; }
}
