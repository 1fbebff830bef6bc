using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Extras.Core;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Core.Messaging.Interfaces;
using SoldeNia.Standard.Interfaces;
using DravaFen.Features.Output;
using DravaFen.Messages;
using DravaFen.Models;
using DravaFen.Services;
using SymeBex.Attributes;
using SymeBex.DVR;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Messages;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.ViewModels;
using SymeBex.Types;
using ILogger = SymeBex.Interfaces.ILogger;
using System.Net.NetworkInformation;
using SoldeNia.Core.Messaging.Messages;
using DravaFen.Features.Rayfin;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Excluded from renaming so that its members keep their names for JSON persistence.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class RayfinRTSPInputVM : ObservableObject, ISetting, IId, IPreviewInputVM
    {
        private readonly IDialogService dialog;
        private readonly SoldeNiaFileClass fileClass;
        private readonly ILogger logger;

        /// <summary>
        /// Created once for each input and reused for its REST calls.
        /// </summary>
        private readonly RestHelper restHelper = new RestHelper();
        private int bitrate;

        private string cameraName;
        private RelayCommand connectCmd;
        private RelayCommand disconnectCmd;
        private bool hasVideo;
        private RelayCommand highCmd;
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
        private string rtspRTSPAddress;
        private KeyValuePair<string, Size> selectedResolution;
        private RelayCommand setQualityCmd;
        private RelayCommand stopCmd;
        private string summary;
        private string transport;

        [PrimaryKey] public int Id { get; set; }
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

        public string IP => ip;

        public string Summary => summary;


        [JsonIgnore]
        public int RtspBitrate
        {
            get => bitrate;
        }

        [JsonIgnore]
        public string RtspResolution
        {
            get => rtspResolution;
        }

        /// <summary>
        /// Maps resolution names to frame sizes; not persisted and starts empty.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, Size> ResSizes { get; } = new Dictionary<string, Size>();

        public string CameraName => cameraName;

        [JsonIgnore] public RelayCommand MediumCmd { get; }

        public bool HasVideo
        {
            get => hasVideo;
            // Set raises a property change only when the value actually changes.
            set => Set(ref hasVideo, value);
        }

        /// <summary>
        /// The stream-stop and stream-start handlers keep HasVideo in step with the video.
        /// </summary>
        private void OnVideoStopped(object sender, EventArgs e)
        {
            HasVideo = false;
        }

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

        public string Transport => transport;

        [JsonIgnore] public PathGeometry Icon { get; }

        public string Parameters => parameters;

        public string RTSPAddress => rtspRTSPAddress;

        /// <summary>
        /// Not persisted; it is read only through the getter.
        /// </summary>
        [JsonIgnore]

        public KeyValuePair<string, Size> SelectedResolution
        {
            get => selectedResolution;
        }
    }
}
