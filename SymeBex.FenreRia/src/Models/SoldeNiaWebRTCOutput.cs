using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Timers;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using MPLATFORMLib;
using SoldeNia.Standard.Enum;
using DravaFen.Services;
using SymeBex.Extensions;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Helpers;
using SymeBex.FenreRia.Interfaces;

namespace SymeBex.FenreRia.Models
{
    public partial class SoldeNiaWebRTCOutput : ObservableObject, ISoldeNiaStream
    {
        readonly ILogger logger;
        readonly Dictionary<string, string> properties;
        readonly Timer reconnectionTimer;
        readonly MWebRTC_PluginClass webRtc;
        int bitRate;
        string encoder;
        bool isStarted;
        IMPlugins plugin;

        [PreferredConstructor]
        [Newtonsoft.Json.JsonConstructor]
        public SoldeNiaWebRTCOutput(MWebRTC_PluginClass webRtc) : this(webRtc, new FileLoggingService(new System.IO.FileInfo("./log/SoldeNiaWebRTCOutput.log"), true)) { }

        /// <summary>
        /// Retries a lost session every 3 seconds until logged in again; the encoder starts as the first one.
        /// </summary>
        public SoldeNiaWebRTCOutput(MWebRTC_PluginClass webRtc, ILogger logger)
        {
            this.webRtc = webRtc;
            this.logger = logger;
            properties = new Dictionary<string, string>();
            encoder = Encoders.First();
            reconnectionTimer = new Timer(TimeSpan.FromSeconds(3).TotalMilliseconds);
            reconnectionTimer.Elapsed += ReconnectionTimer_Elapsed;
            webRtc.OnEventSafe += WebRtc_OnEventSafe;
        }

        /// <summary>
        ///     Occurs after the <see cref="SoldeNiaWebRTCOutput" /> has connected to a remote output.
        /// </summary>
        public event EventHandler Connected;

        /// <summary>
        ///     Occurs after the <see cref="SoldeNiaWebRTCOutput" /> has disconnected from a remote output.
        /// </summary>
        public event EventHandler Disconnected;

        /// <summary>
        ///     Occurs after the <see cref="SoldeNiaWebRTCOutput" /> has recieved an error from an operation.
        /// </summary>
        public event EventHandler<string> Error;

        /// <summary>
        ///     Gets or sets the amount of bits per second that the <see cref="SoldeNiaWebRTCOutput" /> will attempt to use when
        ///     transmitting content.
        /// </summary>
        public int BitRate
        {
            get => bitRate;
            set => Set(ref bitRate, value);
        }

        /// <summary>
        ///     Gets or sets the current encoder. Vp9, H264 or Hardware H264.
        /// </summary>
        public string Encoder
        {
            get => encoder;
            set => Set(ref encoder, value);
        }

        /// <summary>
        ///     Gets all supported encoders.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<string> Encoders => new[] { "vp9", "gpu_h264", "h264" };

        public bool IsStarted
        {
            get => isStarted;
            private set => Set(ref isStarted, value);
        }

        public int Latency { get; set; }

        [JsonIgnore]
        public TransmissionTypes TransmissionType => TransmissionTypes.Remote;

        /// <summary>
        /// Names of the form "soldenia:key" (prefix is case-insensitive) are read from the local
        /// properties dictionary. All other names go to the WebRTC plugin. An unknown local key
        /// leaves value empty.
        /// </summary>
        public void PropsGet(string propertyName, out string value)
        {
            value = string.Empty;

            // Splitting into at most two parts keeps later colons in the key, so "soldenia:a:b"
            // looks up "a:b".
            var split = propertyName.Split(":", 2);
            if (split == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            var provider = split.FirstOrDefault()?.ToLower();
            if (provider != "soldenia" || split.Length < 2)
            {
                webRtc.PropsGet(propertyName, ref value);
                return;
            }

            propertyName = split[1];
            if (properties.ContainsKey(propertyName))
            {
                value = properties[propertyName];
            }
        }
        /// <summary>
        /// Uses the same "soldenia:" routing as PropsGet. A null or empty value is rejected before
        /// any routing happens.
        /// </summary>
        public void PropsSet(string propertyName, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException(nameof(value));
            }

            var split = propertyName?.Split(":", 2);
            if (split == null || !split.Any())
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            var provider = split.FirstOrDefault()?.ToLower();
            if (provider != "soldenia" || split.Length < 2)
            {
                webRtc.PropsSet(propertyName, value);
                return;
            }

            propertyName = split[1];

            properties.Update(propertyName, value);
        }

        /// <summary>
        /// Keeps the plugin even when it is null, so the reconnect path reuses whatever was last
        /// passed in. A null plugin logs and returns a completed task without starting.
        /// </summary>
        public Task StartAsync(IMPlugins plugin)
        {
            this.plugin = plugin;
            if (plugin == null)
            {
                EventLog.WriteEntry(nameof(SoldeNiaWebRTCOutput), "Unable to stream out a WebRTC input. Feature coming soon. Please contact support@company.example");
                return Task.CompletedTask;
            }

            try
            {
                plugin.PluginsAdd(webRtc, 0);
                plugin.PluginsReorder(webRtc, -1);
            }
            catch (InvalidComObjectException e)
            {
                throw new Exception("Failed to add webRtc plugin to IMPlugins object.\n" + e.Message, e);
            }

            PropsGet("soldenia:address", out var address);
            PropsGet("soldenia:audio", out var audio);

            // These settings go to the plugin before Login, so the session starts with them.
            // BitRate 2500 is sent as "2500k".
            webRtc.PropsSet("enable_audio", audio);
            webRtc.PropsSet("video_bitrate", BitRate + "k");
            webRtc.PropsSet("video_encoder", Encoder.ToLower());

            return Task.Run(() =>
            {
                try
                {
                    // Set before Login so that events raised during login get past the IsStarted
                    // check in WebRtc_OnEventSafe.
                    IsStarted = true;
                    logger.LogAsync("login: " + address);
                    // A failed login is only logged. The returned task still completes without a
                    // fault, and a later disconnect event drives the retry.
                    webRtc.Login(address, string.Empty, out _);
                    logger.LogAsync("success: " + address);
                }
                catch (Exception e)
                {
                    logger.LogAsync("fail: " + e.Message);
                }
            });
        }

        public Task StopAsync()
        {
            reconnectionTimer.Stop();
            return Task.Run(() =>
            {
                IsStarted = false;
                logger.LogAsync("logout");
                webRtc.Logout();
                plugin?.PluginsRemove(webRtc);
            });
        }

        /// <summary>
        /// Runs on the reconnection timer until a "logged_in" event or StopAsync stops it. Each tick
        /// runs a full StartAsync with the last plugin.
        /// </summary>
        async void ReconnectionTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            PropsGet("soldenia:address", out _);
            try
            {
                var t = StartAsync();
                await t;
                if (t.Exception != null)
                {
                    throw t.Exception;
                }
            }

            catch (Exception e1)
            {
                logger.LogAsync("fail: " + e1.Message);
            }
        }
        Task StartAsync() => StartAsync(plugin);
        /// <summary>
        /// Logs every event, then ignores the rest once StopAsync has cleared IsStarted. An
        /// "error-abort" event, or any name containing "disconnected" in any case, logs out,
        /// removes the plugin and starts the retry timer.
        /// </summary>
        async void WebRtc_OnEventSafe(string bsChannelID, string bsEventName, string bsEventParam, object pEventObject)
        {
            logger.LogAsync("Information: " + bsChannelID + " " + bsEventName + " " + bsEventParam);

            if (!IsStarted)
            {
                Helpers.Helpers.ReleaseComObj(pEventObject);
                return;
            }
            if (bsEventName == "error-abort" || bsEventName.ToLower().Contains("disconnected"))
            {
                await Task.Run(() =>
                {
                    // The plugin is removed here so the retry's PluginsAdd starts from a removed
                    // plugin.
                    webRtc.Logout();
                    plugin?.PluginsRemove(webRtc);
                });

                Disconnected?.Invoke(this, EventArgs.Empty);
                reconnectionTimer.Start();
            }
            if (bsEventName == "logged_in")
            {
                Connected?.Invoke(this, EventArgs.Empty);
                reconnectionTimer.Stop();
            }

            // Releases the COM event object handed in with the event.
            Helpers.Helpers.ReleaseComObj(pEventObject);
        }
    }
}
