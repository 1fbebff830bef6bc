using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex;
using SymeBex.Attributes;
using SymeBex.DVR;
using SymeBex.DVR.ViewModels;
using SymeBex.Enums;
using SymeBex.FenreRia.Interfaces;
using Timer = SymeBex.PrecisionTimer;

namespace DravaFen.Features.Data;

public class MultiRecordingService : ObservableObject
{
    private readonly IEnumerable<SoldeNiaRecordingVM> recordings;
    private readonly Timer timer;
    private TimeSpan recordingDuration;
    private RecordingStates recordingState;
    private RelayCommand startCmd;
    private RelayCommand stopCmd;

    /// <summary>
    /// The timer ticks every second while the channels record and adds the tick to the duration.
    /// </summary>
    public MultiRecordingService(IEnumerable<SoldeNiaRecordingVM> recordings)
    {
        this.recordings = recordings;
        timer = new Timer { Interval = 1000 };
        timer.Elapsed += (_, _) => SetRecordingDuration(recordingDuration + TimeSpan.FromMilliseconds(timer.Interval));
    }

    /// <summary>
    /// Start is allowed only from Default, and Stop only while Recording, which keeps the two
    /// commands from being usable at once.
    /// </summary>
    public RelayCommand StartCmd => startCmd ??= new RelayCommand(Start,
        () => RecordingState == RecordingStates.Default);

    public event EventHandler<TimeSpan>? RecordingDurationChanged;

    /// <summary>
    /// The command is created lazily on first access and then reused.
    /// </summary>
    public RelayCommand StopCmd => stopCmd ??=
        new RelayCommand(Stop, () => RecordingState == RecordingStates.Recording);

    public RecordingStates RecordingState => recordingState;

    public TimeSpan RecordingDuration => recordingDuration;    

    /// <summary>
    /// Starts every channel's recording through its own command, so a channel that already
    /// records, or has no started input, is left as it is.
    /// </summary>
    private void Start()
    {
        foreach (var recording in recordings)
        {
            recording.StartCmd.Execute(null);
        }

        SetRecordingDuration(TimeSpan.Zero);
        timer.Start();
        Set(nameof(RecordingState), ref recordingState, RecordingStates.Recording);
    }

    /// <summary>
    /// Back in Default, Start is allowed again.
    /// </summary>
    private void Stop()
    {
        timer.Stop();
        foreach (var recording in recordings)
        {
            recording.StopCmd.Execute(null);
        }

        Set(nameof(RecordingState), ref recordingState, RecordingStates.Default);
    }

    private void SetRecordingDuration(TimeSpan duration)
    {
        if (Set(nameof(RecordingDuration), ref recordingDuration, duration))
        {
            RecordingDurationChanged?.Invoke(this, duration);
        }
    }
}
