// Stand-in for the OnvifDiscovery library (not served by the registry): the members the project calls.
// Discover sends a WS-Discovery Probe for ONVIF network video transmitters to the multicast group
// 239.255.255.250:3702 and collects the ProbeMatches that answer within the timeout.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace OnvifDiscovery
{
    /// <summary>A device that answered a probe.</summary>
    public class DiscoveryDevice
    {
        public IEnumerable<string> Types { get; internal set; }
        public IEnumerable<string> XAdresses { get; internal set; }
        /// <summary>From the "onvif://www.onvif.org/hardware/" scope, as sent (may hold %20).</summary>
        public string Model { get; internal set; }
        /// <summary>From the "onvif://www.onvif.org/name/" scope, as sent (may hold %20).</summary>
        public string Mfr { get; internal set; }
        /// <summary>The IP address the answer came from.</summary>
        public string Address { get; internal set; }
    }

    public class Discovery
    {
        private const int WsDiscoveryPort = 3702;
        private static readonly IPAddress MulticastAddress = IPAddress.Parse("239.255.255.250");

        /// <summary>Probes and waits <paramref name="timeout"/> seconds for answers.</summary>
        public Task<IEnumerable<DiscoveryDevice>> Discover(int timeout, CancellationToken cancellationToken = default)
        {
            return Discover(timeout, new IPEndPoint(MulticastAddress, WsDiscoveryPort), cancellationToken);
        }

        private static async Task<IEnumerable<DiscoveryDevice>> Discover(int timeout, IPEndPoint target, CancellationToken cancellationToken)
        {
            var messageId = "uuid:" + Guid.NewGuid();
            var devices = new Dictionary<string, DiscoveryDevice>();
            using var client = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
            var probe = Encoding.UTF8.GetBytes(BuildProbe(messageId));
            await client.SendAsync(probe, probe.Length, target).ConfigureAwait(false);

            using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            cts.CancelAfter(TimeSpan.FromSeconds(timeout));
            while (!cts.IsCancellationRequested)
            {
                UdpReceiveResult result;
                try
                {
                    result = await client.ReceiveAsync(cts.Token).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    break;
                }

                var device = ParseProbeMatch(Encoding.UTF8.GetString(result.Buffer), messageId, result.RemoteEndPoint.Address);
                if (device != null)
                {
                    devices[device.Address] = device;
                }
            }
            return devices.Values.ToList();
        }

        private static string BuildProbe(string messageId) =>
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:a=\"http://schemas.xmlsoap.org/ws/2004/08/addressing\">" +
            "<s:Header><a:Action s:mustUnderstand=\"1\">http://schemas.xmlsoap.org/ws/2005/04/discovery/Probe</a:Action>" +
            $"<a:MessageID>{messageId}</a:MessageID>" +
            "<a:ReplyTo><a:Address>http://schemas.xmlsoap.org/ws/2004/08/addressing/role/anonymous</a:Address></a:ReplyTo>" +
            "<a:To s:mustUnderstand=\"1\">urn:schemas-xmlsoap-org:ws:2005:04:discovery</a:To></s:Header>" +
            "<s:Body><Probe xmlns=\"http://schemas.xmlsoap.org/ws/2005/04/discovery\">" +
            "<d:Types xmlns:d=\"http://schemas.xmlsoap.org/ws/2005/04/discovery\" xmlns:dp0=\"http://www.onvif.org/ver10/network/wsdl\">dp0:NetworkVideoTransmitter</d:Types>" +
            "</Probe></s:Body></s:Envelope>";

        private static DiscoveryDevice ParseProbeMatch(string xml, string messageId, IPAddress from)
        {
            XDocument doc;
            try
            {
                doc = XDocument.Parse(xml);
            }
            catch (System.Xml.XmlException)
            {
                return null;
            }

            string Text(string localName) => doc.Descendants().FirstOrDefault(e => e.Name.LocalName == localName)?.Value?.Trim() ?? string.Empty;
            // Only answers to this probe count.
            if (Text("RelatesTo") != messageId || !doc.Descendants().Any(e => e.Name.LocalName == "ProbeMatch"))
            {
                return null;
            }

            var scopes = Text("Scopes").Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string Scope(string prefix) => scopes.Where(s => s.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                                                 .Select(s => s.Substring(prefix.Length)).FirstOrDefault() ?? string.Empty;
            return new DiscoveryDevice
            {
                Types = Text("Types").Split(' ', StringSplitOptions.RemoveEmptyEntries),
                XAdresses = Text("XAddrs").Split(' ', StringSplitOptions.RemoveEmptyEntries),
                Model = Scope("onvif://www.onvif.org/hardware/"),
                Mfr = Scope("onvif://www.onvif.org/name/"),
                Address = from.ToString()
            };
        }
    }
}
