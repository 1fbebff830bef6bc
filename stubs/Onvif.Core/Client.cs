// Stand-in for the Onvif.Core library (not served by the registry): the members the project calls.
// Account/Camera reach a camera's ONVIF device service at http://{host}/onvif/device_service with SOAP 1.2
// over HTTP and a WS-Security UsernameToken (password digest); the media service address comes from
// GetCapabilities, and Media answers GetProfiles and GetStreamUri.
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Onvif.Core.Client.Common;

namespace Onvif.Core.Client
{
    public class Account
    {
        public Account(string host, string userName, string password)
        {
            Host = host;
            UserName = userName;
            Password = password;
        }

        /// <summary>IP address or host name, optionally with ":port".</summary>
        public string Host { get; }
        public string UserName { get; }
        public string Password { get; }
    }

    public class Camera
    {
        private const string DeviceNs = "http://www.onvif.org/ver10/device/wsdl";

        public Camera(Account account)
        {
            Account = account;
        }

        public Account Account { get; }

        public Media Media { get; private set; }

        /// <summary>Connects and finds the media service; null (after reporting to <paramref name="exceptionHandler"/>) on failure.</summary>
        public static Camera Create(Account account, Action<Exception> exceptionHandler)
        {
            try
            {
                var camera = new Camera(account);
                var capabilities = Soap.CallAsync(account, DeviceUri(account),
                    $"<GetCapabilities xmlns=\"{DeviceNs}\"><Category>Media</Category></GetCapabilities>").GetAwaiter().GetResult();
                var xaddr = capabilities.Descendants().FirstOrDefault(e => e.Name.LocalName == "Media")?
                    .Elements().FirstOrDefault(e => e.Name.LocalName == "XAddr")?.Value.Trim();
                camera.Media = new Media(account, new Uri(xaddr ?? throw new InvalidOperationException("The camera has no media service.")));
                return camera;
            }
            catch (Exception e)
            {
                exceptionHandler?.Invoke(e);
                return null;
            }
        }

        /// <summary>True when the device service answers an authenticated request.</summary>
        public async Task<bool> Testing(Account account, Action<Exception> exceptionHandler)
        {
            try
            {
                await Soap.CallAsync(account, DeviceUri(account), $"<GetDeviceInformation xmlns=\"{DeviceNs}\"/>").ConfigureAwait(false);
                return true;
            }
            catch (Exception e)
            {
                exceptionHandler?.Invoke(e);
                return false;
            }
        }

        private static Uri DeviceUri(Account account) => new Uri($"http://{account.Host}/onvif/device_service");
    }

    public class Media
    {
        private const string MediaNs = "http://www.onvif.org/ver10/media/wsdl";
        private const string SchemaNs = "http://www.onvif.org/ver10/schema";
        private readonly Account account;
        private readonly Uri address;

        internal Media(Account account, Uri address)
        {
            this.account = account;
            this.address = address;
        }

        public async Task<GetProfilesResponse> GetProfilesAsync()
        {
            var body = await Soap.CallAsync(account, address, $"<GetProfiles xmlns=\"{MediaNs}\"/>").ConfigureAwait(false);
            return new GetProfilesResponse
            {
                Profiles = body.Descendants().Where(e => e.Name.LocalName == "Profiles").Select(p => new Profile
                {
                    token = (string)p.Attribute("token"),
                    Name = p.Elements().FirstOrDefault(e => e.Name.LocalName == "Name")?.Value
                }).ToArray()
            };
        }

        public async Task<MediaUri> GetStreamUriAsync(StreamSetup streamSetup, string profileToken)
        {
            var stream = streamSetup.Stream == StreamType.RTPUnicast ? "RTP-Unicast" : "RTP-Multicast";
            var body = await Soap.CallAsync(account, address,
                $"<GetStreamUri xmlns=\"{MediaNs}\"><StreamSetup><Stream xmlns=\"{SchemaNs}\">{stream}</Stream>" +
                $"<Transport xmlns=\"{SchemaNs}\"><Protocol>{streamSetup.Transport.Protocol}</Protocol></Transport></StreamSetup>" +
                $"<ProfileToken>{System.Security.SecurityElement.Escape(profileToken)}</ProfileToken></GetStreamUri>").ConfigureAwait(false);
            return new MediaUri { Uri = body.Descendants().FirstOrDefault(e => e.Name.LocalName == "Uri")?.Value.Trim() };
        }
    }

    internal static class Soap
    {
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>Posts the body in a SOAP 1.2 envelope and returns the response body; a fault or HTTP error throws.</summary>
        public static async Task<XElement> CallAsync(Account account, Uri address, string body)
        {
            var envelope = "<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\">" +
                           $"<s:Header>{Security(account)}</s:Header><s:Body>{body}</s:Body></s:Envelope>";
            using var content = new StringContent(envelope, Encoding.UTF8, "application/soap+xml");
            using var response = await Http.PostAsync(address, content).ConfigureAwait(false);
            var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            var soapBody = XDocument.Parse(text).Descendants().First(e => e.Name.LocalName == "Body");
            var fault = soapBody.Elements().FirstOrDefault(e => e.Name.LocalName == "Fault");
            if (fault != null || !response.IsSuccessStatusCode)
            {
                throw new HttpRequestException($"ONVIF call to {address} failed: {(int)response.StatusCode} {fault?.Value}");
            }
            return soapBody;
        }

        /// <summary>WS-Security UsernameToken with PasswordDigest = Base64(SHA1(nonce + created + password)).</summary>
        private static string Security(Account account)
        {
            if (string.IsNullOrEmpty(account.UserName))
            {
                return string.Empty;
            }

            var nonce = RandomNumberGenerator.GetBytes(16);
            var created = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
            var digest = SHA1.HashData(nonce.Concat(Encoding.UTF8.GetBytes(created + account.Password)).ToArray());
            return "<Security s:mustUnderstand=\"1\" xmlns=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd\">" +
                   $"<UsernameToken><Username>{System.Security.SecurityElement.Escape(account.UserName)}</Username>" +
                   "<Password Type=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordDigest\">" +
                   $"{Convert.ToBase64String(digest)}</Password>" +
                   "<Nonce EncodingType=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary\">" +
                   $"{Convert.ToBase64String(nonce)}</Nonce>" +
                   $"<Created xmlns=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd\">{created}</Created>" +
                   "</UsernameToken></Security>";
        }
    }
}
