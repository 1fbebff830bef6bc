/*
 * Watches capture devices and keeps Cameras in step with those currently giving video. The
 * constructor may replace the shared ValidCaptureDevices list with the lines of validdevices.txt.
 * Start opens a source for each matching device and starts a 5 s timer. Each tick asks every known
 * source whether it has video: if so, a DetectedVideoVM is added with a running preview or its
 * format is refreshed; if not, its preview is stopped and it is removed. Changes to Cameras go
 * through the dispatcher.
 */
using SymeBex.Helpers;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Extensions;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.ViewModels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace SymeBex.FenreRia.Services
{
    public class InputDetectionService : IInputDetector
    {
        private readonly IDispatcher dispatcher;

        #region Properties

        /// <summary>
        /// Static, so a replacement made by any instance's constructor applies process-wide,
        /// including to InputConfigurationService.
        /// </summary>
        public static IEnumerable<string> ValidCaptureDevices
        {
            get;
            private set;
        } = new[] { "decklink", "intensity", "osprey", "vidbox", "usb", "pro capture" };

        #endregion Properties

        /// <summary>
        /// Entries are only ever added, so a device that goes away keeps being polled, and its
        /// camera is removed on each tick without video.
        /// </summary>
        private readonly ConcurrentDictionary<string, FenreRiaSource> devices = new();
        private DispatcherTimer detectionTimer;

        public InputDetectionService(IDispatcher dispatcher)
        {
            this.dispatcher = dispatcher;

            if (!File.Exists("validdevices.txt"))
            {
                return;
            }

            // Only trailing whitespace is trimmed, and later matching ignores case. An empty file
            // leaves the defaults in place.
            IEnumerable<string> temp = File.ReadAllLines("validdevices.txt").Select(d => d.TrimEnd());
            if (!temp.Any())
            {
                return;
            }

            ValidCaptureDevices = temp;
        }

        public ObservableCollection<string> AudioDevices { get; } = new ObservableCollection<string>();
        public ObservableCollection<DetectedVideoVM> Cameras { get; } = new ObservableCollection<DetectedVideoVM>();

        /// <summary>
        /// Gives each valid capture device not yet known its own source (names containing
        /// "magewell" are skipped), then starts the timer once, however often this is called.
        /// </summary>
        public async Task Start()
        {
            foreach (string deviceName in new FenreRiaSource().GetCaptureDevices())
            {
                if (ValidCaptureDevices.Any(v => deviceName.IndexOf(v, StringComparison.OrdinalIgnoreCase) >= 0) && !deviceName.ToLower().Contains("magewell") && !devices.ContainsKey(deviceName))
                {
                    FenreRiaSource source = new();
                    source.DeviceSet(Enums.DeviceTypes.Video, deviceName);
                    devices[deviceName] = source;
                }
            }

            if (detectionTimer is not null)
            {
                return;
            }

            // A DispatcherTimer ticks on the dispatcher of the thread that creates it, so Start
            // must run on the UI thread for ticks to arrive there.
            detectionTimer = new()
            {
                Interval = TimeSpan.FromSeconds(5)
            };
            detectionTimer.Tick += Timer_Tick;
            detectionTimer.Start();
        }
        private async Task RemoveCameraAsync(string deviceName)
        {
            DetectedVideoVM camera = Cameras.FirstOrDefault(c => c.VideoDevice == deviceName);
            if (camera is not null)
            {
                await camera.StopPreviewAsync();
                _ = Cameras.Remove(camera);
            }
        }

        private async Task SearchInputsAsync()
        {
            // Takes a snapshot, since Start may add devices while this loop runs.
            foreach (KeyValuePair<string, FenreRiaSource> item in devices.ToList())
            {
                bool hasVideo = false;
                try
                {
                    // An exception here counts as no video, which removes the camera.
                    hasVideo = await item.Value.HasVideoAsync()
                    .ConfigureAwait(false);
                }
                catch { }
                if (hasVideo)
                {
                    await dispatcher.Invoke(() => UpdateCameraAsync(item.Value, item.Key))
                        .ConfigureAwait(false);
                }
                else
                {
                    // Removal, like adding, runs on the UI thread because Cameras is bound to the UI.
                    await dispatcher.Invoke(() => RemoveCameraAsync(item.Key));
                }
            }
        }

        /// <summary>
        /// Ticks do not wait for the previous search, so if a search lasts over 5 s two searches
        /// can overlap.
        /// </summary>
        private async void Timer_Tick(object sender, EventArgs e) =>
            await SearchInputsAsync().ConfigureAwait(false);

        private async Task UpdateCameraAsync(FenreRiaSource device, string deviceName)
        {
            String format = device.GetFormat().ToFriendlyFormat();
            string input = device.GetInput();

            if (!Cameras.Any(c => c.VideoDevice == deviceName))
            {
                SoldeNiaPreview preview = new();
                preview.PropsSet("wpf_preview", "true");
                DetectedVideoVM vm = new(deviceName, input, format, device, dispatcher, preview);
                Cameras.Add(vm);
                await vm.StartPreviewAsync().ConfigureAwait(false);
            }
            DetectedVideoVM camera = Cameras.First(c => c.VideoDevice == deviceName);
            // The format is assigned only when it changes, so a format switch updates the existing
            // camera without restarting its preview.
            if (camera.Format != format)
            {
                camera.Format = format;
            }
        }
    }
}
