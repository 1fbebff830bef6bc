/*
 * Runs one inspection recording. StartAsync waits StartDelay, starts an encoder transport for each
 * recording whose preview has a source, and then starts the JSON data log and a one-second
 * duration timer. StopAsync stops the timers, any clip, every transport and the data log, in that
 * order. Clip recording runs beside the main recording on separate encoders. The state moves
 * through Starting and Recording, then Stopping, then back to Default in SetRecordingState, and
 * the start and stop guards depend on it. SetDirectory must be called before either start method
 * can do anything, and the directory and prefix build every recording, clip and log file name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MPLATFORMLib;
using Newtonsoft.Json;
using SymeBex;
using SymeBex.DVR;
using SymeBex.DVR.Models;
using SymeBex.Interfaces;
using System.Net.Http;
using System.Timers;
using System.IO;
using System.Threading.Tasks;
using SoldeNia.Standard.Helpers;
using SymeBex.Enums;
using SymeBex.FenreRia.Models;

namespace DravaFen.Features.Inspector
{
    public class InspectionRecordingService : ObservableObject
    {
        private readonly InspectorAudioService audioService;
        /// <summary>
        /// Clip encoders are kept apart from the main recordings, and their transports go into
        /// clipTransports instead of transports.
        /// </summary>
        private readonly IEnumerable<(IEncoder encoder, SoldeNiaPreview preview)> clipRecorders;
        /// <summary>
        /// Concurrent bags, so the clip and main transport lists can be added to from more than one
        /// thread without extra locking.
        /// </summary>
        private readonly ConcurrentBag<(ITransport transport, int trackId, MMixerClass mMixer)> clipTransports;
        private readonly InspectionDataLoggingService dataLoggingService;
        private readonly ILogger eventLogger;
        private readonly ILogger operationLogger;
        /// <summary>
        /// Each tuple carries a setter that is given the inspection directory on every start,
        /// before the preview's source is checked.
        /// </summary>
        private readonly IEnumerable<(IEncoder encoder, SoldeNiaPreview preview, Action<string> outputDirectorySetter)> recordings;
        /// <summary>
        /// Stays null when the constructor gets a zero or negative split interval, which is why
        /// every use goes through the null-conditional operator.
        /// </summary>
        private readonly Timer splitTimer;
        /// <summary>
        /// Ticks once a second while recording, and each tick adds its Interval to
        /// recordingDuration.
        /// </summary>
        private readonly PrecisionTimer timer;
        /// <summary>
        /// Holds one entry per channel whose encoder started; trackId holds the preview channel and
        /// the mixer slot is always null here.
        /// </summary>
        private readonly ConcurrentBag<(ITransport transport, int trackId, MMixerClass mMixer)> transports;
        private string directory;
        private RelayCommand? hideOverlayCmd;
        private string prefix;
        /// <summary>
        /// Built from timer ticks, not wall-clock time, and reset to zero at each start.
        /// </summary>
        private TimeSpan recordingDuration;
        private RecordingStates recordingState;
        private bool showInspectionInProgressOverlay;
        private RelayCommand? startClipCmd;
        private RelayCommand? startCmd;
        private RelayCommand? stopClipCmd;
        private RelayCommand? stopCmd;

        /// <param name="splitInterval">Length of each recorded file; zero keeps one file per
        /// recording.</param>
        public InspectionRecordingService(
            IEnumerable<(IEncoder encoder, SoldeNiaPreview preview, Action<string> outputDirectorySetter)> recordings,
            IEnumerable<(IEncoder encoder, SoldeNiaPreview preview)> clipRecorders,
            InspectionDataLoggingService dataLoggingService,
            InspectorAudioService audioService,
            ILogger eventLogger,
            ILogger operationLogger,
            TimeSpan splitInterval)
        {
            this.recordings = recordings ?? throw new ArgumentNullException(nameof(recordings));
            this.clipRecorders = clipRecorders ?? throw new ArgumentNullException(nameof(clipRecorders));
            this.dataLoggingService = dataLoggingService ?? throw new ArgumentNullException(nameof(dataLoggingService));
            this.audioService = audioService;
            this.eventLogger = eventLogger ?? throw new ArgumentNullException(nameof(eventLogger));
            this.operationLogger = operationLogger ?? throw new ArgumentNullException(nameof(operationLogger));
            transports = new ConcurrentBag<(ITransport transport, int trackId, MMixerClass mMixer)>();
            clipTransports = new ConcurrentBag<(ITransport transport, int trackId, MMixerClass mMixer)>();
            timer = new PrecisionTimer { Interval = 1000 };
            timer.Elapsed += Timer_Elapsed;
            if (splitInterval > TimeSpan.Zero)
            {
                // A ten-minute interval gives 600000 ms; with the default AutoReset it fires again
                // every interval until stopped.
                splitTimer = new Timer(splitInterval.TotalMilliseconds);
                splitTimer.Elapsed += SplitTimer_Elapsed;
            }
        }

        /// <summary>
        /// True only while RecordingState is Recording; no other state counts, so this reflects the
        /// same backing field as RecordingState.
        /// </summary>
        public bool IsRecording => RecordingState == RecordingStates.Recording;
        [JsonIgnore]
        public RelayCommand HideOverlayCmd => (hideOverlayCmd ??= new RelayCommand(() => ShowInspectionInProgressOverlay = false));
        [JsonIgnore]
        public RelayCommand StartCmd => (startCmd ??= new RelayCommand(async () => await StartAsync()));
        [JsonIgnore]
        public RelayCommand StopCmd => (stopCmd ??= new RelayCommand(async () => await StopAsync()));
        [JsonIgnore]
        public RelayCommand StartClipCmd => (startClipCmd ??= new RelayCommand(async () => await StartClipAsync()));
        [JsonIgnore]
        public RelayCommand StopClipCmd => (stopClipCmd ??= new RelayCommand(async () => await StopClipAsync()));
        public bool IsClipRecording
        {
            get; private set;
        }
        public TimeSpan StartDelay
        {
            get; set;
        }
        public bool ShowInspectionInProgressOverlay
        {
            get => showInspectionInProgressOverlay;
            // Set raises PropertyChanged only when the value actually changes, so repeated hides
            // cause no extra UI updates.
            private set => Set(ref showInspectionInProgressOverlay, value);
        }

        public event EventHandler<TimeSpan> RecordingDurationChanged;

        public RecordingStates RecordingState => recordingState;

        public TimeSpan RecordingDuration => recordingDuration;

        /// <summary>
        /// The inspection folder the recordings, clips and logs are written into.
        /// </summary>
        public void SetDirectory(string directory) => this.directory = directory;

        /// <summary>
        /// The text every file name of the inspection starts with.
        /// </summary>
        public void SetPrefix(string prefix) => this.prefix = prefix;

        /// <summary>
        /// After StartDelay, records every started channel into the inspection's video folder, starts the
        /// JSON data log there and shows the "inspection in progress" overlay.
        /// </summary>
        public async Task StartAsync()
        {
            // Only the Default state may start, so a second StartCmd during the delay or while
            // recording does nothing; a missing directory returns before any state change.
            if (RecordingState != RecordingStates.Default || string.IsNullOrEmpty(directory))
            {
                return;
            }

            // Setting Starting before the await is what makes the guard reject overlapping calls
            // during the delay.
            SetRecordingState(RecordingStates.Starting);
            await Task.Delay(StartDelay);
            Directory.CreateDirectory(VideoDirectory);

            foreach (var (encoder, preview, outputDirectorySetter) in recordings)
            {
                // Called for every recording, including those skipped just below for having no
                // source.
                outputDirectorySetter?.Invoke(directory);
                // A preview without an IMObject source gets no transport and is not counted in the
                // started-channels log line.
                if (preview.GetSource() is not IMObject source)
                {
                    continue;
                }

                // Copied to a local so the path delegate captures this channel's number.
                var channel = preview.Channel;
                ITransport transport;
                try
                {
                    // The path is handed over as a delegate, so it is built when the encoder asks
                    // for it; the empty suffix marks a main recording file.
                    transport = await encoder.StartAsync(() => GetPath(channel, string.Empty), source);
                }
                catch (Exception ex)
                {
                    // A channel that fails is logged and skipped, and the inspection still reaches
                    // Recording, even if no channel started.
                    await operationLogger.LogAsync($"Recording of channel {channel} failed to start: {ex.Message}", GetLogFile("operations"));
                    continue;
                }
                // These handlers are removed again in StopAsync before each transport is stopped.
                transport.DiskFull += Transport_DiskFull;
                transport.TransportAborted += Transport_TransportAborted;
                transports.Add((transport, channel, null));
            }

            // With prefix "A1-" this is "A1-data.json" in the inspection folder itself, not in the
            // video subfolder.
            dataLoggingService.SetPath(Path.Combine(directory, $"{prefix}data.json"));
            dataLoggingService.Start();

            // Reset before the timer starts, so the first tick reports one second.
            recordingDuration = TimeSpan.Zero;
            timer.Start();
            splitTimer?.Start();
            ShowInspectionInProgressOverlay = true;
            SetRecordingState(RecordingStates.Recording);
            await operationLogger.LogAsync($"Inspection recording started on {transports.Count} channels", GetLogFile("operations"));
        }

        /// <summary>
        /// Stops the clips, the recordings and the data log.
        /// </summary>
        public async Task StopAsync()
        {
            // Only Recording can be stopped, so a stop during the Starting delay returns without
            // effect.
            if (RecordingState != RecordingStates.Recording)
            {
                return;
            }

            SetRecordingState(RecordingStates.Stopping);
            // The timers stop first, so no tick or split runs while the transports are being
            // drained.
            timer.Stop();
            splitTimer?.Stop();
            // Clips are stopped before the main transports; this returns at once when no clip is
            // running.
            await StopClipAsync();
            // TryTake empties the bag, so the next StartAsync begins with no leftover transports.
            while (transports.TryTake(out var t))
            {
                t.transport.DiskFull -= Transport_DiskFull;
                t.transport.TransportAborted -= Transport_TransportAborted;
                await t.transport.StopAsync();
            }
            dataLoggingService.Stop();
            ShowInspectionInProgressOverlay = false;
            SetRecordingState(RecordingStates.Default);
            await operationLogger.LogAsync("Inspection recording stopped", GetLogFile("operations"));
        }

        /// <summary>
        /// Records a clip of every clip channel beside the main recording.
        /// </summary>
        public async Task StartClipAsync()
        {
            // Only one clip may run at a time, but a clip does not need the main recording to be
            // running.
            if (IsClipRecording || string.IsNullOrEmpty(directory))
            {
                return;
            }

            Directory.CreateDirectory(VideoDirectory);
            foreach (var (encoder, preview) in clipRecorders)
            {
                if (preview.GetSource() is not IMObject source)
                {
                    continue;
                }

                var channel = preview.Channel;
                // The "-clip" suffix keeps clip files apart, for example
                // "A1-<timestamp>-channel3-clip.mp4" in the video folder.
                clipTransports.Add((await encoder.StartAsync(() => GetPath(channel, "-clip"), source), channel, null));
            }

            IsClipRecording = true;
            // IsClipRecording is an auto-property, so bindings are notified by hand.
            RaisePropertyChanged(nameof(IsClipRecording));
            await operationLogger.LogAsync("Clip started", GetLogFile("operations"));
        }

        public async Task StopClipAsync()
        {
            if (!IsClipRecording)
            {
                return;
            }

            // Draining the bag leaves it empty for the next clip.
            while (clipTransports.TryTake(out var t))
            {
                await t.transport.StopAsync();
            }

            IsClipRecording = false;
            RaisePropertyChanged(nameof(IsClipRecording));
            await operationLogger.LogAsync("Clip stopped", GetLogFile("operations"));
        }

        /// <summary>
        /// Writes a taken event into the inspection's event log.
        /// </summary>
        public Task LogEventAsync(string name) => eventLogger.LogAsync(name, GetLogFile("events"));

        /// <summary>
        /// With no directory set, Path.Combine returns the bare file name, such as
        /// "A1-operations.log", which is relative to the working directory.
        /// </summary>
        private FileInfo GetLogFile(string name) => new FileInfo(Path.Combine(directory ?? string.Empty, $"{prefix}{name}.log"));

        /// <summary>
        /// The "video" subfolder of the inspection, where the gallery looks for its thumbnail.
        /// </summary>
        private string VideoDirectory => Path.Combine(directory, "video");

        /// <summary>
        /// Evaluated for every new file, so each split file gets the time it was started.
        /// </summary>
        private string GetPath(int channel, string suffix) =>
            Path.Combine(VideoDirectory, $"{prefix}{FilesFolders.ParseFilename("${yyyy}${MM}${dd}-${hh}${mm}${ss}")}-channel{channel}{suffix}.mp4");

        /// <summary>
        /// Both properties are raised because IsRecording is derived from the same field as
        /// RecordingState.
        /// </summary>
        private void SetRecordingState(RecordingStates state)
        {
            recordingState = state;
            RaisePropertyChanged(nameof(RecordingState));
            RaisePropertyChanged(nameof(IsRecording));
        }

        /// <summary>
        /// Hands each running transport a fresh path delegate, so the next split file gets a new
        /// timestamped name; the channel is copied to a local so each delegate keeps its own
        /// number.
        /// </summary>
        private void SplitTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            foreach (var t in transports)
            {
                var channel = t.trackId;
                t.transport.SetPath(() => GetPath(channel, string.Empty));
            }
        }

        /// <summary>
        /// Each tick adds the fixed interval, so after 90 ticks the duration is 1:30; bindings and
        /// RecordingDurationChanged subscribers both get the new total.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            recordingDuration += TimeSpan.FromMilliseconds(timer.Interval);
            RaisePropertyChanged(nameof(RecordingDuration));
            RecordingDurationChanged?.Invoke(this, recordingDuration);
        }

        /// <summary>
        /// Only writes to the operations log; the recording state and transports are left as they
        /// are.
        /// </summary>
        private void Transport_DiskFull(object sender, EventArgs e) =>
            operationLogger.LogAsync("Disk full", GetLogFile("operations"));

        private void Transport_TransportAborted(object sender, string e) =>
            operationLogger.LogAsync($"Recording aborted: {e}", GetLogFile("operations"));
    }
}
