using System.Reflection;
using System.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Interfaces;
using SymeBex.Attributes;
using SymeBex.Interfaces;

namespace DravaFen.Features.Rayfin;

[Obfuscation(Exclude = true)]
public class RayfinControlVM : ObservableObject, ISetting, IId
{
    private readonly IDialogService dialogService;
    private readonly IDispatcher dispatcher;
    private readonly Func<string> pathGrabber;
    private readonly Action takeFramegrab;
    private RelayCommand exposureDownCmd;
    private RelayCommand exposureUpCmd;
    private float exposureValue;
    private RelayCommand focusFarCmd;
    private RelayCommand focusNearCmd;
    private float focusValue;
    private bool isBusy;
    private bool isFramegrab;
    private bool isLiveTransfer;
    private bool isManualExposure;
    private bool isManualFocus;
    private int iso;
    private RelayCommand isoDownCmd;
    private RelayCommand isoUpCmd;
    private bool isRDI;
    private bool isRDIing;
    private bool isShutterLocked;
    private bool isTakingStill;
    private int jpegQuality;
    private bool lampIsOn;
    private string lensType;
    private RelayCommand lockShutterCmd;
    private RestHelper restHelper;
    private RelayCommand<bool> setExposureCmd;
    private RelayCommand<int> setExposureValueCmd;
    private RelayCommand<bool> setFocusCmd;
    private RelayCommand shutterDownCmd;
    private long shutterSpeed;
    private RelayCommand shutterUpCmd;
    private RelayCommand startRDICmd;
    private RelayCommand stopRDICmd;
    private bool strobeEnabled;
    private RelayCommand takeStillCmd;
    private RelayCommand toggleStillModeCmd;
    private CancellationTokenSource tokenSource;
    private RelayCommand unlockShutterCmd;
    private bool wasAF;
    private RelayCommand zoomInCmd;
    private RelayCommand zoomOutCmd;
    private int zoomValue;
    [JsonIgnore]
    public RelayCommand ExposureUpCmd { get; }
    [JsonIgnore]
    public RelayCommand FocusNearCmd { get; }
    [JsonIgnore]
    public RelayCommand ShutterDownCmd { get; }
    [JsonIgnore]
    public bool IsLiveTransfer => isLiveTransfer;
    /// <summary>
    /// Saved with the settings, along with IsRDI and Id. Camera readbacks and commands marked
    /// [JsonIgnore] are left out.
    /// </summary>
    public bool IsFramegrab => isFramegrab;
    [JsonIgnore]
    public bool StrobeEnabled => strobeEnabled;
    [JsonIgnore]
    public RelayCommand StopRDICmd { get; }
    /// <summary>
    /// Key of the stored settings record. It is serialized, unlike the [JsonIgnore] members.
    /// </summary>
    [PrimaryKey]
    public int Id { get; set; }
    [JsonIgnore]
    public bool IsManualExposure => isManualExposure;
    [JsonIgnore]
    public RelayCommand StartRDICmd { get; }
    [JsonIgnore]
    public RelayCommand ShutterUpCmd { get; }
    [JsonIgnore]
    public RelayCommand<bool> SetFocusCmd { get; }
    [JsonIgnore]
    public RelayCommand FocusFarCmd { get; }
    [JsonIgnore]
    public RelayCommand ISOUpCmd { get; }
    [JsonIgnore]
    public int JPEGQuality => jpegQuality;
    [JsonIgnore]
    public RelayCommand<int> SetExposureValueCmd { get; }
    public bool IsRDI => isRDI;
    [JsonIgnore]
    public long ShutterSpeed => shutterSpeed;
    [JsonIgnore]
    public float ExposureValue => exposureValue;
    [JsonIgnore]
    public bool IsRDIing => isRDIing;
    [JsonIgnore]
    public RelayCommand LockShutterCmd { get; }
    [JsonIgnore]
    public int ISO => iso;
    [JsonIgnore]
    public bool IsShutterLocked => isShutterLocked;
    [JsonIgnore]
    public bool IsBusy => isBusy;
    [JsonIgnore]
    public RelayCommand ZoomOutCmd { get; }
    [JsonIgnore]
    public RelayCommand UnlockShutterCmd { get; }
    [JsonIgnore]
    public bool IsTakingStill => isTakingStill;
    [JsonIgnore]
    public RelayCommand ToggleStillModeCmd { get; }
    [JsonIgnore]
    public RelayCommand ISODownCmd { get; }
    [JsonIgnore]
    public RelayCommand TakeStillCmd { get; }
    [JsonIgnore]
    public RelayCommand<bool> SetExposureCmd { get; }
    [JsonIgnore]
    public bool IsManualFocus => isManualFocus;
    [JsonIgnore]
    public float FocusValue => focusValue;
    [JsonIgnore]
    public RelayCommand ZoomInCmd { get; }
    [JsonIgnore]
    public RelayCommand ExposureDownCmd { get; }
    [JsonIgnore]
    public int ZoomValue => zoomValue;
    [JsonIgnore]
    public string LensType => lensType;

    /// <summary>
    /// Raised when a still is taken. The string argument comes from the code that raises it.
    /// </summary>
    public event EventHandler<string>? StillTaken;
}
