using GalaSoft.MvvmLight.Ioc;
using MPLATFORMLib;
using SymeBex.DVR.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace SymeBex.DVR.Features.Encoding
{
    /// <summary>
    /// Records a source object into MP4 files through an MWriter; the transport StartAsync hands
    /// back is the writer itself.
    /// </summary>
    public class SoldeNiaWriter : IEncoder, ITransport
    {
        /// <summary>
        /// Megabytes of free space under which the drive counts as full.
        /// </summary>
        private const int MinimumSpaceRequired = 300;

        private readonly Timer durationTimer = new Timer(TimeSpan.FromSeconds(1).TotalMilliseconds);
        private readonly MWriterClass writer;
        private bool isDiskFull;
        private string options;
        private Func<string> path;
        private DateTime started;

        [PreferredConstructor]
        public SoldeNiaWriter(MWriterClass writer)
        {
            this.writer = writer;
            this.writer.OnEventSafe += Writer_OnEventSafe;
            durationTimer.Elapsed += DurationTimer_Elapsed;
        }

        public event EventHandler DiskFull;

        public event EventHandler<TimeSpan> RecordingDurationChanged;

        public event EventHandler<string> TransportAborted;

        public string Codec { get; private set; }

        /// <summary>
        /// The file the writer was last told to write.
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// The writer's MP4 video codecs: those with H.264, H.265, HEVC or MPEG-4 in their name.
        /// </summary>
        public static IEnumerable<string> GetFilteredCodecs()
        {
            var writer = new MWriterClass();
            writer.ConfigSet("format", "MP4", out _);
            writer.ConfigGetCount("format::video", out var count);

            var codecs = new List<string>();
            for (int i = 0; i < count; i++)
            {
                writer.ConfigGetByIndex("format::video", i, out string codec);
                codecs.Add(codec);
            }

            return codecs.Where(c => new[] { "264", "265", "hevc", "mpeg-4", "mpeg4" }.Any(n => c.ToLowerInvariant().Contains(n))).ToList();
        }

        public eMState GetState()
        {
            writer.ObjectStateGet(out var state);
            return state;
        }

        /// <summary>
        /// The last of the filtered codecs (mpeg4 when there is none), at the bitrate
        /// Helpers.Encoding gives for the source's size.
        /// </summary>
        public Task<ITransport> StartAsync(Func<string> path, IMObject source)
        {
            var codec = GetFilteredCodecs().LastOrDefault() ?? "mpeg4";
            var props = new M_VID_PROPS();
            (source as IMFormat)?.FormatVideoGet(eMFormatType.eMFT_Input, out props, out _, out _);
            var bitrate = Helpers.Encoding.GetBitrate(new Size(props.nWidth, props.nHeight), codec);

            return StartAsync(path, source, codec, $"{bitrate}M", Size.Empty, 0, string.Empty);
        }

        public Task<ITransport> StartAsync(Func<string> path, IMObject source, string codec, string bitrate, Size resolution, int frameRate, string options)
        {
            return Task.Run<ITransport>(() =>
            {
                this.path = path;
                Codec = codec;
                this.options = $"format='mp4' video::codec='{codec}' video::bitrate='{bitrate}'"
                    + (resolution.IsEmpty ? string.Empty : $" video::size='{resolution.Width}x{resolution.Height}'")
                    + (frameRate > 0 ? $" video::rate='{frameRate}'" : string.Empty)
                    + (string.IsNullOrEmpty(options) ? string.Empty : " " + options);

                writer.WriterNameSet(Path = path(), this.options);
                writer.ObjectStart(source);

                isDiskFull = false;
                started = DateTime.Now;
                durationTimer.Start();

                return this;
            });
        }

        public void SetPath(Func<string> path)
        {
            this.path = path;

            if (GetState() == eMState.eMS_Running)
            {
                writer.WriterNameSet(Path = path(), options);
            }
        }

        public Task StopAsync()
        {
            return Task.Run(() =>
            {
                durationTimer.Stop();
                writer.ObjectClose();
            });
        }

        /// <summary>
        /// Every second: the duration so far, and DiskFull once when the file's drive has less than
        /// MinimumSpaceRequired left.
        /// </summary>
        private void DurationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            RecordingDurationChanged?.Invoke(this, DateTime.Now - started);

            var root = System.IO.Path.GetPathRoot(System.IO.Path.GetFullPath(path()));
            var drive = new DriveInfo(root);

            if (!isDiskFull && drive.IsReady && drive.AvailableFreeSpace * 0.000001 <= MinimumSpaceRequired)
            {
                isDiskFull = true;
                DiskFull?.Invoke(this, EventArgs.Empty);
            }
        }

        private void Writer_OnEventSafe(string bsChannelID, string bsEventName, string bsEventParam, object pEventObject)
        {
            if (bsEventName == "error-abort")
            {
                durationTimer.Stop();
                TransportAborted?.Invoke(this, bsEventParam);
            }
        }
    }
}
