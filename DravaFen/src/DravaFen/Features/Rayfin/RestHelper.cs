using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// HTTP/JSON client to one Rayfin camera at http://Address:Port/api/. A GET reads the state of
    /// one area; a POST is one command and answers with that area's state after it (camelCase JSON,
    /// enums as text). A body {"value":x} carries a command's argument.
    /// <code>
    /// GET  camera                                           CameraState
    /// POST camera/exposure/up, camera/exposure/down         CameraState
    /// POST camera/exposure/mode {value:bool manual}         CameraState
    /// POST camera/exposure/value {value:int}                CameraState
    /// POST camera/iso/up, camera/iso/down                   CameraState
    /// POST camera/shutter/up, camera/shutter/down           CameraState
    /// POST camera/shutter/lock, camera/shutter/unlock       CameraState
    /// POST camera/focus/near, camera/focus/far              CameraState
    /// POST camera/focus/mode {value:bool manual}            CameraState
    /// POST camera/zoom/in, camera/zoom/out                  CameraState
    /// POST camera/rdi/start, camera/rdi/stop                CameraState
    /// POST camera/still                                     the still as JPEG bytes
    /// GET  led                                              LEDState
    /// POST led/lamp, led/strobe {value:bool on}             LEDState
    /// POST led/lamp/brightness, led/strobe/brightness {value:int 0-100}  LEDState
    /// GET  laser                                            LaserState
    /// POST laser {value:bool on}, laser/invert {value:bool} LaserState
    /// GET  whitebalance                                     WhiteBalanceState
    /// POST whitebalance/mode {value:bool auto}              WhiteBalanceState
    /// POST whitebalance/gains {red,green,blue:float}        WhiteBalanceState
    /// GET  pantilt                                          PanTiltState
    /// POST pantilt/move {pan,tilt:int degrees to add}       PanTiltState
    /// POST pantilt/stop                                     PanTiltState
    /// GET  network                                          NetworkState
    /// POST network/dhcp                                     NetworkState
    /// POST network/static {value:string address}            NetworkState
    /// GET  aux                                              slot number to AuxDeviceTypes
    /// GET  rtsp                                             RTSPState
    /// POST rtsp {bitrate:int,resolution:string}             RTSPState
    /// </code>
    /// </summary>
    public class RestHelper
    {
        public const int DefaultPort = 80;

        static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions(JsonSerializerDefaults.Web)
        {
            Converters = { new JsonStringEnumConverter() }
        };

        /// <summary>
        /// The camera's IP address (or host name), from the settings.
        /// </summary>
        public string Address { get; set; }

        public int Port { get; set; } = DefaultPort;

        public async Task<T> GetAsync<T>(string route)
        {
            return await Client.GetFromJsonAsync<T>(GetUri(route), Options).ConfigureAwait(false);
        }

        public async Task<T> PostAsync<T>(string route, object body = null)
        {
            using HttpResponseMessage response = await PostRawAsync(route, body).ConfigureAwait(false);
            return await response.Content.ReadFromJsonAsync<T>(Options).ConfigureAwait(false);
        }

        public async Task<byte[]> PostForBytesAsync(string route)
        {
            using HttpResponseMessage response = await PostRawAsync(route, null).ConfigureAwait(false);
            return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
        }

        async Task<HttpResponseMessage> PostRawAsync(string route, object body)
        {
            HttpResponseMessage response = await Client.PostAsJsonAsync(GetUri(route), body ?? new { }, Options).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return response;
        }

        Uri GetUri(string route)
        {
            if (string.IsNullOrWhiteSpace(Address))
            {
                throw new InvalidOperationException("No Rayfin address is set.");
            }
            return new UriBuilder("http", Address, Port, "api/" + route).Uri;
        }
    }
}
