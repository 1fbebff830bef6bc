/*
 * Wraps a media file player as a preview and stream input. A start call sets the file name and
 * parameter string, starts playback and optionally overrides the frame rate before the object
 * itself is started on a thread-pool thread. Player events are logged and turned into Connected or
 * Disconnected notifications, and the event object is released after handling. IsStarted follows
 * StartAsync and StopAsync and raises IsStartedChanged only on a change.
 */
using SoldeNia.Standard.Enum;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Enums;
using SymeBex.FenreRia.Helpers;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.ViewModels;
using System;
using System.Drawing;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Models
{
    public partial class SoldeNiaFileClass : MPLATFORMLib.MFileClass, IFileClass, IPreviewInput, IStreamInput
    {
        private readonly ILogger logger;
        private bool? isStarted;

        /// <summary>
        /// Uses a DebugLogger; logging calls use ?. but awaiting a null Task would throw if logger
        /// were null.
        /// </summary>
        public SoldeNiaFileClass() : this(new Models.DebugLogger())
        {
        }

        public SoldeNiaFileClass(ILogger logger)
        {
            this.logger = logger;
            // Subscribing here, rather than per start, means events from every later start are
            // logged and translated by the same handler.
            OnEventSafe += SoldeNiaFileClass_OnEventSafe;
        }

        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler HardReset;
        public event EventHandler<bool?> IsStartedChanged;
        public event EventHandler<Size> ResolutionChanged;

        public bool HasSignal { get; private set; }

        public bool? IsStarted
        {
            get
            {
                return isStarted;
            }
            set
            {
                // Raises IsStartedChanged only on an actual change, including to or from null.
                if (isStarted == value)
                {
                    return;
                }
                isStarted = value;
                IsStartedChanged?.Invoke(this, isStarted);
            }
        }

        /// <summary>
        /// Records the properties string from the three-argument StartAsync before its task runs,
        /// so it is updated even when that start later fails.
        /// </summary>
        public string Parameters { get; private set; }

        public TransmissionTypes TransmissionType { get; }

        public string GetAddress()
        {
            // Returns the name as the player currently holds it, i.e. what FileNameSet last
            // received.
            FileNameGet(out var address);
            return address;
        }

        public double GetBuffer()
        {
            // The text is parsed with double.TryParse under the current culture.
            PropsGet("file::buffer.video", out var buffer);
            // An unparseable buffer value gives 0.
            double.TryParse(buffer, out var value);
            return value;
        }

        public MPLATFORMLib.MFrame GetFrame()
        {
            // Unlike the WebRTC input, exceptions from ObjectFrameGet reach the caller here.
            ObjectFrameGet(out var frame, string.Empty);
            return frame;
        }

        public MPLATFORMLib.IMObject GetMObject()
        {
            return this;
        }

        public string GetName()
        {
            ObjectNameGet(out var name);
            return name;
        }

        public Size GetResolution()
        {
            // Reports the file's input format size, not a converted size.
            FormatVideoGet(MPLATFORMLib.eMFormatType.eMFT_Input, out MPLATFORMLib.M_VID_PROPS props, out var buff_length, out var format);
            return new Size(props.nWidth, props.nHeight);
        }

        /// <summary>
        /// Intentionally a no-op for file inputs.
        /// </summary>
        public void LockResolution(Size resolution)
        {
        }

        /// <summary>
        /// Starts only the object and sets no file name; the three-argument overload calls it once
        /// playback is set up.
        /// </summary>
        public async Task StartAsync()
        {
            await Task.Run(async () =>
            {
                var mediaAddress = GetAddress();
                await logger?.LogAsync($"Starting: {mediaAddress}");
                ObjectStart(null);
                await logger?.LogAsync($"Started: {mediaAddress}");
                // Set only after ObjectStart and the log call complete; a throw leaves IsStarted
                // unchanged.
                IsStarted = true;
            });
        }

        public Task StartAsync(string address)
        {
            // Uses empty properties and fps 0, so the file keeps its own rate.
            return StartAsync(address, string.Empty);
        }

        /// <summary>
        /// fps of 0 keeps the file's own rate; any other value overrides the rate of the converted
        /// format.
        /// </summary>
        public Task StartAsync(string address, string properties, double fps = 0)
        {
            // Checked synchronously, so a bad address throws to the caller before any task is
            // created.
            if (string.IsNullOrEmpty(address))
            {
                throw new ArgumentException($"'{nameof(address)}' cannot be null or empty.", nameof(address));
            }

            Parameters = properties;
            return Task.Run(async () =>
            {
                await logger?.LogAsync($"Setting name: {address}");
                // The name must be set before FilePlayStart, and playback before the object is
                // started.
                FileNameSet(address, properties);
                await logger?.LogAsync($"File play start: {GetAddress()}");
                try
                {
                    FilePlayStart();
                    if (fps != 0)
                    {
                        // For example, fps 25 copies the input properties, sets dblRate to 25 and
                        // writes them as the convert format, leaving the input format untouched.
                        FormatVideoGet(MPLATFORMLib.eMFormatType.eMFT_Input, out var props, out var length, out var f);
                        props.dblRate = fps;
                        FormatVideoSet(MPLATFORMLib.eMFormatType.eMFT_Convert, ref props);
                    }
                }
                catch (Exception e)
                {
                    await logger?.LogAsync($"FilPlayStart failed: {e.Message}{e.InnerException?.Message}");
                    // Rethrows after logging; the task faults and ObjectStart is never reached.
                    throw e;
                }
                await logger?.LogAsync($"Startingasync: {GetAddress()}");
                // Awaited inside the outer task, so the returned task completes only after
                // ObjectStart has returned and IsStarted is true.
                await StartAsync();
            });
        }

        public Task StopAsync()
        {
            return Task.Run(() =>
            {
                // Closes first; IsStarted turns false only if ObjectClose does not throw.
                ObjectClose();
                IsStarted = false;
            });
        }

        /// <summary>
        /// The handler is async void, so an exception after the first await cannot be observed by
        /// the caller that raised the event, and the COM object is released only after the log call
        /// finishes.
        /// </summary>
        private async void SoldeNiaFileClass_OnEventSafe(string bsChannelID, string bsEventName, string bsEventParam, object pEventObject)
        {
            await logger?.LogAsync($"Information FileClass {bsChannelID} {bsEventName} {bsEventParam}");
            switch (bsEventName)
            {
                // "start" raises Connected whatever its parameter text is.
                case "start":
                    Connected?.Invoke(this, EventArgs.Empty);
                    break;
                case "connect":
                    // The param is compared as the exact text "true"; anything else counts as a
                    // disconnect.
                    if (bsEventParam == "true")
                    {
                        Connected?.Invoke(this, EventArgs.Empty);
                    }
                    else
                    {
                        Disconnected?.Invoke(this, EventArgs.Empty);
                    }
                    break;
                default:
                    break;
            }
            // Runs after the switch for every event name, including ones that are ignored.
            Helpers.Helpers.ReleaseComObj(pEventObject);
        }
    }
}
