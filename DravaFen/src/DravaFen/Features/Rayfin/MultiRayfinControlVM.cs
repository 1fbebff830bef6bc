/*
 * Sends each camera or light command to several Rayfin channels at once. Every public command
 * property builds its RelayCommand on first read and caches it in the matching field. That command
 * awaits a private method, which hands a single per-channel call to ForAll. ForAll keeps only the
 * services whose RayfinInput.IP is not null, empty or whitespace, starts the call on each, and
 * combines the tasks with Task.WhenAll, so the channels run concurrently and the command finishes
 * when the slowest one does. Camera calls go through RayfinControl, and lamp and strobe calls go
 * through LEDSettings.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using SymeBex.DVR.ViewModels;

namespace DravaFen.Features.Rayfin
{
    public partial class MultiRayfinControlVM : ObservableObject
    {
        /// <summary>
        /// ForAll enumerates this again on every command. If the sequence is a live collection or a
        /// deferred query, each command sees its current contents rather than a snapshot taken in
        /// the constructor.
        /// </summary>
        private readonly IEnumerable<RayfinService> rayfinControlServices;
        private readonly IEnumerable<SoldeNiaRecordingVM> recordingVMs;

        /// <summary>
        /// Backing fields for the lazily built commands; each is null until its property is first
        /// read, then holds that one instance.
        /// </summary>
        private RelayCommand exposureDownCmd;
        private RelayCommand exposureStopsDownCmd;
        private RelayCommand exposureStopsUpCmd;
        private RelayCommand exposureUpCmd;
        private RelayCommand focusFarCmd;
        private RelayCommand focusNearCmd;
        private bool isActive;
        private RelayCommand isoDownCmd;
        private RelayCommand isoUpCmd;
        private RelayCommand<bool> setExposureCmd;
        private RelayCommand<int> setExposureValueCmd;
        private RelayCommand<bool> setFocusCmd;
        private RelayCommand shutterDownCmd;
        private RelayCommand shutterUpCmd;
        private RelayCommand startRDICmd;
        private RelayCommand stopRDICmd;
        private RelayCommand takeStillCmd;
        private RelayCommand<bool> toggleLampCmd;
        private RelayCommand toggleStillModeCmd;
        private RelayCommand<bool> toggleStrobeCmd;
        private RelayCommand zoomInCmd;
        private RelayCommand zoomOutCmd;

        private RelayCommand lampBrightnessDownCmd;
        private RelayCommand lampBrightnessUpCmd;

        private RelayCommand strobeBrightnessDownCmd;
        private RelayCommand strobeBrightnessUpCmd;


        public bool IsActive => isActive;

        /// <summary>
        /// RelayCommand takes an Action, so this async lambda is async void. Execute returns once
        /// the first await yields, and an exception from the combined channel task is rethrown on
        /// the captured synchronization context instead of being returned to the caller. The same
        /// pattern holds for every command below.
        /// </summary>
        public RelayCommand ExposureUpCmd =>
            exposureUpCmd ?? (exposureUpCmd = new RelayCommand(async () => await ExposureUp()));

        public RelayCommand LampBrightnessUpCmd =>
                                lampBrightnessUpCmd ?? (lampBrightnessUpCmd = new RelayCommand(async () => await LampBrightnessUp()));

        public RelayCommand StopRDICmd =>
            stopRDICmd ?? (stopRDICmd = new RelayCommand(async () => await StopRDI()));

        public RelayCommand StrobeBrightnessUpCmd =>
                                    strobeBrightnessUpCmd ?? (strobeBrightnessUpCmd = new RelayCommand(async () => await StrobeBrightnessUp()));

        /// <summary>
        /// The command parameter becomes the bool handed unchanged to each filtered channel's
        /// SetExposure; the focus, lamp and strobe commands have the same shape.
        /// </summary>
        public RelayCommand<bool> SetExposureCmd =>
            setExposureCmd ?? (setExposureCmd = new RelayCommand<bool>(async value => await SetExposure(value)));

        public RelayCommand FocusNearCmd =>
            focusNearCmd ?? (focusNearCmd = new RelayCommand(async () => await FocusNear()));

        public RelayCommand ZoomOutCmd =>
            zoomOutCmd ?? (zoomOutCmd = new RelayCommand(async () => await ZoomOut()));

        public RelayCommand TakeStillCmd =>
            takeStillCmd ?? (takeStillCmd = new RelayCommand(async () => await TakeStill()));

        public RelayCommand ISODownCmd =>
            isoDownCmd ?? (isoDownCmd = new RelayCommand(async () => await ISODown()));

        public RelayCommand ExposureDownCmd =>
            exposureDownCmd ?? (exposureDownCmd = new RelayCommand(async () => await ExposureDown()));

        /// <summary>
        /// The int parameter is sent as is: executing with 5 calls SetExposureValue(5) on each
        /// channel that has an IP, with no per-channel offset.
        /// </summary>
        public RelayCommand<int> SetExposureValueCmd =>
            setExposureValueCmd ?? (setExposureValueCmd = new RelayCommand<int>(async value => await SetExposureValue(value)));

        public RelayCommand ISOUpCmd =>
            isoUpCmd ?? (isoUpCmd = new RelayCommand(async () => await ISOUp()));

        public RelayCommand<bool> ToggleStrobeCmd =>
            toggleStrobeCmd ?? (toggleStrobeCmd = new RelayCommand<bool>(async value => await ToggleStrobe(value)));

        public RelayCommand ShutterUpCmd =>
            shutterUpCmd ?? (shutterUpCmd = new RelayCommand(async () => await ShutterUp()));

        public RelayCommand StartRDICmd =>
            startRDICmd ?? (startRDICmd = new RelayCommand(async () => await StartRDI()));

        public RelayCommand ToggleStillModeCmd =>
            toggleStillModeCmd ?? (toggleStillModeCmd = new RelayCommand(async () => await ToggleStillMode()));

        public RelayCommand ShutterDownCmd =>
            shutterDownCmd ?? (shutterDownCmd = new RelayCommand(async () => await ShutterDown()));

        public RelayCommand ZoomInCmd =>
            zoomInCmd ?? (zoomInCmd = new RelayCommand(async () => await ZoomIn()));

        public RelayCommand StrobeBrightnessDownCmd =>
                            strobeBrightnessDownCmd ?? (strobeBrightnessDownCmd = new RelayCommand(async () => await StrobeBrightnessDown()));

        public RelayCommand LampBrightnessDownCmd =>
                                    lampBrightnessDownCmd ?? (lampBrightnessDownCmd = new RelayCommand(async () => await LampBrightnessDown()));

        public RelayCommand FocusFarCmd =>
            focusFarCmd ?? (focusFarCmd = new RelayCommand(async () => await FocusFar()));

        public RelayCommand<bool> ToggleLampCmd =>
            toggleLampCmd ?? (toggleLampCmd = new RelayCommand<bool>(async value => await ToggleLamp(value)));

        public RelayCommand<bool> SetFocusCmd =>
            setFocusCmd ?? (setFocusCmd = new RelayCommand<bool>(async value => await SetFocus(value)));

        /// <summary>
        /// Stores both sequences as given. If rayfinControlServices is null, construction still
        /// succeeds and the first command throws ArgumentNullException from Where inside ForAll.
        /// </summary>
        public MultiRayfinControlVM(IEnumerable<RayfinService> rayfinControlServices, IEnumerable<SoldeNiaRecordingVM> recordingVMs)
        {
            this.rayfinControlServices = rayfinControlServices;
            this.recordingVMs = recordingVMs;
        }

        /// <summary>
        /// Runs the command on the channels that have a Rayfin, that is an address.
        /// </summary>
        Task ForAll(Func<RayfinService, Task> command) => Task.WhenAll(rayfinControlServices.Where(r => !string.IsNullOrWhiteSpace(r.RayfinInput.IP)).Select(command));

        /// <summary>
        /// Worked case: take three services whose IPs are an address, a blank string and an
        /// address. ForAll passes only the first and third to the lambda, so ExposureUp runs on two
        /// cameras and the task completes when both have finished. If either call fails, the
        /// WhenAll task fails with its exception. With no service having an IP, WhenAll gets an
        /// empty set and completes at once. A service with a null RayfinInput throws
        /// NullReferenceException in the filter.
        /// </summary>
        Task ExposureUp() => ForAll(r => r.RayfinControl.ExposureUp());
        Task ExposureDown() => ForAll(r => r.RayfinControl.ExposureDown());
        Task SetExposure(bool manual) => ForAll(r => r.RayfinControl.SetExposure(manual));
        Task SetExposureValue(int value) => ForAll(r => r.RayfinControl.SetExposureValue(value));
        Task ISOUp() => ForAll(r => r.RayfinControl.ISOUp());
        Task ISODown() => ForAll(r => r.RayfinControl.ISODown());
        Task ShutterUp() => ForAll(r => r.RayfinControl.ShutterUp());
        Task ShutterDown() => ForAll(r => r.RayfinControl.ShutterDown());
        Task FocusNear() => ForAll(r => r.RayfinControl.FocusNear());
        Task FocusFar() => ForAll(r => r.RayfinControl.FocusFar());
        Task SetFocus(bool manual) => ForAll(r => r.RayfinControl.SetFocus(manual));
        Task ZoomIn() => ForAll(r => r.RayfinControl.ZoomIn());
        Task ZoomOut() => ForAll(r => r.RayfinControl.ZoomOut());
        Task TakeStill() => ForAll(r => r.RayfinControl.TakeStill());
        Task ToggleStillMode() => ForAll(r => r.RayfinControl.ToggleStillMode());
        Task StartRDI() => ForAll(r => r.RayfinControl.StartRDI());
        Task StopRDI() => ForAll(r => r.RayfinControl.StopRDI());
        /// <summary>
        /// Light commands use LEDSettings rather than RayfinControl but go through the same IP
        /// filter, so a lamp toggle reaches only channels that have an address.
        /// </summary>
        Task ToggleLamp(bool on) => ForAll(r => r.LEDSettings.ToggleLamp(on));
        Task ToggleStrobe(bool on) => ForAll(r => r.LEDSettings.ToggleStrobe(on));
        Task LampBrightnessUp() => ForAll(r => r.LEDSettings.LampBrightnessUp());
        Task LampBrightnessDown() => ForAll(r => r.LEDSettings.LampBrightnessDown());
        Task StrobeBrightnessUp() => ForAll(r => r.LEDSettings.StrobeBrightnessUp());
        Task StrobeBrightnessDown() => ForAll(r => r.LEDSettings.StrobeBrightnessDown());
    }
}
