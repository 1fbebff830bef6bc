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
using SymeBex.Enums;
using SymeBex.FenreRia.Models;

namespace DravaFen.Features.Inspector
{
    public class InspectionRecordingService : ObservableObject
    {
        private readonly InspectorAudioService audioService;
        private readonly IEnumerable<(IEncoder encoder, SoldeNiaPreview preview)> clipRecorders;
        /// <summary>
        /// Concurrent bags, so the clip and main transport lists can be added to from more than one
        /// thread without extra locking.
        /// </summary>
        private readonly ConcurrentBag<(ITransport transport, int trackId, MMixerClass mMixer)> clipTransports;
        private readonly InspectionDataLoggingService dataLoggingService;
        private readonly ILogger eventLogger;
        private readonly ILogger operationLogger;
        private readonly IEnumerable<(IEncoder encoder, SoldeNiaPreview preview, Action<string> outputDirectorySetter)> recordings;
        private readonly Timer splitTimer;
        private readonly PrecisionTimer timer;
        private readonly ConcurrentBag<(ITransport transport, int trackId, MMixerClass mMixer)> transports;
        private string directory;
        private RelayCommand? hideOverlayCmd;
        private string prefix;
        private TimeSpan recordingDuration;
        private RecordingStates recordingState;
        private bool showInspectionInProgressOverlay;

        /// <summary>
        /// True only while RecordingState is Recording; no other state counts, so this reflects the
        /// same backing field as RecordingState.
        /// </summary>
        public bool IsRecording => RecordingState == RecordingStates.Recording;
        [JsonIgnore]
        public RelayCommand HideOverlayCmd => (hideOverlayCmd ??= new RelayCommand(() => ShowInspectionInProgressOverlay = false));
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
    }
}
