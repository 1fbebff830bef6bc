/*
 * Holds a presentation input's settings and run state for binding: the chosen presentation source,
 * the channel, whether it is started, and its commands. ApplySettingsAsync copies the presentation
 * and channel from a stored copy and notifies bindings. StopAsync marks the input stopped and
 * tells subscribers. Commands, the icon and the source list carry JsonIgnore, so serialization
 * covers state such as Id, SelectedPresentation, Channel, IsStarted and Summary.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Core.Features.Client;
using SoldeNia.Standard.Interfaces;
using DravaFen.Features.Clients;
using DravaFen.Features.DataSync;
using SymeBex.Attributes;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Media;

namespace DravaFen.ViewModels;

[Obfuscation(Exclude = true)]
public class PresentationInputVM : ObservableObject, ISetting, IId, IPreviewInputVM
{
    private readonly IDialogService dialog;
    private readonly IDispatcher dispatcher;
    private readonly ILogger logger;
    private readonly PresentationSourcesService presentationService;
    private readonly IEnumerable<IDataStreamInput> streamInputs;

    private string accessCode;
    private string address;
    private Channel channel;
    private bool ignoreAccessCode;
    private IDataStreamInput input;
    private bool isRefreshing;
    /// <summary>
    /// Nullable, so it has a third state besides started and stopped: it is null until something
    /// assigns it, and StopAsync sets it to false.
    /// </summary>
    private bool? isStarted;
    private PresentationInputVM pClone;
    private RelayCommand refreshCmd;
    private RelayCommand restartCmd;
    private RelayCommand restartInputCmd;
    private RelayCommand restartInputInputCmd;
    private PresentationSources selectedPresentation;
    private RelayCommand startCmd;
    private RelayCommand stopCmd;

    private string summary;

    public event EventHandler? Disconnected;
    public event EventHandler<bool?>? IsStartedChanged;

    public event EventHandler? Connected;

    [JsonIgnore]
    public RelayCommand RestartInputInputCmd { get; }

    [JsonIgnore]
    public string AccessCode => accessCode;

    public bool? IsStarted => isStarted;

    public PresentationSources SelectedPresentation => selectedPresentation;

    [JsonIgnore]
    public ObservableCollection<PresentationSources> PresentationSources { get; }

    [JsonIgnore]
    public RelayCommand RestartInputCmd { get; }

    public Channel Channel { get => channel; }

    [JsonIgnore]
    public RelayCommand StartCmd { get; }
    /// <summary>
    /// Delegates to ToString, so the type label "Presentation" is defined in one place.
    /// </summary>
    public string InputType
    {
        get => ToString();
    }

    public override string ToString()
    {
        return "Presentation";
    }

    [JsonIgnore]
    public RelayCommand RestartCmd { get; }

    public bool IsRefreshing { get => isRefreshing; }

    [PrimaryKey]
    public int Id { get; set; }

    [JsonIgnore]
    public RelayCommand StopCmd { get; }

    [JsonIgnore]
    public PathGeometry Icon { get; }

    [JsonIgnore]
    public RelayCommand RefreshCmd { get; }

    public string Summary
    {
        get => summary;
    }

    [JsonIgnore]
    public bool IgnoreAccessCode => ignoreAccessCode;

    /// <summary>
    /// Keeps the saved copy and takes its presentation and channel.
    /// </summary>
    public Task ApplySettingsAsync(object clone)
    {
        // The cast throws InvalidCastException if clone is another type, and a null clone fails on
        // the next line with a NullReferenceException.
        pClone = (PresentationInputVM)clone;
        // Both fields are assigned directly rather than through Set, so no notification fires
        // here; the two explicit RaisePropertyChanged calls below make up for that.
        selectedPresentation = pClone.SelectedPresentation;
        channel = pClone.Channel;
        RaisePropertyChanged(nameof(SelectedPresentation));
        RaisePropertyChanged(nameof(Channel));
        return Task.CompletedTask;
    }

    public Task StopAsync()
    {
        // The order is field, then binding notification, then event, so bindings already show
        // false when IsStartedChanged subscribers run.
        isStarted = false;
        RaisePropertyChanged(nameof(IsStarted));
        IsStartedChanged?.Invoke(this, isStarted);
        // All the work is synchronous, so the returned task is already complete.
        return Task.CompletedTask;
    }
}
