/*
 * View model for one Rayfin camera's RTSP input: it keeps the connection settings, starts and
 * stops the stream through the file object, and reads or sets the camera's bitrate and resolution
 * over REST. An instance built by the one-argument constructor carries only settings, while the
 * full constructor adds the file object, dialog and logger and subscribes to the file object's
 * events. ApplySettingsAsync copies a saved instance onto the live one and starts the stream when
 * an RTSP address is set. IsStarted passes through null while starting or stopping, and every
 * property change except Summary rebuilds Summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using DravaFen.Features.Rayfin.Models;
using System.Drawing;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Interfaces;
using DravaFen.Features.Output;
using DravaFen.Services;
using SymeBex.Attributes;
using SymeBex.DVR;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.ViewModels;
using ILogger = SymeBex.Interfaces.ILogger;
using System.Net.NetworkInformation;
using DravaFen.Features.Rayfin;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Excluded from renaming so that its members keep their names for JSON persistence.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class RayfinRTSPInputVM : ObservableObject, ISetting, IId, IPreviewInputVM
    {
        /// <summary>
        /// These three stay null on an instance built only by the JSON constructor, so StartAsync
        /// and StopAsync need the full constructor.
        /// </summary>
        private readonly IDialogService dialog;
        private readonly SoldeNiaFileClass fileClass;
        private readonly ILogger logger;

        /// <summary>
        /// Created once for each input and reused for its REST calls.
        /// </summary>
        private readonly RestHelper restHelper = new RestHelper();
        /// <summary>
        /// Backs RtspBitrate; ApplyQuality fills it from the camera's reply, or the view sets it
        /// before SetQualityCmd sends it.
        /// </summary>
        private int bitrate;

        private string cameraName;
        /// <summary>
        /// Each command field holds the same object as its public property, since the constructor
        /// assigns both at once.
        /// </summary>
        private RelayCommand connectCmd;
        private RelayCommand disconnectCmd;
        private bool hasVideo;
        private RelayCommand highCmd;
        /// <summary>
        /// ip keeps the text as entered; ipAddress is its parsed form.
        /// </summary>
        private string ip;
        private IPAddress ipAddress;
        /// <summary>
        /// Null is a third state alongside started and stopped, and it is raised through
        /// IsStartedChanged.
        /// </summary>
        private bool? isStarted;

        private RelayCommand lowCmd;
        private RelayCommand mediumCmd;
        private string parameters;
        private string rtspResolution;
        private string rtspAddress;
        /// <summary>
        /// Holds an entry from ResSizes, or the default pair with a null key when none matched.
        /// </summary>
        private KeyValuePair<string, Size> selectedResolution;
        private RelayCommand setQualityCmd;
        private RelayCommand stopCmd;
        private string summary;
        private string transport;

        [PrimaryKey] public int Id { get; set; }
        /// <summary>
        /// Raised by SetIsStarted only on a real change, carrying null while a start or stop is in
        /// progress.
        /// </summary>
        public event EventHandler<bool?> IsStartedChanged;
        /// <summary>
        /// Not persisted; IP holds the stored text form.
        /// </summary>
        [JsonIgnore] public IPAddress IPAddress => ipAddress;

        [JsonIgnore] public RelayCommand StopCmd { get; }
        [JsonIgnore] public RelayCommand DisconnectCmd { get; }
        [JsonIgnore] public RelayCommand SetQualityCmd { get; }
        public event EventHandler<bool> HasVideoChanged;

        /// <summary>
        /// The type name shown for the input, taken from ToString.
        /// </summary>
        [JsonIgnore]
        public string InputType => ToString();

        [JsonIgnore] public RelayCommand HighCmd { get; }

        public string IP
        {
            get => ip;
            set
            {
                // The REST helper's address follows the text, so quality calls go to this camera;
                // this happens even when the value is unchanged or does not parse.
                restHelper.Address = value;
                // A failed parse leaves ipAddress null, so IPAddress reads null for a host name or
                // empty text.
                IPAddress.TryParse(value, out ipAddress);
                Set(nameof(IP), ref ip, value);
            }
        }

        public string Summary
        {
            get => summary;
            private set => Set(nameof(Summary), ref summary, value);
        }


        /// <summary>
        /// Not persisted; SetQualityCmd sends whatever value it holds.
        /// </summary>
        [JsonIgnore]
        public int RtspBitrate
        {
            get => bitrate;
            set => Set(nameof(RtspBitrate), ref bitrate, value);
        }

        [JsonIgnore]
        public string RtspResolution
        {
            // No setter; ApplyQuality writes the field through Set, so a change is still raised.
            // It is also the fallback name when a preset index finds no resolution.
            get => rtspResolution;
        }

        /// <summary>
        /// Maps resolution names to frame sizes; not persisted and starts empty.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, Size> ResSizes { get; } = new Dictionary<string, Size>();

        public string CameraName
        {
            get => cameraName;
            set => Set(nameof(CameraName), ref cameraName, value);
        }

        [JsonIgnore] public RelayCommand MediumCmd { get; }

        public bool HasVideo
        {
            get => hasVideo;
            // Set raises a property change only when the value actually changes.
            set
            {
                // This Set overload takes the property name from the caller, so the change is
                // raised as HasVideo.
                if (Set(ref hasVideo, value))
                {
                    HasVideoChanged?.Invoke(this, value);
                }
            }
        }

        /// <summary>
        /// The stream-stop and stream-start handlers keep HasVideo in step with the video.
        /// </summary>
        private void OnVideoStopped(object sender, EventArgs e)
        {
            HasVideo = false;
        }

        /// <summary>
        /// Only SetIsStarted changes the field, so every change also raises IsStartedChanged.
        /// </summary>
        public bool? IsStarted => isStarted;

        private void OnVideoStarted(object sender, EventArgs e)
        {
            HasVideo = true;
        }
        
        [JsonIgnore] public RelayCommand LowCmd { get; }


        public override string ToString()
        {
            // This text also serves as InputType.
            return "Rayfin";
        }

        [JsonIgnore] public RelayCommand ConnectCmd { get; }

        /// <summary>
        /// Default adds no transport option in StartAsync; any other value is lowercased into an
        /// rtsp_transport option.
        /// </summary>
        public string Transport
        {
            get => transport;
            set => Set(nameof(Transport), ref transport, value);
        }

        /// <summary>
        /// Null on a JSON-built instance, or when the Network resource is missing or is not a
        /// PathGeometry.
        /// </summary>
        [JsonIgnore] public PathGeometry Icon { get; }

        /// <summary>
        /// Extra options appended after the transport option, separated by a space.
        /// </summary>
        public string Parameters
        {
            get => parameters;
            set => Set(nameof(Parameters), ref parameters, value);
        }

        public string RTSPAddress
        {
            get => rtspAddress;
            set => Set(nameof(RTSPAddress), ref rtspAddress, value);
        }

        /// <summary>
        /// Not persisted.
        /// </summary>
        [JsonIgnore]

        public KeyValuePair<string, Size> SelectedResolution
        {
            get => selectedResolution;
            set => Set(nameof(SelectedResolution), ref selectedResolution, value);
        }

        /// <summary>
        /// Bitrates in kbit/s of the High, Medium and Low presets.
        /// </summary>
        private const int HighBitrate = 8000;
        private const int MediumBitrate = 4000;
        private const int LowBitrate = 1000;

        /// <summary>
        /// Used when restoring from JSON; without the file object, dialog and logger such an
        /// instance serves only as a settings source for ApplySettingsAsync.
        /// </summary>
        [JsonConstructor]
        public RayfinRTSPInputVM(int id)
        {
            Id = id;
            // Connect needs IsStarted false, Disconnect and Stop need it true; the null state in
            // between fails all three checks.
            ConnectCmd = connectCmd = new RelayCommand(async () => await StartAsync(), () => IsStarted == false);
            DisconnectCmd = disconnectCmd = new RelayCommand(async () => await StopAsync(), () => IsStarted == true);
            StopCmd = stopCmd = new RelayCommand(async () => await StopAsync(), () => IsStarted == true);
            // Presets pick a resolution by index in ResSizes, sorted largest first: High takes 0,
            // Medium the middle, Low the last. With 5 entries Medium is 5 / 2 = 2; with none
            // loaded Low asks for -1, ElementAtOrDefault gives null and the current RtspResolution
            // is sent.
            HighCmd = highCmd = new RelayCommand(async () => await SetQuality(HighBitrate, 0));
            MediumCmd = mediumCmd = new RelayCommand(async () => await SetQuality(MediumBitrate, ResSizes.Count / 2));
            LowCmd = lowCmd = new RelayCommand(async () => await SetQuality(LowBitrate, ResSizes.Count - 1));
            // Sends the user's own bitrate and chosen resolution; the key is null when nothing is
            // selected.
            SetQualityCmd = setQualityCmd = new RelayCommand(async () => await SetQuality(RtspBitrate, SelectedResolution.Key));
            // Fields are set directly so no events fire during construction; a Transport value
            // read from JSON later replaces Default.
            isStarted = false;
            transport = "Default";
            PropertyChanged += (_, e) =>
            {
                if (e.PropertyName != nameof(Summary))
                {
                    Summary = $"Camera: {CameraName}\nIP Address: {IP}\nTransport: {Transport}\nParameters: {Parameters}";
                }
            };
        }

        [PreferredConstructor]
        public RayfinRTSPInputVM(int id, SoldeNiaFileClass fileClass, IDialogService dialog, ILogger logger)
            : this(id)
        {
            this.fileClass = fileClass ?? throw new ArgumentNullException(nameof(fileClass));
            this.dialog = dialog ?? throw new ArgumentNullException(nameof(dialog));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            // Taken from the application resources.
            Icon = System.Windows.Application.Current.TryFindResource("Network") as PathGeometry;
            // Mirrors the file object's started state here, raising IsStartedChanged when it
            // differs.
            fileClass.IsStartedChanged += (_, e) => SetIsStarted(e);
            fileClass.Connected += OnVideoStarted;
            fileClass.Disconnected += OnVideoStopped;
        }

        /// <summary>
        /// Takes the camera a search found and plays its stream.
        /// </summary>
        public async Task ConnectAsync(string name, string ip, Uri rtspAddress)
        {
            CameraName = name;
            // Setting IP points the REST helper at this camera before the stream starts.
            IP = ip;
            RTSPAddress = rtspAddress.AbsoluteUri;
            await StartAsync();
        }

        public async Task StartAsync()
        {
            await logger.LogAsync($"Starting {RTSPAddress}");
            // Null marks the attempt in progress, which blocks both connect and disconnect until
            // it ends.
            SetIsStarted(null);
            bool result;
            try
            {
                // Transport TCP with Parameters buffer=2 gives "rtsp_transport=tcp buffer=2";
                // Default with the same parameters gives " buffer=2".
                string netValue = Transport == "Default" ? string.Empty : $"rtsp_transport={Transport.ToLower()}";
                if (!string.IsNullOrEmpty(Parameters))
                {
                    netValue += $" {Parameters}";
                }
                // Names the file object after this input's Id, e.g. Channel3, before the stream
                // opens.
                fileClass.ObjectNameSet($"Channel{Id}");
                // Any exception here is logged and turned into a false result rather than thrown.
                await fileClass.StartAsync(RTSPAddress, netValue);
                result = true;
            }
            catch (Exception e)
            {
                await logger.LogAsync($"Failed {RTSPAddress}: {e.Message}");
                result = false;
            }
            // IsStarted settles to true or false before the failure dialog is shown.
            SetIsStarted(result);
            if (!result)
            {
                dialog.Show("Unable to connect to the Rayfin stream. Please try again.", "SoldeNia");
            }
        }

        public async Task StopAsync()
        {
            // The file object is stopped only when it reports started; either way IsStarted ends
            // false, unless StopAsync throws and leaves it null.
            SetIsStarted(null);
            if (fileClass.IsStarted == true)
            {
                await fileClass.StopAsync();
            }
            SetIsStarted(false);
        }

        /// <summary>
        /// Reads the stream's bitrate, resolution and the resolutions the camera offers, largest
        /// first.
        /// </summary>
        public async Task GetQualityAsync()
        {
            // The camera's rtsp endpoint answers with its current state, which ApplyQuality copies
            // into the properties.
            ApplyQuality(await restHelper.GetAsync<RTSPState>("rtsp"));
        }

        private Task SetQuality(int rtspBitrate, int resolutionIndex)
        {
            // An index past either end falls back to the current resolution name.
            return SetQuality(rtspBitrate, ResSizes.Keys.ElementAtOrDefault(resolutionIndex) ?? RtspResolution);
        }

        private async Task SetQuality(int rtspBitrate, string resolution)
        {
            // The reply to the POST is applied the same way, so the properties show the state the
            // camera returns.
            ApplyQuality(await restHelper.PostAsync<RTSPState>("rtsp", new { bitrate = rtspBitrate, resolution }));
        }

        private void ApplyQuality(RTSPState state)
        {
            // Rebuilt each time, ordered by pixel count, with each array holding width then
            // height: 1920x1080 (2073600) comes before 1280x720 (921600).
            ResSizes.Clear();
            foreach (KeyValuePair<string, int[]> size in state.Resolutions.OrderByDescending(r => r.Value[0] * r.Value[1]))
            {
                ResSizes.Add(size.Key, new Size(size.Value[0], size.Value[1]));
            }
            RtspBitrate = state.Bitrate;
            // Set is used on the field because RtspResolution has no setter; the change is raised
            // only when the name differs.
            Set(nameof(RtspResolution), ref rtspResolution, state.Resolution);
            // Selects the entry the camera named; with no match the default pair with a null key
            // is selected.
            SelectedResolution = ResSizes.FirstOrDefault(r => r.Key == state.Resolution);
        }

        private void SetIsStarted(bool? value)
        {
            // Both the IsStarted change and IsStartedChanged fire only on a real change, e.g. null
            // to true, not true to true.
            if (Set(nameof(IsStarted), ref isStarted, value))
            {
                IsStartedChanged?.Invoke(this, value);
            }
        }

        public async Task ApplySettingsAsync(object clone)
        {
            // The clone is cast, so any other type throws InvalidCastException.
            RayfinRTSPInputVM settings = (RayfinRTSPInputVM)clone;
            CameraName = settings.CameraName;
            // Goes through the IP setter, so the REST helper address and the parsed IPAddress
            // follow.
            IP = settings.IP;
            Transport = settings.Transport;
            Parameters = settings.Parameters;
            RTSPAddress = settings.RTSPAddress;
            // Restoring settings with an address starts the stream at once; an empty address
            // leaves it stopped.
            if (!string.IsNullOrEmpty(RTSPAddress))
            {
                await StartAsync();
            }
        }
    }
}
