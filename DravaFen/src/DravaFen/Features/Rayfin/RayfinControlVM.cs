using System;
using System.IO;
using System.Reflection;
using System.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using DravaFen.Features.Rayfin.Models;
using GalaSoft.MvvmLight.Ioc;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Interfaces;
using SymeBex.Attributes;
using SymeBex.Interfaces;
using System.Threading.Tasks;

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

    /// <summary>
    /// Used when restoring from JSON: only a settings source for ApplySettingsAsync.
    /// </summary>
    [JsonConstructor]
    public RayfinControlVM(int id)
    {
        Id = id;
    }

    [PreferredConstructor]
    public RayfinControlVM(int id, RestHelper restHelper, IDialogService dialogService, IDispatcher dispatcher, Func<string> pathGrabber, Action takeFramegrab)
        : this(id)
    {
        this.restHelper = restHelper;
        this.dialogService = dialogService;
        this.dispatcher = dispatcher;
        this.pathGrabber = pathGrabber;
        this.takeFramegrab = takeFramegrab;
        ExposureUpCmd = exposureUpCmd = new RelayCommand(async () => await ExposureUp());
        ExposureDownCmd = exposureDownCmd = new RelayCommand(async () => await ExposureDown());
        SetExposureCmd = setExposureCmd = new RelayCommand<bool>(async manual => await SetExposure(manual));
        SetExposureValueCmd = setExposureValueCmd = new RelayCommand<int>(async value => await SetExposureValue(value));
        ISOUpCmd = isoUpCmd = new RelayCommand(async () => await ISOUp());
        ISODownCmd = isoDownCmd = new RelayCommand(async () => await ISODown());
        ShutterUpCmd = shutterUpCmd = new RelayCommand(async () => await ShutterUp());
        ShutterDownCmd = shutterDownCmd = new RelayCommand(async () => await ShutterDown());
        LockShutterCmd = lockShutterCmd = new RelayCommand(async () => await Send("camera/shutter/lock"));
        UnlockShutterCmd = unlockShutterCmd = new RelayCommand(async () => await Send("camera/shutter/unlock"));
        FocusNearCmd = focusNearCmd = new RelayCommand(async () => await FocusNear());
        FocusFarCmd = focusFarCmd = new RelayCommand(async () => await FocusFar());
        SetFocusCmd = setFocusCmd = new RelayCommand<bool>(async manual => await SetFocus(manual));
        ZoomInCmd = zoomInCmd = new RelayCommand(async () => await ZoomIn());
        ZoomOutCmd = zoomOutCmd = new RelayCommand(async () => await ZoomOut());
        TakeStillCmd = takeStillCmd = new RelayCommand(async () => await TakeStill());
        ToggleStillModeCmd = toggleStillModeCmd = new RelayCommand(async () => await ToggleStillMode());
        StartRDICmd = startRDICmd = new RelayCommand(async () => await StartRDI());
        StopRDICmd = stopRDICmd = new RelayCommand(async () => await StopRDI());
    }

    public Task ExposureUp() => Send("camera/exposure/up");

    public Task ExposureDown() => Send("camera/exposure/down");

    /// <summary>
    /// True is manual exposure, false auto.
    /// </summary>
    public Task SetExposure(bool manual) => Send("camera/exposure/mode", new { value = manual });

    public Task SetExposureValue(int value) => Send("camera/exposure/value", new { value });

    public Task ISOUp() => Send("camera/iso/up");

    public Task ISODown() => Send("camera/iso/down");

    public Task ShutterUp() => Send("camera/shutter/up");

    public Task ShutterDown() => Send("camera/shutter/down");

    public Task FocusNear() => Send("camera/focus/near");

    public Task FocusFar() => Send("camera/focus/far");

    /// <summary>
    /// True is manual focus, false auto.
    /// </summary>
    public Task SetFocus(bool manual) => Send("camera/focus/mode", new { value = manual });

    public Task ZoomIn() => Send("camera/zoom/in");

    public Task ZoomOut() => Send("camera/zoom/out");

    public async Task StartRDI()
    {
        await Send("camera/rdi/start");
        dispatcher.Invoke(() => Set(nameof(IsRDI), ref isRDI, true));
    }

    public async Task StopRDI()
    {
        await Send("camera/rdi/stop");
        dispatcher.Invoke(() => Set(nameof(IsRDI), ref isRDI, false));
    }

    /// <summary>
    /// Flips between a camera still and a frame grab of the video.
    /// </summary>
    public Task ToggleStillMode()
    {
        dispatcher.Invoke(() => Set(nameof(IsFramegrab), ref isFramegrab, !isFramegrab));
        return Task.CompletedTask;
    }

    /// <summary>
    /// Takes a frame grab of the video in frame grab mode, else fetches a still from the camera and
    /// writes it to the path the pathGrabber gives.
    /// </summary>
    public async Task TakeStill()
    {
        if (IsFramegrab)
        {
            takeFramegrab();
            return;
        }
        dispatcher.Invoke(() => Set(nameof(IsTakingStill), ref isTakingStill, true));
        try
        {
            byte[] still = await restHelper.PostForBytesAsync("camera/still");
            string path = pathGrabber();
            await File.WriteAllBytesAsync(path, still);
            StillTaken?.Invoke(this, path);
        }
        catch (Exception e)
        {
            dialogService?.Show($"Unable to take a still: {e.Message}", "Rayfin");
        }
        finally
        {
            dispatcher.Invoke(() => Set(nameof(IsTakingStill), ref isTakingStill, false));
        }
    }

    public async Task GetState()
    {
        CameraState state = await restHelper.GetAsync<CameraState>("camera");
        LEDState led = await restHelper.GetAsync<LEDState>("led");
        dispatcher.Invoke(() =>
        {
            Apply(state);
            Set(nameof(StrobeEnabled), ref strobeEnabled, led.IsStrobeEnabled);
            lampIsOn = led.LampIsOn;
        });
    }

    public async Task ApplySettingsAsync(object clone)
    {
        RayfinControlVM settings = (RayfinControlVM)clone;
        Set(nameof(IsFramegrab), ref isFramegrab, settings.IsFramegrab);
        if (settings.IsRDI)
        {
            await StartRDI();
        }
    }

    async Task Send(string route, object body = null)
    {
        dispatcher.Invoke(() => Set(nameof(IsBusy), ref isBusy, true));
        try
        {
            CameraState state = await restHelper.PostAsync<CameraState>(route, body);
            dispatcher.Invoke(() => Apply(state));
        }
        catch (Exception e)
        {
            dialogService?.Show($"The Rayfin did not take the command: {e.Message}", "Rayfin");
        }
        finally
        {
            dispatcher.Invoke(() => Set(nameof(IsBusy), ref isBusy, false));
        }
    }

    void Apply(CameraState state)
    {
        Set(nameof(ExposureValue), ref exposureValue, state.ExposureValue);
        Set(nameof(IsManualExposure), ref isManualExposure, state.IsManualExposure);
        Set(nameof(ISO), ref iso, state.ISO);
        Set(nameof(ShutterSpeed), ref shutterSpeed, state.ShutterSpeed);
        Set(nameof(IsShutterLocked), ref isShutterLocked, state.IsShutterLocked);
        Set(nameof(FocusValue), ref focusValue, state.FocusValue);
        Set(nameof(IsManualFocus), ref isManualFocus, state.IsManualFocus);
        Set(nameof(ZoomValue), ref zoomValue, state.ZoomValue);
        Set(nameof(LensType), ref lensType, state.LensType);
        Set(nameof(JPEGQuality), ref jpegQuality, state.JPEGQuality);
        Set(nameof(IsLiveTransfer), ref isLiveTransfer, state.IsLiveTransfer);
        Set(nameof(IsRDIing), ref isRDIing, state.IsRDIing);
    }
}
