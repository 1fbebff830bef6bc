using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using MPLATFORMLib;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.GStreamer.Desktop.Features.Pipelines;
using SoldeNia.GStreamer.Interfaces;
using SoldeNia.GStreamer.Messages;
using SoldeNia.GStreamer.Options;
using SoldeNia.GStreamer.Pipelines;
using SoldeNia.Inspector.WPF.UI.Factory;
using SoldeNia.Inspector.WPF.UI.Interfaces;
using SoldeNia.Standard.Helpers;
using SoldeNia.Standard.Interfaces;
using DravaFen.Features.Inspector.Messages;
using DravaFen.Features.Output;
using DravaFen.Features.Prime;
using DravaFen.Features.Recording.Models;
using DravaFen.Features.Recording.Models.Repository;
using DravaFen.Messages;
using DravaFen.Messaging;
using DravaFen.Models;
using DravaFen.Models.Repository;
using DravaFen.Modeus.Models;
using DravaFen.PubSubMessages;
using DravaFen.Serialization;
using DravaFen.Services;
using DravaFen.ViewModels;
using SymeBex.API.Features.Sessions;
using SymeBex.Attributes;
using SymeBex.DVR;
using SymeBex.DVR.Features.Encoding;
using SymeBex.Enums;
using SymeBex.PubSubMessages;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using SymeBex.SubCUI.Attributes;
using SymeBex.SubCUI.Models;
using SymeBex.SubCUI.Models.Records;
using SymeBex.SubCUI.Services;
using SymeBex.SubCUI.ViewModels;
using SymeBex.Types;
using SymeBex.Utils.AWS;

namespace DravaFen.Features.Inspector
{
    /// <summary>
    /// Excluded from renaming so that its members keep their names for JSON persistence.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class InspectorService : ISetting, IId, IEventsService, IInspectionDirectoryService
    {
        private readonly MultiFramegrabService framegrabService;
        /// <summary>
        /// Each preview is paired with its output; a slot may hold a null preview until it is
        /// initialized.
        /// </summary>
        private readonly (PreviewVM preview, InspectorSRTOutput inspectorOutput)[] previews;
        private readonly SoldeNiaMultiStreamingVM[] streamingVMs;
        private List<string> events;

        public string InspectionDirectory { get; set; }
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
        /// Lists subfolders of InspectionDirectory; Directory.GetDirectories throws when that
        /// directory is null or missing.
        /// </summary>
        public List<string> PreviousInspections => Directory
                                                       .GetDirectories(InspectionDirectory)
                                                       .Where(i => Directory.Exists(i))
                                                       .Where(e => !string.IsNullOrEmpty(e))
                                                       .ToList();
    }
}
