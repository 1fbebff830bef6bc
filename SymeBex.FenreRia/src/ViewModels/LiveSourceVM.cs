/*
 * Exposes a capture-card source as a bindable view model: the user picks a device, then an input
 * and a format, and each choice is pushed to the capture object, whose change events come back
 * through the dispatcher into the same setters. SetVideoDevice rebuilds the input and format lists
 * and SetVideoInput clears the format, so choices must be made in the order device, input, format.
 * StartAsync can borrow the external audio device and gain from a second source, and a 100 ms
 * timer keeps copying that gain while running. IsStarted is not set directly here; it follows the
 * capture object's IsStartedChanged event. Any property change except Summary rebuilds Summary.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;

using Newtonsoft.Json;

using SoldeNia.Standard;
using SoldeNia.Standard.Attributes;
using SoldeNia.Standard.Extensions;
using SoldeNia.Standard.Interfaces;
using SymeBex.Attributes;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Enums;
using SymeBex.FenreRia.Extensions;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Media;

namespace SymeBex.FenreRia.ViewModels
{
    [Obfuscation(Exclude = true)]
    public class LiveSourceVM : ObservableObject, IPreviewInputVM
    {
        private readonly FenreRiaSource audioInput;
        private readonly FenreRiaSource livesource;
        /// <summary>
        /// Started in the constructor; each tick is ignored unless the source is running with
        /// UseAudioInput set. Elapsed fires on a thread-pool thread.
        /// </summary>
        private Timer audioGainTimer = new Timer(TimeSpan.FromMilliseconds(100).TotalMilliseconds);
        private RelayCommand<string> setVideoDeviceCmd;
        private RelayCommand<string> setVideoFormatCmd;
        private RelayCommand<string> setVideoInputCmd;
        private RelayCommand startCmd;
        private RelayCommand<ICamera> startVideoDeviceCmd;
        private RelayCommand stopCmd;
        private string summary;
        private bool useAudioInput;
        private string videoDevice;
        private string videoFormat;
        private string videoInput;

        private bool? isStarted = false;

        /// <summary>
        /// Only Id is set here; the capture object, event hooks, device list and summary rebuilding
        /// are wired only by the preferred constructor.
        /// </summary>
        [JsonConstructor]
        public LiveSourceVM(int id)
        {
            Id = id;
        }

        [PreferredConstructor]
        public LiveSourceVM(
            int id,
            FenreRiaSource livesource,
            IDispatcher dispatcher,
            [Name(nameof(audioInput))] FenreRiaSource audioInput)
            : this(id)
        {
            this.livesource = livesource ?? throw new ArgumentNullException(nameof(livesource));
            // audioInput may be null here; StartAsync and the gain timer read it only when
            // UseAudioInput is true.
            this.audioInput = audioInput;
            Icon = Application.Current.TryFindResource("Composite") as PathGeometry;
            // IsStarted follows the capture object's own state rather than being set by StartAsync
            // or StopAsync.
            livesource.IsStartedChanged += (_, e) => IsStarted = e;
            livesource.DeviceChanged += (_, e) =>
            {
                // Device, input and format changes reported by the capture object are marshalled
                // through the dispatcher into the setters, which return early when nothing
                // changed; with no dispatcher these reports are dropped.
                dispatcher?.Invoke(() => SetVideoDevice(e));
            };

            livesource.InputChanged += (_, e) =>
            {
                dispatcher?.Invoke(() => SetVideoInput(e));
            };

            livesource.FormatChanged += (_, e) =>
            {
                dispatcher?.Invoke(() => SetVideoFormat(e));
            };

            audioGainTimer.Elapsed += AudioGainTimer_Elapsed;
            audioGainTimer.Start();
            foreach (string devName in livesource.GetCaptureDevices())
            {
                // A device is listed only if its name contains one of the known capture-device
                // substrings, compared case-insensitively, and does not contain the one excluded
                // name.
                if (InputDetectionService.ValidCaptureDevices.Any(v => devName.IndexOf(v, StringComparison.OrdinalIgnoreCase) >= 0) && !devName.ToLower().Contains("magewell"))
                {
                    VideoDevices.Add(devName);
                }
            }

            // Skipping Summary keeps the rebuild from re-triggering on its own change
            // notification.
            this.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName != nameof(Summary))
                {
                    string newSummary = $"Device: {VideoDevice}";
                    newSummary += $"\nVideoInput: {VideoInput}";
                    newSummary += $"\nVideoFormat: {VideoFormat}";
                    Summary = newSummary;
                }
            };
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

        [JsonIgnore]
        public RelayCommand<string> SetVideoDeviceCmd => setVideoDeviceCmd ?? (setVideoDeviceCmd = new RelayCommand<string>(SetVideoDevice));

        [JsonIgnore]
        public RelayCommand<string> SetVideoFormatCmd => setVideoFormatCmd ?? (setVideoFormatCmd = new RelayCommand<string>(SetVideoFormat));

        [JsonIgnore]
        public RelayCommand<string> SetVideoInputCmd => setVideoInputCmd ?? (setVideoInputCmd = new RelayCommand<string>(SetVideoInput));

        [JsonIgnore]
        public RelayCommand StartCmd => startCmd ?? (startCmd = new RelayCommand(async () =>
        {
            // Start needs a device; if the device offers inputs, an input must be chosen,
            // otherwise a format must be chosen unless none are offered. E.g. inputs [Default]
            // with no input chosen blocks start, while no inputs and no formats allow it.
            await StartAsync().ConfigureAwait(false);
        }, () => !string.IsNullOrEmpty(VideoDevice) && (VideoInputs.Any() ? !string.IsNullOrEmpty(VideoInput) : !VideoFormats.Any() || !string.IsNullOrEmpty(VideoFormat))));

        [JsonIgnore]
        public RelayCommand<ICamera> StartVideoDeviceCmd => startVideoDeviceCmd ?? (startVideoDeviceCmd = new RelayCommand<ICamera>(async (ICamera c) =>
        {
            await StartVideoDeviceAsync(c).ConfigureAwait(false);
        }));

        [JsonIgnore]
        public RelayCommand StopCmd => stopCmd ?? (stopCmd = new RelayCommand(async () =>
        {
            // Stop has no enable condition, so it can run while already stopped.
            await StopAsync().ConfigureAwait(false);
        }));

        public string Summary
        {
            get => summary;
            private set => Set(nameof(Summary), ref summary, value);
        }

        public bool UseAudioInput
        {
            get => useAudioInput;
            set => Set(nameof(UseAudioInput), ref useAudioInput, value);
        }

        public string VideoDevice
        {
            get => videoDevice;
            set => Set(nameof(VideoDevice), ref videoDevice, value);
        }

        public string VideoFormat
        {
            get => videoFormat;
            set => Set(nameof(VideoFormat), ref videoFormat, value);
        }

        public string VideoInput
        {
            get => videoInput;
            set => Set(nameof(VideoInput), ref videoInput, value);
        }

        [JsonIgnore]
        public ObservableCollection<string> VideoDevices { get; } = new ObservableCollection<string>();

        [JsonIgnore]
        public ObservableCollection<string> VideoFormats { get; } = new ObservableCollection<string>();

        [JsonIgnore]
        public ObservableCollection<string> VideoInputs { get; } = new ObservableCollection<string>();

        /// <summary>
        /// Order matters: SetVideoDevice clears input and format and rebuilds the lists, and
        /// SetVideoInput clears the format, so device, then input, then format keeps each choice. A
        /// format the new device doesn't offer is ignored.
        /// </summary>
        public async Task ApplySettingsAsync(LiveSourceVM item)
        {
            if (!string.IsNullOrEmpty(item.VideoDevice))
            {
                SetVideoDevice(item.VideoDevice);
            }

            if (!string.IsNullOrEmpty(item.VideoInput))
            {
                SetVideoInput(item.VideoInput);
            }

            if (!string.IsNullOrEmpty(item.VideoFormat))
            {
                SetVideoFormat(item.VideoFormat);
            }

            UseAudioInput = item.UseAudioInput;
            if (item.IsStarted == true)
            {
                await StartAsync().ConfigureAwait(false);
            }
        }

        public Task ApplySettingsAsync(object clone)
        {
            // Throws InvalidCastException when clone is not a LiveSourceVM.
            return ApplySettingsAsync((LiveSourceVM)clone);
        }

        public void SetVideoDevice(string device)
        {
            if (VideoDevice == device)
            {
                return;
            }

            // Changing device invalidates the previous input and format lists and choices; an
            // empty device clears them and VideoDevice.
            VideoInputs.Clear();
            VideoInput = null;
            VideoFormats.Clear();
            VideoFormat = null;
            VideoDevice = device;

            if (string.IsNullOrEmpty(device))
            {
                return;
            }

            try
            {
                livesource.DeviceSet(DeviceTypes.Video, device);
            }
            catch (Exception)
            {
                // A device that cannot be set is not chosen, so its lists stay empty.
                VideoDevice = null;
                return;
            }

            VideoInputs.AddRange(livesource.GetVideoInputs());
            // A device whose only input is "Default" gets it selected, so StartCmd can enable
            // without the user picking an input.
            if (VideoInputs.Count == 1 && VideoInputs.First() == "Default")
            {
                VideoInput = "Default";
            }

            var formats = livesource.GetVideoFormats();
            var validFormats = new System.Collections.Generic.List<string>();
            string formatRegExpression = @"\d+x\d+@\d+\.\d+\w .+";
            foreach (string mformat in formats)
            {
                var m = System.Text.RegularExpressions.Regex.Match(mformat, formatRegExpression);
                // The match runs to the end of the entry, and an entry is dropped when an already
                // kept entry contains that matched text, so repeated size, rate and trailing text
                // appear once.
                if (m.Success && !validFormats.Any(f => f.Contains(m.Value)))
                {
                    validFormats.Add(mformat);
                }
            }

            // Only the first 100 kept formats are listed.
            validFormats = validFormats.Take(100).ToList();
            VideoFormats.AddRange(validFormats);
        }

        public void SetVideoFormat(string format)
        {
            // Formats not offered by the current device are ignored, so a format set before its
            // device was chosen has no effect.
            if (!VideoFormats.Contains(format))
            {
                return;
            }

            if (string.IsNullOrEmpty(format) || VideoFormat == format)
            {
                return;
            }

            VideoFormat = format;
            // The capture object is told only when the choice actually changes.
            livesource.FormatVideoSet(format);
        }

        public void SetVideoInput(string input)
        {
            // The format is cleared on every call, even when the input is empty or unchanged, so a
            // format must be chosen again afterwards; the format list itself is not rebuilt.
            VideoFormat = null;

            if (string.IsNullOrEmpty(input) || VideoInput == input)
            {
                return;
            }

            VideoInput = input;
            livesource.InputSet(input);
        }

        [RemoteCommand]
        [Alias("StartVideoInput")]
        public async Task StartAsync()
        {
            // Calling this while running restarts the source.
            if (IsStarted == true)
            {
                await StopAsync().ConfigureAwait(false);
            }

            // The other source's ext_audio device and gain are copied onto the capture object
            // before it starts; a gain that doesn't parse as a double is not copied.
            if (UseAudioInput)
            {
                audioInput.DeviceGet("ext_audio", out string audioDevice, out _, out int _);
                if (!string.IsNullOrEmpty(audioDevice))
                {
                    livesource?.DeviceSet("ext_audio", audioDevice, string.Empty);
                    audioInput.PropsGet("object::audio_gain", out string audioGain);
                    if (double.TryParse(audioGain, out double audioGainDouble))
                    {
                        livesource.PropsSet("object::audio_gain", audioGainDouble.ToString());
                    }
                }
            }

            livesource.ObjectNameSet($"Channel{Id}");
            await livesource.StartAsync().ConfigureAwait(false);
            // The chosen format is pushed again after starting so that it applies to the running
            // source.
            if (!string.IsNullOrEmpty(VideoFormat))
            {
                livesource.FormatVideoSet(VideoFormat);
            }
        }

        /// <summary>
        /// Selects the camera's device, starts, then picks the first listed format containing the
        /// camera's Format text, falling back to the first format listed.
        /// </summary>
        public async Task StartVideoDeviceAsync(ICamera videoDevice)
        {
            if (IsStarted == true)
            {
                await StopAsync().ConfigureAwait(false);
            }

            SetVideoDevice(videoDevice.VideoDevice);
            await StartAsync().ConfigureAwait(false);

            if (VideoFormats.Any())
            {
                SetVideoFormat(VideoFormats.FirstOrDefault(v => v.Contains(videoDevice.Format)) ?? VideoFormats.First());
            }
        }

        [RemoteCommand]
        public async Task StopAsync()
        {
            // After stopping, the current device is selected again; any exception from that is
            // ignored so the stop still completes.
            await livesource.StopAsync().ConfigureAwait(false);
            try
            {
                livesource.DeviceSet(DeviceTypes.Video, VideoDevice);
            }
            catch
            {
            }
        }

        public override string ToString() => "Capture Card";

        private void AudioGainTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Gain is copied only while running with the separate audio input in use; transition
            // and stopped states are skipped.
            if (IsStarted != true || !UseAudioInput)
            {
                return;
            }

            // The gain text is parsed and written back as a number, so text that is not a number
            // is not passed on.
            audioInput.PropsGet("object::audio_gain", out string audioGain);
            if (double.TryParse(audioGain, out double audioGainDouble))
            {
                livesource.PropsSet("object::audio_gain", audioGainDouble.ToString());
            }
        }
    }
}
