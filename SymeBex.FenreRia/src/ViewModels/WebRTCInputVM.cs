/*
 * Wraps a live WebRTC source as a preview input whose Url and IsStarted values are marked for
 * saving. Start splits the Url into a signaling host and a peer id, configures the source and
 * starts it, moving IsStarted from false through null to true, or back to false on failure.
 * StartCmd and StopCmd are enabled by that three-state flag, and each change of it is forwarded
 * through IsStartedChanged.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SymeBex.Attributes;
using SymeBex.FenreRia.Interfaces;
using System;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Windows.Media;
using DW = System.Drawing;
using System.Diagnostics;
using SymeBex.Settings;

namespace SymeBex.FenreRia.ViewModels
{
    public class WebRTCInputVM : ObservableObject, IPreviewInputVM
    {
        private readonly ILiveSource webRTC;

        #region Commands
        private RelayCommand startCmd;
        private RelayCommand stopCmd;
        #endregion
        #region Fields
        /// <summary>
        /// null means a start is in progress, true means running and false means stopped. The
        /// commands rely on all three states.
        /// </summary>
        private bool? isStarted = false;
        private string summary;
        private string url;
        #endregion

        #region Constructors
        [JsonConstructor]
        public WebRTCInputVM(int id)
        {
            Id = id;
        }

        /// <summary>
        /// SimpleIoc picks this overload; it runs the id constructor first, while the JSON path
        /// leaves the source and icon null.
        /// </summary>
        [PreferredConstructor]
        public WebRTCInputVM(int id, ILiveSource live, PathGeometry icon) : this(id)
        {
            webRTC = live;
            Icon = icon;

            // Every change except to Summary itself rebuilds Summary. The exclusion stops
            // Summary's own change event from recursing.
            PropertyChanged += delegate (object _, System.ComponentModel.PropertyChangedEventArgs e)
            {
                if (e.PropertyName != nameof(Summary))
                    Summary = $"Url: {Url}";
            };
        }
        #endregion

        #region Events
        public event EventHandler<bool?> IsStartedChanged;
        #endregion

        #region Properties
        public PathGeometry Icon { get; }

        [PrimaryKey]
        public int Id { get; }

        public string InputType => ToString();

        [Savable]
        public bool? IsStarted
        {
            get => isStarted;
            set
            {
                if (Set(ref isStarted, value))
                {
                    IsStartedChanged?.Invoke(this, value);
                }
            }
        }

        [JsonIgnore]
        public RelayCommand StartCmd => startCmd ?? (startCmd = new(() => Task.Run(() => Start(Url)), () => IsStarted == false));
        [JsonIgnore]
        public RelayCommand StopCmd => stopCmd ?? (stopCmd = new(async () => await Stop(), () => IsStarted == true));

        public string Summary 
        {
            get => summary;
            private set => Set(ref summary, value);
        }

        [Savable]
        public string Url
        {
            get => url;
            set => Set(ref url, value);
        }
        #endregion

        #region Methods

        public Task ActivateAsync() => StartAsync();

        /// <summary>
        /// Only a running clone triggers a start here; a stopped clone leaves this input as it is.
        /// Setting Url also rebuilds Summary through the PropertyChanged handler.
        /// </summary>
        public async Task ApplySettings(WebRTCInputVM clone)
        {
            Url = clone.Url;

            if (clone.IsStarted == true)
                await StartAsync();
        }

        public DW.Size GetResolution() => webRTC.GetResolution();

        /// <summary>
        /// Starts the web RTC stream
        /// </summary>
        /// <param name="url">url to connect to.  Must be https and of the form https://server/path/peer_id.</param>
        public async Task Start(string url)
        {
            // Setting null first disables both StartCmd and StopCmd while the connection is being
            // made.
            IsStarted = null;
            try
            {
                var (host, peer_id) = BreakUrl(url);
                // The signaling host goes into the video device's parameters and the peer id
                // becomes its line-in.
                webRTC.DeviceSet("video", "WebRTC", "signaling_server=" + host);
                webRTC.DeviceSet("video::line-in", peer_id, string.Empty);
                webRTC.DeviceSet("audio", "WebRTC", string.Empty);
                // Because of ConfigureAwait(false), IsStarted and its change event may be raised
                // off the caller's thread.
                await webRTC.StartAsync().ConfigureAwait(false);
                IsStarted = true;
            }
            catch (ArgumentException e)
            {
                // A badly formed Url from BreakUrl ends here; the message and inner exception are
                // logged as information and the input returns to stopped.
                EventLog.WriteEntry("SoldeNia Stream", e.Message + "\n" + e.InnerException, EventLogEntryType.Information);
                IsStarted = false;
            }
            catch (Exception e)
            {
                EventLog.WriteEntry("SoldeNia Stream", e.Message + "\n" + e.InnerException, EventLogEntryType.Information);
                IsStarted = false;
            }
        }

        public async Task StartAsync()
        {
            // Task.Run unwraps the task of the async lambda, so this completes only when Start has
            // finished.
            await Task.Run(() => Start(Url));
        }

        public async Task Stop()
        {
            // IsStarted turns false only after the source has stopped; if StopAsync throws, the
            // flag keeps its value.
            await webRTC.StopAsync();
            IsStarted = false;
        }
        
        public async Task StopAsync()
        {
            await Task.Run(Stop);
        }

        public override string ToString()
        {
            return "WebRTC";
        }

        private static (string host, string id) BreakUrl(string url)
        {
            Match m = Regex.Match(url, @"(https://.*/.*)/(.*)");
            if (m.Success)
                return (m.Groups[1].Value, m.Groups[2].Value);
            throw new ArgumentException("Url is improperly formatted.");
        }
        #endregion
    }
}
