/*
 * View model for a screen or window capture input running on a FenreRiaSource, also saved as a
 * setting under its Id. The user picks one of two labels in VideoDevice, plus a monitor or a
 * window from the grabber's list. StartAsync turns the label into the device name the source
 * expects, sets it, passes the window handle for window capture, names the object after Id and
 * starts the source. The started state comes back from the source's IsStartedChanged event into
 * IsStarted, which raises its own event. Every property change except Summary rebuilds the Summary
 * text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using SoldeNia.Core.Models;
using SoldeNia.Standard.Attributes;
using SoldeNia.Standard.Extensions;
using SoldeNia.Standard.Interfaces;
using SymeBex.Attributes;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;

namespace SymeBex.FenreRia.ViewModels
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class CaptureSourceVM : ObservableObject, IPreviewInputVM, ISetting, IId
    {
#pragma warning disable CS1591

        #region Microsoft Capture

        /// <summary>
        /// Device names given to DeviceSet; StartAsync maps the user-facing labels to these.
        /// </summary>
        private const string ScreenCapture = "Medialooks DXGI/DX11 ScreenCapture";
        private const string WindowCapture = "Medialooks Windows Graphics Capture";

        #endregion

        private const string WindowCaptureLbl = "Window Capture";

        readonly IDispatcher dispatcher;
        readonly FenreRiaSource livesource;
        readonly ILogger logger;
        readonly IWindowGrabber windowGrabber;
        bool? isStarted = false;
        bool loadByWindowName;
        int monitor;
        RelayCommand refreshWindowsCmd;
        WindowDescription selectedWindow;
        RelayCommand startCmd;
        RelayCommand stopCmd;
        string summary;
        string videoDevice;

        /// <summary>
        /// Sets only Id, leaving livesource, dispatcher, grabber and logger null; ApplySettings
        /// reads only the plain properties of such an instance.
        /// </summary>
        [JsonConstructor]
        public CaptureSourceVM(int id)
        {
            Id = id;
        }

        [PreferredConstructor]
        public CaptureSourceVM(int id, FenreRiaSource livesource, IDispatcher dispatcher, IWindowGrabber windowGrabber, ILogger logger) : this(id)
        {
            this.livesource = livesource;
            // The dispatcher is required because RefreshWindows, called at the end of this
            // constructor, uses it.
            this.dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
            this.windowGrabber = windowGrabber;
            this.logger = logger;
            Icon = System.Windows.Application.Current.TryFindResource("Display") as PathGeometry;

            // Keeps IsStarted in step with the source, so a start or stop made elsewhere also
            // reaches this view model and its IsStartedChanged event.
            livesource.IsStartedChanged += (_, e) => { IsStarted = e; };

            // Runs on every property change. Skipping Summary stops Summary's own change from
            // rebuilding it again. Example: "Window Capture" with window "Main" and
            // LoadByWindowName false gives "Type: Window Capture\nWindow: Main\nBy Window Name:
            // False", while "Screen Capture" on monitor 0 gives "Type: Screen Capture\nMonitor:
            // 0".
            PropertyChanged += (_, e) =>
            {
                if (e.PropertyName != nameof(Summary))
                {
                    var summary = "Type: " + VideoDevice;
                    if (VideoDevice == WindowCaptureLbl)
                    {
                        summary += "\nWindow: " + (SelectedWindow?.Name ?? string.Empty);
                        summary += $"\nBy Window Name: {LoadByWindowName}";
                    }
                    else
                    {
                        summary += $"\nMonitor: {Monitor}";
                    }

                    Summary = summary;
                }
            };
            // Fills the list with the two labels before the window list is loaded.
            VideoDevices.AddRange(GetCaptureDevices());
            RefreshWindows();
        }

        public event EventHandler<bool?> IsStartedChanged;

        [JsonIgnore]
        public PathGeometry Icon { get; }

        [PrimaryKey]
        public int Id { get; set; }

        public string InputType => ToString();

        public bool? IsStarted
        {
            get => isStarted;
            set
            {
                if (Set(nameof(IsStarted), ref isStarted, value))
                {
                    IsStartedChanged?.Invoke(this, value);
                }
            }
        }

        public bool LoadByWindowName
        {
            get => loadByWindowName;
            set => Set(nameof(LoadByWindowName), ref loadByWindowName, value);
        }

        public int Monitor
        {
            get => monitor;
            set => Set(nameof(Monitor), ref monitor, value);
        }

        /// <summary>
        /// One index per screen, starting at zero; two screens give 0 and 1.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<int> Monitors => System.Linq.Enumerable.Range(0, Screen.AllScreens.Length);

        [JsonIgnore]
        public RelayCommand RefreshWindowsCmd => refreshWindowsCmd ?? (refreshWindowsCmd = new RelayCommand(RefreshWindows, false));

        public WindowDescription SelectedWindow
        {
            get => selectedWindow;
            set => Set(nameof(SelectedWindow), ref selectedWindow, value);
        }

        [JsonIgnore]
        public RelayCommand StartCmd => startCmd ?? (startCmd = new RelayCommand(Start, () => VideoDevice == WindowCaptureLbl ? SelectedWindow != null : VideoDevice != null, false));

        [JsonIgnore]
        public RelayCommand StopCmd => stopCmd ?? (stopCmd = new RelayCommand(async () => await StopAsync().ConfigureAwait(false), false));

        public string Summary
        {
            get => summary;
            private set => Set(nameof(Summary), ref summary, value);
        }

        [JsonIgnore]
        public ObservableCollection<WindowDescription> Windows { get; } = new ObservableCollection<WindowDescription>();

        public ObservableCollection<string> VideoDevices { get; } = new ObservableCollection<string>();

        public string VideoDevice
        {
            get => videoDevice;
            set => Set(nameof(VideoDevice), ref videoDevice, value);
        }

        public async Task ApplySettings(CaptureSourceVM item)
        {
            VideoDevice = item.VideoDevice;
            Monitor = item.Monitor;
            LoadByWindowName = item.LoadByWindowName;
            // With LoadByWindowName, the saved window is matched by name in the current list, and
            // gets null if no name matches. Otherwise the saved window is used only if Windows
            // contains it, under WindowDescription's equality.
            if (LoadByWindowName)
            {
                SelectedWindow = Windows.FirstOrDefault(w => w.Name == item.SelectedWindow?.Name);
            }
            else if (item.SelectedWindow != null)
            {
                if (Windows.Contains(item.SelectedWindow))
                {
                    SelectedWindow = item.SelectedWindow;
                }
            }

            // Only an explicit true starts the source; false or null leaves its state as it is.
            if (item.IsStarted == true)
            {
                await StartAsync();
            }
        }

        public Task ApplySettingsAsync(object clone) => ApplySettings((CaptureSourceVM)clone);

        public void RefreshWindows()
        {
            dispatcher.Invoke(async () =>
            {
                // Each grabbed pair becomes a WindowDescription built from its value and its key
                // as text; the bound Windows collection is then made to match that set.
                IEnumerable<WindowDescription> windows = (await windowGrabber.GetWindowsAsync())
                    .Select(w => new WindowDescription(w.Value, w.Key.ToString()));
                Windows.MakeEqualTo(windows);
            });
        }

        /// <summary>
        /// Wrapper with the Action shape that StartCmd needs; no caller waits on this method.
        /// </summary>
        public async void Start()
        {
            await StartAsync().ConfigureAwait(false);
        }

        [RemoteCommand]
        [Alias("StartVideoInput")]
        public async Task StartAsync()
        {
            // A running source is stopped first, so the new device is set on a stopped source.
            if (IsStarted == true)
            {
                await StopAsync().ConfigureAwait(false);
            }

            // Replaces the two labels with the device names; any other value is passed through
            // unchanged.
            var device = VideoDevice;
            if (device == "Screen Capture")
            {
                device = ScreenCapture;
            }

            if (device == WindowCaptureLbl)
            {
                device = WindowCapture;
            }

            await logger.LogAsync("Setting : " + device);

            try
            {
                _ = livesource.DeviceSet("video", device, string.Empty);
            }
            catch (Exception e)
            {
                // A device that cannot be set is logged and not started, so the source does not
                // start on whatever device it already had.
                await logger.LogAsync("Setting failed: " + e.Message);
                return;
            }

            // Checks VideoDevice, not device, because device already holds the capture name at
            // this point.
            if (VideoDevice == WindowCaptureLbl && SelectedWindow != null)
            {
                await logger.LogAsync("Setting handle: " + SelectedWindow.WindowHandle);
                _ = livesource.PropsSet("device::capture.follow_window_by_handle", SelectedWindow.WindowHandle);
            }

            await logger.LogAsync("Starting: " + device);

            // The object is named after Id before it starts; Id 3 gives "Channel3".
            _ = livesource.ObjectNameSet($"Channel{Id}");
            await livesource.StartAsync().ConfigureAwait(false);
        }

        [RemoteCommand]
        public async Task StopAsync()
        {
            await livesource.StopAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Returns this fixed label whatever device is selected; InputType shows this value.
        /// </summary>
        public override string ToString() => "Screen Capture";

        IEnumerable<string> GetCaptureDevices()
        {
            yield return "Screen Capture";
            yield return "Window Capture";
        }
#pragma warning restore CS1591
    }
}
