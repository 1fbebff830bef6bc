/*
 * Asks a camera at an IP address for an RTSP stream address and returns it with the login built
 * in. It returns null when the camera fails the connection test or cannot be created. The work
 * runs on the thread pool and requests unicast RTP over UDP for the first media profile. Errors
 * passed to the camera callbacks are ignored.
 */
using Onvif.Core.Client;
using Onvif.Core.Client.Common;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Models
{
    public class OnvifCoreRTSPGrabber : Interfaces.IRTSPGrabber
    {
        public Task<Uri> GetRTSPUriAsync(string username, string password, string ipAddress) => Task.Run(async () =>
        {
            var account = new Account(ipAddress, username, password);

            var connectionTest = new Camera(account);
            if (!await connectionTest.Testing(account, (ex) => { }))
                return null;

            var camera = Camera.Create(account, (ex) => { });
            if (camera == null) return null;

            var streamSetup = new StreamSetup()
            {
                Stream = StreamType.RTPUnicast,
                Transport = new Transport() { Protocol = TransportProtocol.UDP }
            };

            var profiles = await camera.Media.GetProfilesAsync();
            var profile = profiles.Profiles.FirstOrDefault();

            var url = (await camera.Media.GetStreamUriAsync(streamSetup, profile.token)).Uri;

            // The credentials are escaped and inserted after the scheme; an address without exactly
            // one rtsp prefix gives null.
            var rtsp = Regex.Split(url, "rtsp://");
            if (rtsp.Length == 2)
                return new Uri("rtsp://" + Uri.EscapeDataString(username ?? string.Empty) + ":" + Uri.EscapeDataString(password ?? string.Empty) + "@" + rtsp[1]);

            return null;
        });
    }
}
