using SoldeNia.Core.Desktop.Interfaces;
using DravaFen.Services;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using System;
using System.Linq;
using MPLATFORMLib;
using SoldeNia.Standard.Enum;
using System.IO;
using QRCoder;
using Timer = System.Timers.Timer;
using System.Timers;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Drawing;

namespace DravaFen.Features.DataSync
{
    /// <summary>
    /// Public names must stay as they are because they are resolved by name.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]  // Exclude this class from obfuscation
    public class EmbeddedTimecodeInput : MPlaylistClass, ISenderReceiver<CommunicationData>, IDataStreamInput, IPreviewInput
    {
        private readonly IStreamInput input;
        private readonly System.Timers.Timer parseTimer;
        private string address;
        /// <summary>
        /// Read-only from outside. Only this class sets it.
        /// </summary>
        private int embeddedDataFrequency;
        /// <summary>
        /// Null before the first start or stop, true or false after that. IsStartedChanged passes
        /// the new value.
        /// </summary>
        private bool? isStarted;

        public event EventHandler<bool?> IsStartedChanged;
        public event EventHandler Disconnected;

        public int EmbeddedDataFrequency => embeddedDataFrequency;

        /// <summary>
        /// The playlist object itself is handed out as the media object, so callers work on this
        /// instance.
        /// </summary>
        public IMObject GetMObject()
        {
            return this;
        }

        public bool? IsStarted => isStarted;

        public TransmissionTypes TransmissionType { get; }

        public void SetName(string name)
        {
            ObjectNameSet(name);
        }

        /// <summary>
        /// Fixed text that is shown as this input's name.
        /// </summary>
        public override string ToString()
        {
            return "QR Embedded Stream Input";
        }

        public event EventHandler<DateTime> TimecodeGenerated;

        /// <summary>
        /// Chooses whether data is expected to be embedded in the video frames.
        /// </summary>
        public bool IsDataEmbedded { get; set; }

        public event EventHandler<string> DataReceived;
        public event EventHandler Connected;

        public Size GetResolution()
        {
            FormatVideoGet(eMFormatType.eMFT_Input, out M_VID_PROPS props, out _, out _);
            return new Size(props.nWidth, props.nHeight);
        }

        /// <summary>
        /// Plays the address on a worker thread; the events are raised from that thread.
        /// </summary>
        public Task StartAsync()
        {
            return Task.Run(() =>
            {
                FileNameSet(address, string.Empty);
                FilePlayStart();
                isStarted = true;
                IsStartedChanged?.Invoke(this, isStarted);
                Connected?.Invoke(this, EventArgs.Empty);
            });
        }

        public Task StopAsync()
        {
            return Task.Run(() =>
            {
                FilePlayStop(0);
                isStarted = false;
                IsStartedChanged?.Invoke(this, isStarted);
                Disconnected?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Sending does nothing and finishes at once; this input only receives.
        /// </summary>
        public Task SendAsync(CommunicationData data) => Task.CompletedTask;
    }
}
