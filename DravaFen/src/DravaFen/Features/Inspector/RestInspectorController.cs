using System.Reflection;
using EmbedIO.WebApi;
using Newtonsoft.Json;

namespace DravaFen.Features.Inspector;

[Obfuscation(Exclude =true)]
public class RestInspectorController : WebApiController
{
    private readonly InspectorAudioService audioService;
    private readonly InspectorService service;

    public RestInspectorController(InspectorService service, InspectorAudioService audioService)
    {
        this.service = service;
        this.audioService = audioService;
    }
}
