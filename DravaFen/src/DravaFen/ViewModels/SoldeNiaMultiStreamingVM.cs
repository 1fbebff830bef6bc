/*
 * Holds the settings of one outgoing stream, with defaults for bitrate, frame rate, resolution,
 * login timeout and similar values, plus the option lists a settings view offers. Persisted values
 * are the properties without JsonIgnore. ApplySettingsAsync copies them from a stored instance
 * into the backing fields and then sends one change notification that covers every property.
 * StreamId and ConnectionId get a fresh GUID for each instance and are not serialized, so they
 * differ on every run.
 */
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Core.Models;
using SoldeNia.Standard.Attributes;
using SoldeNia.Standard.Interfaces;
using SoldeNia.Standard.Models;
using DravaFen.Features.DataSync;
using SymeBex;
using SymeBex.Attributes;
using SymeBex.Converters;
using SymeBex.Interfaces;
using SymeBex.Services;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Services;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace DravaFen.ViewModels;

[Obfuscation(Exclude = true)]
public class SoldeNiaMultiStreamingVM : GalaSoft.MvvmLight.ObservableObject, ISetting, IId, Features.Output.IStreamConfiguration
{
    public const String Auto = nameof(Auto);

    private readonly DataRelayService dataOutput;
    private readonly IDialogService dialog;

    private readonly IEnumerable<IPreviewInput> inputs;
    private readonly ILogger logger;
    private readonly VideoScalingService scaler;

    private String address;
    private Int32 audioBitrate = 128;
    private String computerName = String.Empty;
    private RelayCommand copyLinkCmd;
    private Int32 dataEmbedFrequency = 100;
    /// <summary>
    /// The default of 30 is the first entry of FrameRates.
    /// </summary>
    private Int32 framerate = 30;
    private Boolean isAudioEnabled = true;
    private Boolean isAutoReconnect;
    private Boolean isDataEmbedded;
    private Boolean isReconnecting;
    private Boolean isRemoteOnly;
    private Boolean? isStreaming;
    private Int32 loginTimeout = 2;
    private IMixer mixer;
    private String peerIP;
    private Presentation presentation;
    private Int32 presentationId = 0;
    private Int32 reRequestFactor = 20;
    /// <summary>
    /// Used until ApplySettingsAsync overwrites it with a saved resolution.
    /// </summary>
    private Size resolution = new(1280, 720);
    private ServerId selectedServer;
    private ISoldeNiaStream selectedStreamer;
    private String srtContainerName;
    private RelayCommand startCmd;
    private RelayCommand stopCmd;

    private StreamClientInfo streamClientInfo = StreamClientInfo.Empty;
    /// <summary>
    /// A new GUID is made for each instance. StreamId is marked JsonIgnore, so the value is never
    /// restored from settings.
    /// </summary>
    private String streamId = Guid.NewGuid().ToString();
    private Boolean streamOnStart;
    private Boolean useJanus;
    private MLCHARGENLib.CoMLCharGenClass watermark;
    private String watermarkId = Guid.Empty.ToString();

    /// <summary>
    ///     Streaming service object to stream from DVR client.
    /// </summary>
    /// <param name="inputs"></param>
    /// <param name="logger"></param>
    /// <param name="dialog"></param>
    /// <param name="scaler"></param>
    /// <param name="dataOutput"></param>
    public SoldeNiaMultiStreamingVM(IEnumerable<IPreviewInput> inputs,
        ILogger logger,
        IDialogService dialog,
        VideoScalingService scaler,
        DataRelayService dataOutput)
    {
        // The constructor only stores the dependencies; nothing is started or connected here.
        this.inputs = inputs;
        this.logger = logger;
        this.dialog = dialog;
        this.scaler = scaler;
        this.dataOutput = dataOutput;
    }

    /// <summary>
    /// Range(1, 32) yields 1 through 32, and multiplying by 1000 gives 32 choices: 1000, 2000, up
    /// to 32000.
    /// </summary>
    [JsonIgnore] public IEnumerable<Int32> BitRates { get; } = Enumerable.Range(1, 32).Select(s => s * 1000);
    [JsonIgnore] public Presentation Presentation => presentation;

    public Boolean ShowPointToPoint { get; }

    public Boolean UseJanus => useJanus;

    public event EventHandler<Boolean?>? IsStreamingChanged;

    [JsonIgnore]
    public Boolean? IsStreaming => isStreaming;

    [JsonIgnore]
    public Size SourceResolution { get; private set; }

    [PropertyConverter(typeof(AutoSettingConverter))]
    public Size Resolution => resolution;

    public String? Address => address;

    [JsonIgnore]
    public RelayCommand CopyLinkCmd { get; }

    public event EventHandler<ServerId>? SelectedServerChanged;

    public ServerId SelectedServer => selectedServer;

    [JsonIgnore]
    public StreamClientInfo StreamClientInfo => streamClientInfo;

    public Int32 LoginTimeout => loginTimeout;

    public Int32 AudioBitrate => audioBitrate;

    [JsonIgnore]
    public String ConnectionId { get; set; } = Guid.NewGuid().ToString();

    [PropertyConverter(typeof(AutoSettingConverter))]
    public Int32 FrameRate => framerate;

    public Boolean IsAutoReconnect => isAutoReconnect;

    /// <summary>
    /// Returns false for every instance, no matter what was loaded.
    /// </summary>
    public Boolean IsDataEmbedded => false;

    [JsonIgnore]
    public IEnumerable<ISoldeNiaStream> Streamers { get; }

    public String ComputerName => computerName;

    public Boolean StreamOnStart => streamOnStart;

    public Int32 PresentationId => presentationId;


    [JsonIgnore]
    public RelayCommand StopCmd { get; }

    [PrimaryKey]
    public Int32 Id { get; set; }

    public Boolean IsAudioEnabled => isAudioEnabled;

    /// <summary>
    /// Starts empty and is not serialized.
    /// </summary>
    [JsonIgnore]
    public IEnumerable<ServerId> Servers { get; } = Enumerable.Empty<ServerId>();

    public Int32 DataEmbedFrequency => dataEmbedFrequency;

    /// <summary>
    /// Virtual, like StartCmd, so a derived class can supply its own resolution list or start
    /// command.
    /// </summary>
    [JsonIgnore]
    public virtual IEnumerable<Size> Resolutions { get; }

    [JsonIgnore]
    public String StreamId => streamId;

    [JsonIgnore]
    public virtual RelayCommand StartCmd { get; }

    /// <summary>
    /// Range(15, 4) yields 15, 16, 17 and 18, and doubling them gives 30, 32, 34 and 36.
    /// </summary>
    [JsonIgnore]
    public IEnumerable<Int32> FrameRates { get; } = Enumerable.Range(15, 4).Select(s => s * 2);

    [JsonIgnore]
    public Int32 ReRequestFactor => reRequestFactor;

    [JsonIgnore]
    public Boolean IsReconnecting => isReconnecting;

    public ISoldeNiaStream SelectedStreamer => selectedStreamer;
    public String PeerIP => peerIP;

    [JsonIgnore]
    public Boolean IsRemoteOnly => isRemoteOnly;

    /// <summary>
    /// Takes the saved stream settings from the copy read back from the settings store.
    /// </summary>
    public Task ApplySettingsAsync(object clone)
    {
        // The cast throws InvalidCastException if clone is another type. Id is not copied, so this
        // instance keeps its own key. Runtime state such as IsStreaming, StreamId, ConnectionId
        // and IsRemoteOnly is left alone.
        var saved = (SoldeNiaMultiStreamingVM)clone;
        // Each value goes straight into its backing field, so no per-property notification fires
        // while copying.
        useJanus = saved.UseJanus;
        resolution = saved.Resolution;
        address = saved.Address;
        selectedServer = saved.SelectedServer;
        loginTimeout = saved.LoginTimeout;
        audioBitrate = saved.AudioBitrate;
        framerate = saved.FrameRate;
        isAutoReconnect = saved.IsAutoReconnect;
        computerName = saved.ComputerName;
        streamOnStart = saved.StreamOnStart;
        presentationId = saved.PresentationId;
        isAudioEnabled = saved.IsAudioEnabled;
        dataEmbedFrequency = saved.DataEmbedFrequency;
        peerIP = saved.PeerIP;
        // An empty property name tells INotifyPropertyChanged listeners that every property may
        // have changed, so bindings refresh once after all fields are copied.
        RaisePropertyChanged(string.Empty);
        return Task.CompletedTask;
    }
}
