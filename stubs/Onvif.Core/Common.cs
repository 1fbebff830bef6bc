// Stand-in for the Onvif.Core library (not served by the registry): the ONVIF schema types the project uses.
namespace Onvif.Core.Client.Common
{
    public enum StreamType { RTPUnicast, RTPMulticast }

    public enum TransportProtocol { UDP, TCP, RTSP, HTTP }

    public class Transport
    {
        public TransportProtocol Protocol { get; set; }
    }

    public class StreamSetup
    {
        public StreamType Stream { get; set; }
        public Transport Transport { get; set; }
    }

    public class Profile
    {
#pragma warning disable IDE1006 // the ONVIF schema's own spelling
        public string token { get; set; }
#pragma warning restore IDE1006
        public string Name { get; set; }
    }

    public class GetProfilesResponse
    {
        public Profile[] Profiles { get; set; }
    }

    public class MediaUri
    {
        public string Uri { get; set; }
    }
}
