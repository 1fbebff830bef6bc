using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using MPLATFORMLib;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Inspector.WPF.UI.Interfaces;
using SoldeNia.Standard.Helpers;
using SoldeNia.Standard.Interfaces;
using DravaFen.Features.Output;
using DravaFen.Models;
using DravaFen.Services;
using DravaFen.ViewModels;
using SymeBex.Attributes;
using SymeBex.DVR;
using SymeBex.DVR.Features.Encoding;
using SymeBex.Enums;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using SymeBex.SubCUI.Services;
using SymeBex.SubCUI.ViewModels;

namespace DravaFen.Features.Inspector
{
    /// <summary>
    /// Excluded from renaming so that its members keep their names for JSON persistence.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class InspectorService : ObservableObject, ISetting, IId, IEventsService, IInspectionDirectoryService
    {
        private readonly MultiFramegrabService framegrabService;
        /// <summary>
        /// Each preview is paired with its output; a slot may hold a null preview until it is
        /// initialized.
        /// </summary>
        private readonly (PreviewVM preview, InspectorSRTOutput inspectorOutput)[] previews;
        private readonly SoldeNiaMultiStreamingVM[] streamingVMs;
        private List<string> events;
        private string currentInspection;
        private string inspectionDirectory;
        private RelayCommand<string>? openInspectionCmd;

        /// <summary>
        /// The list of an inspection's events is kept in this file of its folder.
        /// </summary>
        private const string EventsFile = "events.json";

        /// <summary>
        /// Deserialization path; a saved copy only carries the settings.
        /// </summary>
        [JsonConstructor]
        public InspectorService(int id)
        {
            Id = id;
            events = new List<string>();
        }

        [PreferredConstructor]
        public InspectorService(
            int id,
            MultiFramegrabService framegrabService,
            (PreviewVM preview, InspectorSRTOutput inspectorOutput)[] previews,
            SoldeNiaMultiStreamingVM[] streamingVMs,
            InspectionRecordingService recordingService)
        {
            Id = id;
            this.framegrabService = framegrabService ?? throw new ArgumentNullException(nameof(framegrabService));
            this.previews = previews ?? throw new ArgumentNullException(nameof(previews));
            this.streamingVMs = streamingVMs;
            RecordingService = recordingService ?? throw new ArgumentNullException(nameof(recordingService));
            events = new List<string>();
        }

        /// <summary>
        /// The folder the inspections are kept in; its subfolders are the previous inspections.
        /// </summary>
        public string InspectionDirectory
        {
            get => inspectionDirectory;
            set
            {
                if (Set(nameof(InspectionDirectory), ref inspectionDirectory, value))
                {
                    RaisePropertyChanged(nameof(PreviousInspections));
                }
            }
        }

        /// <summary>
        /// The folder of the open inspection.
        /// </summary>
        [JsonIgnore]
        public string CurrentInspection
        {
            get => currentInspection;
            private set => Set(nameof(CurrentInspection), ref currentInspection, value);
        }

        /// <summary>
        /// Opens the inspection of the given name in InspectionDirectory, or at the given full path.
        /// </summary>
        [JsonIgnore]
        public RelayCommand<string> OpenInspectionCmd => openInspectionCmd ??= new RelayCommand<string>(
            async d => await SetDirectoryAsync(Path.Combine(InspectionDirectory, d)),
            d => !string.IsNullOrEmpty(InspectionDirectory) && !string.IsNullOrEmpty(d));
        public event EventHandler<IEnumerable<string>> EventsLoaded;

        [PrimaryKey]
        public int Id { get; set; }
        [JsonIgnore]
        public InspectionRecordingService RecordingService { get; }

        /// <summary>
        /// Counts only the slots whose preview is set.
        /// </summary>
        public int GetInitializedPreviewsCount => previews.Count(p => p.preview != null);

        /// <summary>
        /// Lists subfolders of InspectionDirectory; none while that directory is not set or
        /// missing.
        /// </summary>
        public List<string> PreviousInspections => !Directory.Exists(InspectionDirectory) ? new List<string>() : Directory
                                                       .GetDirectories(InspectionDirectory)
                                                       .Where(i => Directory.Exists(i))
                                                       .Where(e => !string.IsNullOrEmpty(e))
                                                       .ToList();

        public Task ApplySettingsAsync(object clone)
        {
            var c = (InspectorService)clone;
            InspectionDirectory = c.InspectionDirectory;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the inspection in directory: stills and recordings go there, and the events saved
        /// there before are loaded.
        /// </summary>
        public async Task SetDirectoryAsync(string directory)
        {
            var folder = Directory.CreateDirectory(directory);
            CurrentInspection = folder.FullName;
            RaisePropertyChanged(nameof(PreviousInspections));
            framegrabService.SetDirectory(folder);
            RecordingService.SetDirectory(folder.FullName);

            var file = Path.Combine(folder.FullName, EventsFile);
            events = File.Exists(file)
                ? JsonConvert.DeserializeObject<List<string>>(await File.ReadAllTextAsync(file)) ?? new List<string>()
                : new List<string>();
            EventsLoaded?.Invoke(this, events);
        }

        /// <summary>
        /// Adds an event to the inspection's list, saved in its folder once one is open.
        /// </summary>
        public async Task CreateEventAsync(string name)
        {
            events.Add(name);
            if (Directory.Exists(CurrentInspection))
            {
                await File.WriteAllTextAsync(Path.Combine(CurrentInspection, EventsFile), JsonConvert.SerializeObject(events));
            }
        }

        /// <summary>
        /// Writes the event, with its time, into the inspection's event log.
        /// </summary>
        public Task TakeEventAsync(string name) => RecordingService.LogEventAsync(name);
    }
}
