/*
 * Builds, in one pass at construction, the services and view models of a multi-channel video
 * application and exposes them to the views through read-only properties. Init first makes the
 * shared objects and registers some of them in the SimpleIoc container. It then builds each
 * channel from 1 to NumberOfChannels: inputs, preview, writers, recording, frame grab, media
 * capture, streaming and overlay. Each channel's own instances are registered under its number as
 * key, so objects the container creates with that key can receive them. The objects that carry
 * settings go into one list, which is handed to the timed settings service, loaded, and saved
 * again when the application exits. After construction, the public methods at the end change the
 * shared GlobalSettingsVM through the global dispatcher, or switch the overlay transitioner.
 */
using GalaSoft.MvvmLight;
using SoldeNia.Core.Desktop;
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Core.Desktop.Services;
using SoldeNia.Standard.Inspections.Services;
using DravaFen.Features;
using DravaFen.Features.AudioInput;
using DravaFen.Features.Data;
using DravaFen.Features.Edge;
using DravaFen.Features.Hub;
using DravaFen.Features.Inspector;
using DravaFen.Features.MSAL;
using DravaFen.Features.Rayfin;
using DravaFen.Features.SettingsWindow;
using DravaFen.Navigation;
using DravaFen.Services;
using DravaFen.ViewModels;
using SymeBex;
using SymeBex.DVR.Models;
using SymeBex.DVR.ViewModels;
using SymeBex.Services;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using SymeBex.SubCUI.Services;
using SymeBex.SubCUI.ViewModels;
using SymeBex.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DravaFen.Factories;
using SoldeNia.Core.Desktop.Messaging;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Interfaces;
using SoldeNia.Standard.Services;
using SymeBex.Encryption;
using SymeBex.Enums;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.ViewModels;
using SymeBex.DVR.Features.Encoding;
using SymeBex.Overlay.ViewModels;
using MPLATFORMLib;
using MLCHARGENLib;
using DravaFen.Features.Output;
using DravaFen.MediaCaptureWizard;
using SymeBex.DVR.Services;

namespace DravaFen
{
    /// <summary>
    /// An IoC Container for DVR Overlay's Viewmodels.
    /// </summary>
    public partial class ViewModelLocator : ObservableObject
    {
        /// <summary>
        /// This is the process-wide default container, so anything registered here is visible to
        /// all other code that uses SimpleIoc.Default, and Cleanup unregisters from this same
        /// instance.
        /// </summary>
        private readonly SimpleIoc ioc = SimpleIoc.Default;
        private DravaFen.Services.AccessCodeService? accessCodeService;
        /// <summary>
        /// Init fills this with one entry per channel, in channel order. Each entry pairs a clip
        /// writer, a SoldeNiaWriter of its own that is distinct from the channel's main recorder,
        /// with that channel's preview. The list is handed to InspectionRecordingService.
        /// </summary>
        private List<(IEncoder, SoldeNiaPreview)> clipEncoders;
        /// <summary>
        /// This is built on inputRelay with id 0. It is passed to every channel's overlay factory
        /// call and is one of the first settings added.
        /// </summary>
        private DataIOCollectionVM dataIOCollectionVM;
        /// <summary>
        /// Each entry pairs an encoder with its preview and a callback taking a string.
        /// clipEncoders holds the same pairs without the callback.
        /// </summary>
        private List<(IEncoder, SoldeNiaPreview, Action<string>)> encoders;
        private bool hasStartedLoggingIn;
        /// <summary>
        /// This relay carries incoming data. The inspection data log and the text command
        /// interpreter subscribe to it, and it is passed to the data IO collection and to the data
        /// logging service. The public DataRelayService property exposes this field.
        /// </summary>
        private DataRelayService inputRelay;
        private InspectionRecordingService inspectionRecordingService;
        private InspectorService inspectorService;
        /// <summary>
        /// Init sets this at its start and clears it as its last step, so the flag stays true if
        /// any step of Init throws.
        /// </summary>
        private bool isInitializing;

        private SymeBex.FenreRia.Services.ActivationService? activationService;
        private SymeBex.DVR.ViewModels.SoldeNiaRecordingVM? anomaly;
        private AudioInputVM? audioInputVM;
        private InspectorAudioService? audioService;
        private ClientHubConnectionService? clientHubConnectionService;
        private DataLoggingService? dataLoggingService;
        /// <summary>
        /// This is registered with the container as DataRelayService. Lookups of that type
        /// therefore return this instance, not inputRelay.
        /// </summary>
        private DataRelayService? dataOutput;
        private DataRoutingService? dataRoutingService;
        private DataRoutingVM? dataRoutingVM;
        private DataSelectionVM? dataSelectionVM;
        private DataWizardService? dataWizardService;
        private SoldeNia.Standard.Inspections.Services.InspectionFilePickingService? dialogFilePickingService;
        private SoldeNia.Inspector.WPF.ViewModels.DivePlanVM? divePlanVM;
        private EdgeServerModel? edgeServerModel;
        private EdgeServerVM? edgeServerVM;
        private SoldeNia.Inspector.WPF.UI.ViewModels.EventsVM? eventsVM;
        private SoldeNia.Standard.Inspections.Services.FolderPickingService? folderPickingService;
        private GlobalSettingsVM? globalSettings;
        private SoldeNia.Core.Desktop.Services.LastReceivedService? lastReceivedService;
        private MultiInputReconnectionService? multiInputReconnectionService;
        private MultiRayfinControlVM? multiRayfinControlVM;
        private MultiWhiteBalanceVM? multiWhiteBalanceVM;
        private MultiRecordingService? multiRecordingService;
        /// <summary>
        /// KeepStreamAlive drives this transitioner. Each channel's input and media capture get
        /// transitioners of their own instead.
        /// </summary>
        private SoldeNia.Core.Desktop.Services.TransitionerService overlaysTransitioner;

        private PriorityVideoService? priorityVideoService;
        private SymeBex.FenreRia.Services.ProgressService? progressService;
        private SymeBex.FenreRia.ViewModels.ProxyVM? proxyVM;
        private RecentInspectionsService? recentInspectionsService;
        /// <summary>
        /// This is built in Init over settings.json with a 30-second interval. It holds every
        /// collected setting and saves them on application exit.
        /// </summary>
        private TimedSettingsService? settingsService;
        private SettingsWindowService? settingsWindowService;
        private StreamLogInService? streamLoginService;
        private StreamTransitionerService? streamTransitionerService;
        private SoldeNia.Core.Desktop.Services.ValidationService? validationService;
        private DravaFen.Features.Rayfin.DirectoryVM? directoryVM;
        public string Version { get; private set; }
        public string DisplayVersion { get; private set; }

        public DravaFen.Services.UpdateService UpdateService { get; private set; }
        /// <summary>
        /// This property has the same type as UpdateService but is kept as a separate property, so
        /// the two can hold different instances.
        /// </summary>
        public DravaFen.Services.UpdateService CloudRayfinService { get; private set; }
        public DravaFen.Features.Hub.ClientHubConnectionService? ClientHubConnectionService { get { return clientHubConnectionService; } }
        public DravaFen.Features.Inspector.InspectionRecordingService? InspectionRecordingService { get { return inspectionRecordingService; } }
        public DravaFen.Features.Inspector.InspectorService? InspectorService { get { return inspectorService; } }
        public RecentInspectionsService? RecentInspectionsService { get { return recentInspectionsService; } }

        public DravaFen.Services.AccessCodeService? AccessCodeService
        {
            get => accessCodeService;
        }

        public EnvironmentService EnvironmentService { get; private set; }

        public SymeBex.FenreRia.Services.ProgressService? ProgressService { get { return progressService; } }

        public MultiRecordingService? MultiRecordingService { get { return multiRecordingService; } }

        public SymeBex.DVR.ViewModels.SoldeNiaRecordingVM? Anomaly { get { return anomaly; } }

        public SoldeNia.Core.Desktop.Services.TransitionerService OverlaysTransitioner
        {
            get => overlaysTransitioner;
        }
        public SettingsWindowService? SettingsWindowService { get { return settingsWindowService; } }

        /// <summary>
        /// This is read-only from outside the class; the backing flag changes only inside the
        /// locator.
        /// </summary>
        public bool IsInitializing
        {
            get => isInitializing;
        }

        public DataSelectionVM? DataSelectionVM { get { return dataSelectionVM; } }

        public AudioInputVM? AudioInputVM { get { return audioInputVM; } }

        /// <summary>
        /// This is copied from SKUService.NumberOfInputs and sets how many channels Init builds.
        /// With zero, the channel loop does nothing and the later First() calls on the empty
        /// recordings list throw InvalidOperationException.
        /// </summary>
        public int NumberOfChannels { get; private set; }

        /// <summary>
        /// Init adds one entry per channel, in channel order. Each entry wraps that channel's
        /// Ethernet input view model and is the same object placed on the channel's PriorityVideo.
        /// </summary>
        public List<RTSPConnectionService> RTSPConnectionServices { get; }

        public SymeBex.FenreRia.ViewModels.RayfinDetectionService? RayfinDetectionService { get; private set; }

        public SymeBex.FenreRia.ViewModels.OnvifCameraService? OnvifCameraService { get; private set; }

        public SoldeNia.Inspector.WPF.UI.ViewModels.SnackbarVM? SnackbarVM { get; private set; }

        /// <summary>
        /// All setup is delegated to Init. The nullable properties return whatever their backing
        /// fields hold, so they stay null until something assigns those fields.
        /// </summary>
        public ViewModelLocator()
        {
            // ProxyVM is a get-only auto property, so it can only be assigned in the constructor.
            // It has to exist before Init, which puts it first in the settings list.
            ProxyVM = new SymeBex.FenreRia.ViewModels.ProxyVM(new DialogService());
            // This has to exist before Init, because the channel loop adds one connection service
            // per channel to it.
            RTSPConnectionServices = new List<RTSPConnectionService>();
            this.Init();
        }

        /// <summary>
        /// Builds every service and view model: the shared ones first, registered in the IOC, then per
        /// channel (keyed by its number) the inputs, preview, recorders, frame grab, overlays and the rest a
        /// PriorityVideo holds, built by the IOC so that each gets its channel's instances. Every ISetting
        /// is then restored from the settings store and saved by the timed settings service.
        /// </summary>
        private void Init()
        {
            isInitializing = true;
            var dispatcher = GlobalDispatcher.Instance;
            var dialog = new DialogService();
            // Each lambda returns one captured object, so every container lookup of IDispatcher or
            // IDialogService yields this same dispatcher and dialog service.
            ioc.Register<IDispatcher>(() => dispatcher);
            ioc.Register<IDialogService>(() => dialog);
            ioc.Register<ILogger>(() => new DebugLogger());
            ioc.Register<MainViewNavigationVM>();

            Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            DisplayVersion = "v" + Version;
            // This count drives both the channel loop and the list of picture-in-picture names.
            NumberOfChannels = SKUService.NumberOfInputs;
            AllowEdgeStreaming = false;

            var appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), SKUService.ApplicationAbbrev);
            var settingsCrud = new JsonCRUD(Path.Combine(appData, "settings.json"));
            settingsService = new TimedSettingsService(settingsCrud, TimeSpan.FromSeconds(30));
            // An instance already registered with the container is reused. Otherwise a new one is
            // built from Codemeter and the product code, and that new one is not registered.
            validationService = ioc.IsRegistered<ValidationService>() ? ioc.GetInstance<ValidationService>() : new ValidationService(new Codemeter(), SKUService.CodemeterProductCode);

            UpdateService = new DravaFen.Services.UpdateService(ConfigurationHelper.UpdateStorageAddress, SKUService.Container, dialog, Version);
            // The object is a CloudRayfinUpdateService built from the same address, container,
            // dialog and version as UpdateService. Assigning it to this property requires that
            // type to derive from UpdateService.
            CloudRayfinService = new CloudRayfinUpdateService(ConfigurationHelper.UpdateStorageAddress, SKUService.Container, dialog, Version);
            EnvironmentService = new EnvironmentService();
            progressService = new SymeBex.FenreRia.Services.ProgressService(dispatcher);
            settingsWindowService = new SettingsWindowService();
            overlaysTransitioner = new SoldeNia.Core.Desktop.Services.TransitionerService();
            streamTransitionerService = new StreamTransitionerService();
            // The same snackbar service feeds both SnackbarVM and EventsVM, so messages from
            // either appear in one place.
            var snackbarService = new SoldeNia.Inspector.WPF.UI.Services.SnackbarService();
            SnackbarVM = new SoldeNia.Inspector.WPF.UI.ViewModels.SnackbarVM(snackbarService);
            lastReceivedService = new SoldeNia.Core.Desktop.Services.LastReceivedService();
            dialogFilePickingService = new SoldeNia.Standard.Inspections.Services.InspectionFilePickingService();
            folderPickingService = new SoldeNia.Standard.Inspections.Services.FolderPickingService();
            inputRelay = new DataRelayService();
            dataOutput = new DataRelayService();
            // This registration comes before the container creates the data view models below, so
            // they can resolve it.
            ioc.Register(() => dataOutput);
            dataRoutingService = new DataRoutingService();
            // A null key makes the container use its default, unkeyed registrations. These shared
            // objects belong to no channel.
            dataSelectionVM = (DataSelectionVM)ioc.CreateInstance(null, typeof(DataSelectionVM), new object[] { });
            dataWizardService = (DataWizardService)ioc.CreateInstance(null, typeof(DataWizardService), new object[] { });
            // The explicit arguments give this view model inputRelay and id 0, the id used
            // throughout for shared, non-channel objects.
            dataIOCollectionVM = (DataIOCollectionVM)ioc.CreateInstance(null, typeof(DataIOCollectionVM), new object[] { inputRelay, 0, dispatcher });
            dataRoutingVM = new DataRoutingVM(dataRoutingService, 0, dispatcher);
            // Two separate finder instances are used, one for Rayfin detection and one for general
            // ONVIF cameras, so the two services do not share one finder.
            var rayfinFinder = new OnvifCameraFinder();
            var onvifFinder = new OnvifCameraFinder();
            var rayfinUpdateService = new RayfinUpdateService(new FileInfo(Path.Combine(appData, "Rayfin", "update.zip")), dialog);
            // The same update service is given to RayfinDetectionService and to each channel's
            // RayfinConnectionService, and it is registered for objects the container builds.
            ioc.Register(() => rayfinUpdateService);
            RayfinDetectionService = new RayfinDetectionService(rayfinFinder, rayfinUpdateService, new OnvifCoreRTSPGrabber(), dispatcher);
            OnvifCameraService = new OnvifCameraService(onvifFinder, new OnvifCoreRTSPGrabber(), dispatcher);

            // One foreground-window grabber is shared by every channel's capture source view
            // model.
            var windowGrabber = new ForegroundWindowService(ioc.GetInstance<ILogger>());
            // For three channels this gives "Video1", "Video2", "Video3". Range starts at 1 to
            // match the channel ids.
            var pipVideos = Enumerable.Range(1, NumberOfChannels).Select(i => "Video" + i).ToList();
            ioc.Register(() => pipVideos);
            var videos = new List<PriorityVideo>();
            var recordings = new List<SymeBex.DVR.ViewModels.SoldeNiaRecordingVM>();
            var frameGrabs = new List<FrameGrabService>();
            var streamingVMs = new List<SoldeNiaMultiStreamingVM>();
            var inspectorOutputs = new List<(PreviewVM, InspectorSRTOutput)>();
            var blackboxWriters = new List<SoldeNiaWriter>();
            // The order of this list is the order in which settings are added to the settings
            // service.
            var settings = new List<ISetting> { ProxyVM, dataIOCollectionVM, dataRoutingVM };
            encoders = new List<(IEncoder, SoldeNiaPreview, Action<string>)>();
            clipEncoders = new List<(IEncoder, SoldeNiaPreview)>();
            // Channel ids run from 1 to NumberOfChannels inclusive. Id 0 is left for the shared
            // objects built before and after the loop.
            for (var id = 1; id <= NumberOfChannels; id++)
            {
                // Channel 2 gets the key "2". Every keyed registration and CreateInstance call in
                // this iteration uses it, which keeps the channels' instances apart in the
                // container.
                var key = id.ToString();
                var ethernetFile = new SoldeNiaFileClass();
                var rayfinFile = new SoldeNiaFileClass();
                // The file objects passed to the input view models are the same ones placed in the
                // inputs array at 296, so each input view model and the preview share them.
                var ethernetInputVM = (EthernetInputVM)ioc.CreateInstance(key, typeof(EthernetInputVM), new object[] { id, ethernetFile });
                var rayfinInputVM = (RayfinRTSPInputVM)ioc.CreateInstance(key, typeof(RayfinRTSPInputVM), new object[] { id, rayfinFile });
                var captureSource = new FenreRiaSource();
                var captureSourceVM = (CaptureSourceVM)ioc.CreateInstance(key, typeof(CaptureSourceVM), new object[] { id, captureSource, windowGrabber });
                // The order here is Ethernet, Rayfin, capture, the same order as the input view
                // models handed to InputMonitorService.
                var inputs = new IPreviewInput[] { ethernetFile, rayfinFile, captureSource };
                var preview = new SoldeNiaPreview(id);
                var previewVM = new PreviewVM(preview, inputs, dispatcher, id);
                // The preview view model and inputs are registered under the channel key before
                // the recording, frame grab, media capture, streaming and overlay objects below
                // are created with that key.
                ioc.Register(() => previewVM, key);
                ioc.Register<IEnumerable<IPreviewInput>>(() => inputs, key);

                // Each channel gets three writers here: the main recorder, a clip recorder and a
                // blackbox writer. A fourth writer is made for the SRT output added to
                // inspectorOutputs.
                IEncoder recorder = new SoldeNiaWriter(new MWriterClass());
                IEncoder clipRecorder = new SoldeNiaWriter(new MWriterClass());
                var blackboxWriter = new SoldeNiaWriter(new MWriterClass());
                var recording = (SymeBex.DVR.ViewModels.SoldeNiaRecordingVM)ioc.CreateInstance(key, typeof(SymeBex.DVR.ViewModels.SoldeNiaRecordingVM), new object[] { id, recorder });
                // The recording is registered under the channel key as both IRecordingTimer and
                // IFileWriter, so later keyed creations in this iteration can be given this
                // channel's recording.
                ioc.Register<IRecordingTimer>(() => recording, key);
                ioc.Register<IFileWriter>(() => recording, key);
                var frameGrab = (FrameGrabService)ioc.CreateInstance(key, typeof(FrameGrabService), new object[] { id });
                var mediaCapture = (MediaCaptureService)ioc.CreateInstance(key, typeof(MediaCaptureService), new object[] { id });
                // The frame grab, recording and a transitioner of its own are set on the media
                // capture service as properties after it is created.
                mediaCapture.FrameGrabService = frameGrab;
                mediaCapture.SoldeNiaRecordingVM = recording;
                mediaCapture.MediaCaptureTransitionerService = new SoldeNia.Core.Desktop.Services.TransitionerService();
                var streaming = (SoldeNiaMultiStreamingVM)ioc.CreateInstance(key, typeof(SoldeNiaMultiStreamingVM), new object[] { new VideoScalingService() });
                var rtspConnectionService = new RTSPConnectionService(ethernetInputVM);
                RTSPConnectionServices.Add(rtspConnectionService);
                // PriorityVideo gathers the channel's objects in one place. The Rayfin service
                // gets callbacks that ask this channel's frame grab for a .jpg path and run its
                // frame grab command.
                var video = new PriorityVideo
                {
                    ID = id,
                    InputTransitionerService = new SoldeNia.Core.Desktop.Services.TransitionerService(),
                    PreviewVM = previewVM,
                    EthernetInputVM = ethernetInputVM,
                    EthernetInputConfigurationService = new EthernetInputConfigurationService(ethernetInputVM, id),
                    RTSPConnectionService = rtspConnectionService,
                    BlackboxService = (BlackboxService)ioc.CreateInstance(key, typeof(BlackboxService), new object[] { id, blackboxWriter, new FolderWatcherService() }),
                    SoldeNiaStreamingVM = streaming,
                    InputMonitorService = new InputMonitorService(new IPreviewInputVM[] { ethernetInputVM, rayfinInputVM, captureSourceVM }, ethernetInputVM),
                    RayfinService = new RayfinService(new RayfinIPService(), rayfinInputVM, dialog, dispatcher, () => frameGrab.GetPath(".jpg"), () => frameGrab.TakeFrameGrabCmd.Execute(null)),
                    NetworkStatsService = new NetworkStatsService(),
                    SoldeNiaOverlayVM = OverlayVMFactory.Create(ioc, key, $"Settings\\Overlay{id}.xml", new CoMLCharGenClass(), "Overlay" + id, new IMPlugins[] { preview }, inputs, dispatcher, dataIOCollectionVM),
                    RayfinConnectionService = new RayfinConnectionService(rayfinInputVM, rayfinUpdateService),
                    MediaCaptureService = mediaCapture,
                    PopoutService = new PopoutService(id, previewVM),
                };
                videos.Add(video);
                recordings.Add(recording);
                frameGrabs.Add(frameGrab);
                streamingVMs.Add(streaming);
                blackboxWriters.Add(blackboxWriter);
                inspectorOutputs.Add((previewVM, new InspectorSRTOutput(new SoldeNiaWriter(new MWriterClass()), string.Empty)));
                // The callback captures this iteration's recording, because the variable is
                // declared inside the loop. A path such as D:\Inspections\A becomes that channel's
                // recording directory.
                encoders.Add((recorder, preview, path => recording.SetDirectory(new DirectoryInfo(path))));
                clipEncoders.Add((clipRecorder, preview));
                // Each channel adds ten settings in this fixed order. They reach the settings
                // service after the shared ones already in the list.
                settings.AddRange(new ISetting[] { video.EthernetInputConfigurationService, ethernetInputVM, rayfinInputVM, captureSourceVM, recording, video.BlackboxService, frameGrab, mediaCapture, streaming, video.PopoutService });
            }

            // The text commands' anomaly (clip) recording is a recording of its own of channel 1's input, kept
            // apart from the channels' recordings under id 0.
            anomaly = (SymeBex.DVR.ViewModels.SoldeNiaRecordingVM)ioc.CreateInstance("1", typeof(SymeBex.DVR.ViewModels.SoldeNiaRecordingVM), new object[] { 0, new SoldeNiaWriter(new MWriterClass()) });
            // The anomaly recording is added after all channel settings, so it is loaded along
            // with them.
            settings.Add(anomaly);
            priorityVideoService = new PriorityVideoService(videos);
            multiRecordingService = new MultiRecordingService(recordings);
            multiRayfinControlVM = new MultiRayfinControlVM(videos.Select(v => v.RayfinService), recordings);
            multiWhiteBalanceVM = new MultiWhiteBalanceVM(videos.Select(v => v.RayfinService));
            // The directory view model is given id 0 and sees every channel's frame grabs and
            // recordings.
            directoryVM = new DravaFen.Features.Rayfin.DirectoryVM(0, frameGrabs, recordings);
            // The data logger writes to log\DataLoggingService.log. It is given the
            // multi-recording service and the input relay along with id 0.
            dataLoggingService = (DataLoggingService)ioc.CreateInstance(null, typeof(DataLoggingService), new object[] { 0, new FileLoggingService(new FileInfo(Path.Combine(appData, "log", "DataLoggingService.log")), true), multiRecordingService, inputRelay });
            audioService = new InspectorAudioService(new MFileClass(), new MWriterClass());
            // Each log goes to the open inspection's file it is given; this one only gets the data log's failures.
            var inspectionLogger = new FileLoggingService(new FileInfo(Path.Combine(appData, "inspection.log")), true);
            var inspectionDataLog = new InspectionDataLoggingService(inspectionLogger);
            // The inspection data log is subscribed before any data can flow, so it receives every
            // item the relay raises from this point on.
            inputRelay.DataReceived += inspectionDataLog.DataReceived;
            // The same inspection logger is passed twice. The service also gets the encoder lists,
            // the audio service and a 30-minute time span.
            inspectionRecordingService = new InspectionRecordingService(encoders, clipEncoders, inspectionDataLog, audioService, inspectionLogger, inspectionLogger, TimeSpan.FromMinutes(30));
            // The inspector service reaches every channel through one MultiFramegrabService over
            // all frame grabs, plus the SRT outputs and streaming view models as arrays.
            inspectorService = new InspectorService(0, new MultiFramegrabService(frameGrabs), inspectorOutputs.ToArray(), streamingVMs.ToArray(), inspectionRecordingService);
            var inspectionWizardVM = new SoldeNia.Standard.Inspections.ViewModels.InspectionWizardVM();
            recentInspectionsService = new RecentInspectionsService(new JsonCRUD(Path.Combine(appData, "recentinspections.json")), f => new SymeBex.FenreRia.Helpers.MFileThumbnailGrabber(f), inspectionWizardVM, dispatcher);
            // When inspection events load, the wizard opens the current inspection folder. If
            // CurrentInspection is null, the DirectoryInfo constructor throws
            // ArgumentNullException.
            inspectorService.EventsLoaded += (s, e) => inspectionWizardVM.OpenInspection(new DirectoryInfo(inspectorService.CurrentInspection));
            eventsVM = new SoldeNia.Inspector.WPF.UI.ViewModels.EventsVM(inspectorService, snackbarService);
            divePlanVM = new SoldeNia.Inspector.WPF.ViewModels.DivePlanVM(new DirectoryService(), inspectorService);
            // The global settings get their own new writers, one per channel, distinct from the
            // SRT output writers. They also get an empty array of presentation inputs.
            globalSettings = new GlobalSettingsVM(audioService, blackboxWriters, inspectorOutputs.Select(o => new SoldeNiaWriter(new MWriterClass())).ToArray(), new PresentationInputVM[0], streamingVMs, settingsCrud);
            settings.AddRange(new ISetting[] { directoryVM, dataLoggingService, inspectorService, globalSettings });

            // Remote control: the REST API answers for channel 1 once the settings (its host and port) are
            // loaded; text commands arrive on the data inputs and are answered on the input they came from.
            var webServerService = new EmbedIOWebServerService(recordings.First(), frameGrabs.First(), videos.First().SoldeNiaOverlayVM);
            // The handler is attached before LoadAsync is called further down, so the web server's
            // start cannot miss the SettingsLoaded event.
            settingsService.SettingsLoaded += (s, e) => webServerService.Start();
            settings.Add(webServerService);
            // The interpreter acts on channel 1's recording and frame grab and on the anomaly
            // recording.
            inputRelay.DataReceived += new CoabisInterpretation(recordings.First(), anomaly, frameGrabs.First()).DataReceived;

            foreach (var setting in settings)
            {
                // Every setting must be added before LoadAsync. Anything added later would not be
                // restored by this load.
                settingsService.Add(setting);
            }
            // The task LoadAsync returns is not awaited, so Init continues, and clears
            // isInitializing, without waiting for the load to finish.
            settingsService.LoadAsync();
            // A layout loaded on one channel is offered to the others.
            foreach (var video in videos)
            {
                foreach (var other in videos.Where(v => v != video))
                {
                    // Each overlay subscribes every other one. With three channels that makes six
                    // subscriptions, and no overlay subscribes to itself.
                    video.SoldeNiaOverlayVM.Notify += other.SoldeNiaOverlayVM.ReceiveNotification;
                }
                // The overlay's own load is started only after its Notify subscriptions are in
                // place.
                video.SoldeNiaOverlayVM.LoadAsync();
            }
            System.Windows.Application.Current.Exit += (s, e) =>
            {
                foreach (var video in videos)
                {
                    // On exit, every overlay saves its settings before the settings service saves
                    // the collected settings.
                    video.SoldeNiaOverlayVM.SaveSettings();
                }
                settingsService.Save();
            };
            isInitializing = false;
        }

        /// <summary>
        /// The global settings object the locator already holds; no new one is built.
        /// </summary>
        private GlobalSettingsVM GetGlobalSettings()
        {
            return globalSettings;
        }

        public GlobalSettingsVM? GlobalSettingsVM { get { return globalSettings; } }
        public SymeBex.ViewModels.DataIOCollectionVM? DataIOCollectionVM { get { return dataIOCollectionVM; } }

        public SoldeNia.Inspector.WPF.ViewModels.DivePlanVM? DivePlanVM { get { return divePlanVM; } }

        public SymeBex.FenreRia.Services.ActivationService? ActivationService { get { return activationService; } }

        public bool IsConnectedToHub { get; private set; }

        public SymeBex.SubCUI.Services.DataWizardService? DataWizardService { get { return dataWizardService; } }

        public DataLoggingService? DataLoggingService { get { return dataLoggingService; } }

        /// <summary>
        /// This is a get-only auto property. It is separate from the proxyVM field, so assigning
        /// that field never changes what this returns.
        /// </summary>
        public SymeBex.FenreRia.ViewModels.ProxyVM ProxyVM { get; }

        public EdgeServerVM? EdgeServerVM { get { return edgeServerVM; } }

        public MultiRayfinControlVM? MultiRayfinControlVM { get { return multiRayfinControlVM; } }

        public MultiWhiteBalanceVM? MultiWhiteBalanceVM { get { return multiWhiteBalanceVM; } }
        public SoldeNia.Core.Features.MAPI.MAPIService? ManagementService { get; private set; }
        public bool AllowEdgeStreaming { get; private set; }
        /// <summary>
        /// This exposes the inputRelay field, not dataOutput, even though both fields share the
        /// DataRelayService type.
        /// </summary>
        public DataRelayService? DataRelayService { get { return inputRelay; } }

        public SoldeNia.Core.Desktop.Services.LastReceivedService? LastReceivedService { get { return lastReceivedService; } }

        public SoldeNia.Inspector.WPF.UI.ViewModels.EventsVM? EventsVM { get { return eventsVM; } }

        public SoldeNia.Standard.Inspections.Services.InspectionFilePickingService? DialogFilePickingService { get { return dialogFilePickingService; } }
        public DataRoutingVM? DataRoutingVM { get { return dataRoutingVM; } }

        public DataRoutingService? DataRoutingService { get { return dataRoutingService; } }

        public SoldeNia.Standard.Inspections.Services.FolderPickingService? FolderPickingService { get { return folderPickingService; } }

        /// <summary>
        /// This is read-only from outside the class; only the locator itself sets the backing flag.
        /// </summary>
        public bool HasStartedLoggingIn { get => hasStartedLoggingIn; }

        /// <summary>
        /// Only the main navigation view model is unregistered here. Every other service and view
        /// model held by the locator stays alive.
        /// </summary>
        public void Cleanup()
        {
            // Clean up if needed
            ioc.Unregister<MainViewNavigationVM>();
        }
        public DravaFen.Features.Rayfin.DirectoryVM? DirectoryVM { get { return directoryVM; } }

        #region Client Connection Management

        /// <summary>
        /// This mirrors IsConnectedToHub and adds no check of its own.
        /// </summary>
        private bool IsHubConnected() => IsConnectedToHub;

        #endregion Hub Client Connection Management

        public DravaFen.Services.StreamLogInService? StreamLoginService
        {
            get => streamLoginService;
        }

        public PriorityVideoService? PriorityVideoService { get { return priorityVideoService; } }

        public StreamTransitionerService? StreamTransitionerService { get { return streamTransitionerService; } }

        public SoldeNia.Core.Desktop.Services.ValidationService? ValidationService
        {
            get => validationService;
        }

        #region Developer Initiated Recording

        /// <summary>
        /// This switches the overlay area to the loading screen with its default configuration.
        /// </summary>
        public void KeepStreamAlive()
        {
            // This calls the transitioner directly on the caller's thread, without going through
            // the dispatcher.
            OverlaysTransitioner.TransitionToViewModel(typeof(Features.Loading.LoadingScreenVM), Features.Loading.LoadingScreenConfiguration.DefaultSettings());
        }

        public void EndOverlayRecording()
        {
            // Reading the settings object, clearing Record and saving all run inside one
            // dispatcher call. This means Save always persists the cleared flag and not an earlier
            // state.
            GlobalDispatcher.Instance.Invoke(() => {
                var globalVM = GetGlobalSettings();
                globalVM.Record = false;
                globalVM.Save();
            });
        }

        /// <summary>
        /// Unlike EndOverlayRecording and UpdateGlobalSettings, this runs on the caller's thread
        /// and does not call Save. It only raises the SnapShot flag on the settings object.
        /// </summary>
        public void OverlaySnapShot()
        {
            GetGlobalSettings().SnapShot = true;
        }

        /// <summary>
        /// The caller's action runs before Save inside the same dispatcher call, so every change it
        /// makes is persisted together. If the action throws, Save is never reached.
        /// </summary>
        public void UpdateGlobalSettings(Action<GlobalSettingsVM> up)
        {
            // Invoke hands the whole body to the global dispatcher, so reading, changing and
            // saving the settings object happen together in one call.
            GlobalDispatcher.Instance.Invoke(() => {
                var globalSettingsVM = GetGlobalSettings();
                up(globalSettingsVM);
                globalSettingsVM.Save();
            });
        }

        #endregion Developer Initiated Recording

        #region Microsoft Account and plugin management

        private SignInVM signInVM;
        public SignInVM SignInVM { get { return signInVM; } }

        public MultiInputReconnectionService? MultiInputReconnectionService { get { return multiInputReconnectionService; } }

        #endregion
    }
}
