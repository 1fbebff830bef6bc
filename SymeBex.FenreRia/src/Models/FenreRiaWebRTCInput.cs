using SoldeNia.Standard.Enum;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Helpers;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.ViewModels;
using System;
using System.Drawing;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Models
{
    public class FenreRiaWebRTCInput : MPLATFORMLib.MLiveClass, IStreamInput, IPreviewInput
    {
        /// <summary>
        /// Value WaitForSignal returns to whenever a signal arrives; maxWaitForSignal is the
        /// ceiling at which RestartIfNoVideo raises HardReset instead of restarting.
        /// </summary>
        private readonly TimeSpan defaultWaitForSignal;
        private readonly ILogger logger;
        private readonly TimeSpan maxWaitForSignal;
        private string address;
        /// <summary>
        /// Null until the first start or stop; false is the value the retry loop and
        /// RestartIfNoVideo test to give up.
        /// </summary>
        private bool? isStarted;
        /// <summary>
        /// Counts failed connection attempts within one StartAsync call; set back to 0 on success
        /// and before HardReset.
        /// </summary>
        private int retryCount;

        /// <summary>
        /// Waits 5 s for a signal after a start, one more second after each start without one, up to 15 s.
        /// </summary>
        public FenreRiaWebRTCInput(ILogger logger)
        {
            this.logger = logger;
            defaultWaitForSignal = TimeSpan.FromSeconds(5);
            maxWaitForSignal = TimeSpan.FromSeconds(15);
            WaitForSignal = defaultWaitForSignal;
            OnEventSafe += FenreRiaWebRTCInput_OnEventSafe;
        }

        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler HardReset;

        public event EventHandler<bool?> IsStartedChanged;
        public event EventHandler<Size> ResolutionChanged;
        public event EventHandler SignalLost;
        public bool HasSignal { get; private set; }

        public bool? IsStarted
        {
            get
            {
                return isStarted;
            }
            set
            {
                // Only a real change raises IsStartedChanged, so repeated starts or stops do not
                // notify subscribers again.
                if (isStarted == value)
                    return;

                isStarted = value;
                IsStartedChanged?.Invoke(this, isStarted);
            }
        }

        public TransmissionTypes TransmissionType => TransmissionTypes.Source;

        public TimeSpan WaitForSignal { get; set; }
        public string GetAddress()
        {
            return address;
        }

        public MPLATFORMLib.MFrame GetFrame()
        {
            MPLATFORMLib.MFrame frame = null;
            try
            {
                // Any exception while reading the frame is swallowed, so callers get null when no
                // frame could be read.
                ObjectFrameGet(out frame, string.Empty);
            }
            catch
            {
            }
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
            // Reads the converted format, which is the stage LockResolution writes to.
            FormatVideoGet(MPLATFORMLib.eMFormatType.eMFT_Convert, out MPLATFORMLib.M_VID_PROPS props, out var buff_length, out var format);
            return new Size(props.nWidth, props.nHeight);
        }

        public void LockResolution(Size resolution)
        {
            // Starts from the input format so every other video property carries over unchanged;
            // only width and height are replaced before the props are written to the convert
            // stage.
            FormatVideoGet(MPLATFORMLib.eMFormatType.eMFT_Input, out MPLATFORMLib.M_VID_PROPS props, out var buff_length, out var format);
            props.nWidth = resolution.Width;
            props.nHeight = resolution.Height;
            FormatVideoSet(MPLATFORMLib.eMFormatType.eMFT_Convert, ref props);
        }

        public Task StartAsync()
        {
            // Reuses the address stored by the last TryStartAsync; before any start it is null and
            // the overload below throws ArgumentException.
            return StartAsync(address);
        }

        public async Task StartAsync(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                throw new ArgumentException($"'{nameof(address)}' cannot be null or empty.", nameof(address));
            }

            logger.LogAsync($"Connecting to {address}");
            // Set before the loop so that a StopAsync during the retries makes the loop exit at
            // its next check.
            IsStarted = true;
            while (true)
            {
                if (await TryStartAsync(address) || IsStarted == false)
                {
                    break;
                }
                // The check comes before the increment: failure 1 sees 0, failure 11 sees 10, so
                // there are 11 failed attempts and 10 half-second delays before HardReset, and
                // RestartIfNoVideo is then not started.
                if (retryCount >= 10)
                {
                    retryCount = 0;
                    logger.LogAsync($"Failed to connected to {address} {retryCount}, hard reset.");
                    HardReset?.Invoke(this, EventArgs.Empty);
                    return;
                }

                logger.LogAsync($"Failed to connected to {address} {retryCount++}, trying again.");
                await Task.Delay(500);
            }
            retryCount = 0;
            // StartAsync returns once connected; the signal check runs on its own afterwards.
            RestartIfNoVideo();
        }

        public async Task StopAsync()
        {
            await Task.Run(() =>
            {
                logger.LogAsync($"{address} stopped");
                // Set first so that a retry loop or signal check still running sees the stop
                // before the object is closed.
                IsStarted = false;
                try
                {
                    logger.LogAsync($"{address} trying to close");
                    ObjectClose();
                    logger.LogAsync($"{address} closed");
                }
                catch (Exception e)
                {
                    logger.LogAsync($"{address} close failed");
                    logger.LogAsync($"WebRTC input experienced a problem stopping: {e.Message} {e.InnerException?.Message ?? "no inner"}");
                }
            });
        }

        private async Task RestartIfNoVideo()
        {
            await Task.Run(async () =>
            {
                logger.LogAsync($"Wait for {WaitForSignal.TotalSeconds} secs to see if you get signal");
                await Task.Delay(WaitForSignal);
                // The check runs once after the whole delay, so a signal that arrives and drops
                // again inside that window counts as having a signal only if HasSignal is still
                // true at that moment.
                if (HasSignal || IsStarted == false)
                {
                    logger.LogAsync($"{address} you have video OR you've stopped, don't try to start again");
                    logger.LogAsync($"{address} HasSignal {HasSignal} IsStarted {IsStarted.GetValueOrDefault()}");
                    return;
                }
                logger.LogAsync($"{address} doesn't have signal try to start again, try waiting longer next time?");
                ObjectClose();
                logger.LogAsync($"{address} closed");
                // Each restart without a signal adds one second: waits run 5, 6, … 14, 15 seconds,
                // and when the 15 s wait also ends without a signal HardReset is raised instead of
                // a restart; a "no_signal" event with "false" puts the wait back to 5 s.
                if (WaitForSignal < maxWaitForSignal)
                {
                    WaitForSignal += TimeSpan.FromSeconds(1);
                }
                else
                {
                    logger.LogAsync($"{address} has reached the max wait. Time to hard reset");
                    HardReset?.Invoke(this, EventArgs.Empty);
                    return;
                }
                // Restarts with the stored address; that StartAsync schedules another
                // RestartIfNoVideo, so the cycle repeats until a signal arrives, a stop, or
                // HardReset.
                StartAsync();
            });
        }

        private void FenreRiaWebRTCInput_OnEventSafe(string bsChannelID, string bsEventName, string bsEventParam, object pEventObject)
        {
            // Format changes return early without logging and report the output-stage size, not
            // the converted size GetResolution returns.
            if (bsEventName == "format_changed")
            {
                FormatVideoGet(MPLATFORMLib.eMFormatType.eMFT_Output, out MPLATFORMLib.M_VID_PROPS props, out var buff_length, out var format);
                ResolutionChanged?.Invoke(this, new Size(props.nWidth, props.nHeight));
                Helpers.Helpers.ReleaseComObj(pEventObject);
                return;
            }

            logger.LogAsync($"{address} {bsChannelID} {bsEventName} {bsEventParam}");
            if (bsEventName == "no_signal")
            {
                if (bsEventParam == "true")
                {
                    logger.LogAsync($"{address} doesn't have a signal");
                    // HasSignal is tested before it is cleared, so Disconnected and a restart
                    // check happen only on the change from signal to no signal, while SignalLost
                    // is raised on every "true" event.
                    if (HasSignal)
                    {
                        logger.LogAsync($"{address} had a signal and is now disconnected");
                        Disconnected?.Invoke(this, EventArgs.Empty);
                        RestartIfNoVideo();
                    }
                    SignalLost?.Invoke(this, EventArgs.Empty);
                    HasSignal = false;
                }
                else if (bsEventParam == "false")
                {
                    // A signal resets the growing wait, and Connected is raised on every "false"
                    // event, even when HasSignal was already true.
                    WaitForSignal = defaultWaitForSignal;
                    logger.LogAsync($"{address} has a signal");
                    HasSignal = true;

                    Connected?.Invoke(this, EventArgs.Empty);
                }
            }
            // The event object is released on every path; the format branch releases it itself
            // before returning.
            Helpers.Helpers.ReleaseComObj(pEventObject);
        }

        private async Task<bool> TryStartAsync(string address)
        {
            logger.LogAsync($"{address} is trying to start");
            this.address = address;
            var uri = address.Split('/');
            var strTargetPeerId = uri[4];
            var strRoom = uri[3];
            var strSignalingServer = $"{uri[0]}//{uri[2]}";
            return await Task.Run(async () =>
            {
                try
                {
                    // The device is first set to WebRTC with the server and room, then its line-in
                    // is set to the target peer, and only then is the object started.
                    DeviceSet("video", "WebRTC", $"signaling_server={strSignalingServer}/{strRoom}");
                    DeviceSet("video::line-in", strTargetPeerId, string.Empty);
                    ObjectStart(null);
                    logger.LogAsync($"{address} started");
                    return true;
                }
                catch (System.Runtime.InteropServices.COMException e)
                {
                    logger.LogAsync($"{address} failed to start {e.Message} {e.InnerException?.Message ?? string.Empty}");
                    return false;
                }
            });
        }
    }
}
