using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex;
using SymeBex.Attributes;
using SymeBex.DVR;
using SymeBex.DVR.ViewModels;
using SymeBex.Enums;
using SymeBex.Logic;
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
}
