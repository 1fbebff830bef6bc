// Stand-in for a Rayfin camera (a device, not provided): answers the requests RestHelper makes
// (001 Features/Rayfin/RestHelper.cs lists them) from state it keeps, over HttpListener on
// 127.0.0.1 at the port it is given. A still is an empty JPEG (start and end markers only).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace RayfinCameraStandIn
{
    public class StandInRayfinCamera : IDisposable
    {
        static readonly byte[] EmptyJpeg = { 0xFF, 0xD8, 0xFF, 0xD9 };

        readonly HttpListener listener = new HttpListener();

        public StandInRayfinCamera(int port)
        {
            Port = port;
            listener.Prefixes.Add($"http://127.0.0.1:{port}/api/");
        }

        public int Port { get; }

        /// <summary>
        /// The camera's settings by area (camera, led, laser, whitebalance, pantilt, network, aux, rtsp).
        /// </summary>
        public JsonObject State { get; } = new JsonObject
        {
            ["camera"] = new JsonObject
            {
                ["exposureValue"] = 0f, ["isManualExposure"] = false, ["iso"] = 100, ["shutterSpeed"] = 1000L,
                ["isShutterLocked"] = false, ["focusValue"] = 0.5f, ["isManualFocus"] = false, ["zoomValue"] = 1,
                ["lensType"] = "Fixed", ["jpegQuality"] = 90, ["isLiveTransfer"] = false, ["isRDIing"] = false
            },
            ["led"] = new JsonObject { ["lampIsOn"] = false, ["lampBrightness"] = 50, ["isStrobeEnabled"] = false, ["strobeBrightness"] = 50 },
            ["laser"] = new JsonObject { ["laserIsOn"] = false, ["isInverted"] = false },
            ["whitebalance"] = new JsonObject { ["isAuto"] = true, ["red"] = 1f, ["green"] = 1f, ["blue"] = 1f },
            ["pantilt"] = new JsonObject { ["pan"] = 0, ["tilt"] = 0 },
            ["network"] = new JsonObject
            {
                ["isStatic"] = false, ["ipAddress"] = "127.0.0.1", ["subnetMask"] = "255.0.0.0", ["gateway"] = "127.0.0.1",
                ["dns1"] = "127.0.0.1", ["dns2"] = "127.0.0.1"
            },
            ["aux"] = new JsonObject { ["1"] = "Laser", ["2"] = "LED", ["3"] = "PanTilt", ["4"] = "None" },
            ["rtsp"] = new JsonObject
            {
                ["bitrate"] = 4000, ["resolution"] = "1080p",
                ["resolutions"] = new JsonObject { ["1080p"] = new JsonArray(1920, 1080), ["720p"] = new JsonArray(1280, 720), ["480p"] = new JsonArray(854, 480) }
            }
        };

        public void Start()
        {
            listener.Start();
            Task.Run(ListenAsync);
        }

        public void Dispose()
        {
            listener.Close();
        }

        async Task ListenAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            string route = context.Request.Url.AbsolutePath.Substring("/api/".Length);
            string area = route.Split('/')[0];
            JsonNode body = null;
            if (context.Request.HttpMethod == "POST")
            {
                using StreamReader reader = new StreamReader(context.Request.InputStream);
                body = JsonNode.Parse(reader.ReadToEnd());
            }
            byte[] answer;
            lock (State)
            {
                if (body != null && route == "camera/still")
                {
                    answer = EmptyJpeg;
                }
                else if (State[area] is JsonObject state && (body == null || Command(route, state, body)))
                {
                    answer = Encoding.UTF8.GetBytes(state.ToJsonString());
                }
                else
                {
                    context.Response.StatusCode = 404;
                    answer = Array.Empty<byte>();
                }
            }
            context.Response.OutputStream.Write(answer);
            context.Response.Close();
        }

        /// <summary>
        /// Applies one command to its area's state; false for a route the camera does not know.
        /// </summary>
        static bool Command(string route, JsonObject s, JsonNode body)
        {
            JsonNode value = body["value"];
            switch (route)
            {
                case "camera/exposure/up": s["exposureValue"] = (float)s["exposureValue"] + 1; break;
                case "camera/exposure/down": s["exposureValue"] = (float)s["exposureValue"] - 1; break;
                case "camera/exposure/mode": s["isManualExposure"] = (bool)value; break;
                case "camera/exposure/value": s["exposureValue"] = (float)value; break;
                case "camera/iso/up": s["iso"] = (int)s["iso"] * 2; break;
                case "camera/iso/down": s["iso"] = Math.Max((int)s["iso"] / 2, 100); break;
                case "camera/shutter/up": if (!(bool)s["isShutterLocked"]) s["shutterSpeed"] = (long)s["shutterSpeed"] * 2; break;
                case "camera/shutter/down": if (!(bool)s["isShutterLocked"]) s["shutterSpeed"] = (long)s["shutterSpeed"] / 2; break;
                case "camera/shutter/lock": s["isShutterLocked"] = true; break;
                case "camera/shutter/unlock": s["isShutterLocked"] = false; break;
                case "camera/focus/near": s["focusValue"] = Math.Max((float)s["focusValue"] - 0.1f, 0f); break;
                case "camera/focus/far": s["focusValue"] = Math.Min((float)s["focusValue"] + 0.1f, 1f); break;
                case "camera/focus/mode": s["isManualFocus"] = (bool)value; break;
                case "camera/zoom/in": s["zoomValue"] = (int)s["zoomValue"] + 1; break;
                case "camera/zoom/out": s["zoomValue"] = Math.Max((int)s["zoomValue"] - 1, 1); break;
                case "camera/rdi/start": s["isRDIing"] = true; break;
                case "camera/rdi/stop": s["isRDIing"] = false; break;
                case "led/lamp": s["lampIsOn"] = (bool)value; break;
                case "led/strobe": s["isStrobeEnabled"] = (bool)value; break;
                case "led/lamp/brightness": s["lampBrightness"] = (int)value; break;
                case "led/strobe/brightness": s["strobeBrightness"] = (int)value; break;
                case "laser": s["laserIsOn"] = (bool)value; break;
                case "laser/invert": s["isInverted"] = (bool)value; break;
                case "whitebalance/mode": s["isAuto"] = (bool)value; break;
                case "whitebalance/gains":
                    s["red"] = (float)body["red"];
                    s["green"] = (float)body["green"];
                    s["blue"] = (float)body["blue"];
                    break;
                case "pantilt/move":
                    s["pan"] = (int)s["pan"] + (int)body["pan"];
                    s["tilt"] = (int)s["tilt"] + (int)body["tilt"];
                    break;
                case "pantilt/stop": break;
                case "network/dhcp": s["isStatic"] = false; break;
                case "network/static":
                    s["isStatic"] = true;
                    s["ipAddress"] = (string)value;
                    break;
                case "rtsp":
                    s["bitrate"] = (int)body["bitrate"];
                    s["resolution"] = (string)body["resolution"];
                    break;
                default: return false;
            }
            return true;
        }
    }
}
