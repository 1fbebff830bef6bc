/*
 * Configures an SRT output writer from bindable settings and starts it toward the address stored
 * locally as "soldenia:address". When the writer raises "error-abort", Disconnected is raised and
 * a 3 s timer keeps restarting the writer with the plugin StartAsync stored. A later "start" event
 * stops those restarts; after a reconnection Connected waits 12 s and is dropped if another abort
 * arrives first. Property names prefixed with "soldenia:" live in a local dictionary, and all
 * other names pass straight to the writer.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using SymeBex.Extensions;
using SymeBex.FenreRia.Helpers;
using SymeBex.FenreRia.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace SymeBex.FenreRia.Models
{
    public class SRTStreamer : ObservableObject, ISoldeNiaStream
    {
        private readonly MPLATFORMLib.MWriterClass writer;
        private string encoder;
        private bool isInputBWEnabled;
        private bool isOverheadEnabled;
        private bool? isStarted;
        private int lossMaxTTL;
        private bool lostConnection;
        private MPLATFORMLib.IMPlugins plugin;
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();
        /// <summary>
        /// One-shot 12 s delay between a "start" that follows an abort and the Connected event,
        /// cancelled by another "error-abort" in the meantime.
        /// </summary>
        private readonly Timer reconnectedTimer = new Timer(TimeSpan.FromSeconds(12).TotalMilliseconds) { AutoReset = false };
        /// <summary>
        /// Repeats every 3 seconds, restarting the writer until a "start" event or StopAsync stops it.
        /// </summary>
        private readonly Timer reconnectionTimer = new Timer(TimeSpan.FromSeconds(3).TotalMilliseconds);
        [JsonIgnore]
        public IEnumerable<string> Encoders { get; } = new string[] { "mpeg4" };
        private int audioBitrate = 64;
        private int bitRate = 256;
        private int inputbw = 1024 * 128;
        private int latency = 1000;
        private int overhead = 25;
        /// <summary>
        /// Leaves writer unset, so writer-backed calls such as StartAsync, StopAsync and PropsSet
        /// for writer names need an instance built with the other constructor.
        /// </summary>
        [JsonConstructor]
        public SRTStreamer()
        {
        }

        [PreferredConstructor]
        public SRTStreamer(MPLATFORMLib.MWriterClass writer)
        {
            this.writer = writer;
            // Checks for H.265 hardware encoding before choosing a default encoder, because the
            // default is the last list entry: "n265" when available, otherwise "mpeg4".
            if (CanEncodeH265())
            {
                Encoders = new string[] { "mpeg4", "n265" };
            }
            encoder = Encoders.Last();
            writer.PropsSet("events.use_window", "false");
            reconnectionTimer.Elapsed += ReconnectionTimer_Elapsed;
            // Fires only when a reconnected writer stayed up for the full 12 s; clearing
            // lostConnection makes later "start" events raise Connected at once.
            reconnectedTimer.Elapsed += (_, __) =>
            {
                lostConnection = false;
                Connected?.Invoke(this, EventArgs.Empty);
            };
        }

        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler<string> Error;

        public int AudioBitrate
        {
            get
            {
                return audioBitrate;
            }

            set => Set(nameof(AudioBitrate), ref audioBitrate, value);
        }

        public int BitRate
        {
            get
            {
                return bitRate;
            }

            set => Set(nameof(BitRate), ref bitRate, value);
        }

        public string Encoder
        {
            get
            {
                return encoder;
            }

            set
            {
                // A value not in Encoders, null included, is replaced by the first entry, so
                // Encoder always holds a supported name.
                if (Encoders.Contains(value))
                {
                    Set(nameof(Encoder), ref encoder, value);
                }
                else
                {
                    Set(nameof(Encoder), ref encoder, Encoders.FirstOrDefault());
                }
            }
        }

        public int InputBW
        {
            get
            {
                return inputbw;
            }

            set => Set(nameof(InputBW), ref inputbw, value);
        }

        public bool IsInputBWEnabled
        {
            get
            {
                return isInputBWEnabled;
            }

            set => Set(nameof(IsInputBWEnabled), ref isInputBWEnabled, value);
        }

        public bool IsOverheadEnabled
        {
            get
            {
                return isOverheadEnabled;
            }

            set => Set(nameof(IsOverheadEnabled), ref isOverheadEnabled, value);
        }

        public int Latency
        {
            get
            {
                return latency;
            }

            set => Set(nameof(Latency), ref latency, value);
        }

        public int LossMaxTTL
        {
            get
            {
                return lossMaxTTL;
            }

            set => Set(nameof(LossMaxTTL), ref lossMaxTTL, value);
        }

        public int Overhead
        {
            get
            {
                return overhead;
            }

            set => Set(nameof(Overhead), ref overhead, value);
        }

        [JsonIgnore]
        public SoldeNia.Standard.Enum.TransmissionTypes TransmissionType => SoldeNia.Standard.Enum.TransmissionTypes.Stream;

        public void PropsGet(string propertyName, out string value)
        {
            value = string.Empty;
            // A "soldenia:" prefix (any case) selects the local dictionary; everything else goes to
            // the writer. The split keeps any further colons in the key.
            var split = propertyName.Split(":", 2);
            if (split.FirstOrDefault().ToLower() != "soldenia")
            {
                writer.PropsGet(propertyName, out value);
            }
            else
            {
                // The key is the text after the first colon; a name that is just "soldenia" with
                // no colon has no second part and throws here.
                propertyName = split[1];
                if (properties.ContainsKey(propertyName))
                {
                    value = properties[propertyName];
                }
            }
        }

        public void PropsSet(string propertyName, string value)
        {
            var split = propertyName.Split(":", 2);
            // Uses the same routing as PropsGet, so values written under "soldenia:" are read back
            // from the local dictionary and never reach the writer.
            if (split.FirstOrDefault().ToLower() != "soldenia")
            {
                writer.PropsSet(propertyName, value);
            }
            else
            {
                propertyName = split[1];
                properties.Update(propertyName, value);
            }
        }

        public Task StartAsync(MPLATFORMLib.IMPlugins plugin)
        {
            return Task.Run(() =>
            {
                // Registers this object with the writer under "soldenia:stream" before any format
                // settings are applied.
                this.writer.ObjectSet("soldenia:stream", this);
                writer.PropsSet("format::audio.bitrate", AudioBitrate.ToString());
                writer.PropsSet("format::audio.codec", "aac");
                writer.PropsSet("format::audio.codec.force", "true");
                writer.PropsSet("format::video.codec", Encoder);
                writer.PropsSet("format::video.codec.force", "true");
                // The preset follows the encoder: "low-latency" for "mpeg4" and
                // "ultra-low-latency" for any other encoder.
                writer.PropsSet("format::video.codec.preset", (Encoder == "mpeg4" ? "low-latency" : "ultra-low-latency"));
                writer.PropsSet("format::video.bitrate", BitRate.ToString());
                // Zero is replaced by 255 through the property setter, so the change is kept and
                // raises a property change for bound views.
                if (LossMaxTTL == 0)
                {
                    LossMaxTTL = 255;
                }

                writer.PropsSet("srt:srt.loss.max.ttl", LossMaxTTL.ToString());
                // Input bandwidth and overhead go to the writer only when their switches are on;
                // otherwise no value is set for them.
                if (IsInputBWEnabled)
                {
                    writer.PropsSet("srt:srt.inputbw", InputBW.ToString());
                }
                writer.PropsSet("srt:srt.latency", Latency.ToString());
                if (IsOverheadEnabled)
                {
                    writer.PropsSet("srt:srt.oheadbw", Overhead.ToString());
                }

                // Unsubscribes first, so repeated starts on the same writer keep a single handler.
                writer.OnEventSafe -= Writer_OnEventSafe;
                writer.OnEventSafe += Writer_OnEventSafe;
                // The destination (e.g. srt://host:port) is kept as "soldenia:address".
                PropsGet("soldenia:address", out var address);
                writer.WriterNameSet(address, string.Empty);
                // Stored so that ReconnectionTimer_Elapsed restarts the writer with the same
                // plugin.
                this.plugin = plugin;
                writer.ObjectStart(this.plugin);
            });
        }

        public Task StopAsync()
        {
            // Both timers stop before the close so no scheduled restart or delayed Connected fires
            // for a closed writer.
            reconnectionTimer.Stop();
            reconnectedTimer.Stop();
            return Task.Run(() => this.writer.ObjectClose());
        }

        private bool CanEncodeH265()
        {
            // Uses a separate throwaway writer with the "Auto Select" format to list the video
            // encoders, releasing it before checking the names.
            var writer = new MPLATFORMLib.MWriterClass();
            writer.ConfigSet("format", "Auto Select", out var formatAttributes);
            writer.ConfigGetCount("format::video", out var videoCount);
            var videoOptions = new List<string>();
            string value;
            for (int i = 0; i < videoCount; i++)
            {
                writer.ConfigGetByIndex("format::video", i, out value);
                videoOptions.Add(value);
            }
            Helpers.Helpers.ReleaseComObj(writer);

            // True when any listed video option contains "NVEnc H.265".
            if (videoOptions.Any(e => e.Contains("NVEnc H.265")))
            {
                return true;
            }

            return false;
        }

        private void ReconnectionTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Restarts on every 3 s tick until the "start" handler or StopAsync stops the timer.
            writer.ObjectStart(plugin);
        }

        private async void Writer_OnEventSafe(string bsChannelID, string bsEventName, string bsEventParam, object pEventObject)
        {
            // Marks the loss, cancels any pending delayed Connected, then begins the repeating
            // restarts.
            if (bsEventName == "error-abort")
            {
                lostConnection = true;
                reconnectedTimer.Stop();
                Disconnected?.Invoke(this, EventArgs.Empty);
                reconnectionTimer.Start();
            }

            // A start after a loss defers Connected through the 12 s timer; a first start raises
            // it at once; in both cases the restarts end.
            if (bsEventName == "start")
            {
                if (lostConnection)
                {
                    reconnectedTimer.Start();
                }
                else
                {
                    Connected?.Invoke(this, EventArgs.Empty);
                }

                reconnectionTimer.Stop();
            }

            // The event object is released after every event, handled or not.
            Helpers.Helpers.ReleaseComObj(pEventObject);
        }
    }
}
