using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Reflection;
using DravaFen.Models;
using SymeBex.Attributes;
using DravaFen.Services;
using DravaFen.API;
using System.Windows;
using System.Linq.Expressions;
using System.Threading.Tasks.Sources;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Interfaces;


using DravaFen.Features.Output;
using SymeBex.DVR.Features.Encoding;
using SymeBex.Enums;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using SymeBex.SubCUI.Services;
using SymeBex.SubCUI.ViewModels;
using DravaFen.Features.Inspector;

namespace DravaFen.ViewModels
{
    /// <summary>
    /// Excluded from renaming so that its members keep their names for JSON persistence.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class GlobalSettingsVM : ObservableObject, ISetting, IId
    {
        private readonly InspectorAudioService audioService;
        /// <summary>
        /// Writers of the recording that receive the blackbox downscale setting.
        /// </summary>
        private readonly IEnumerable<SoldeNiaWriter> blackbox;
        private readonly SoldeNiaWriter[] inspectorSRTOutputs;
        private readonly IEnumerable<PresentationInputVM> presentationInputs;
        private readonly IEnumerable<SoldeNiaMultiStreamingVM> streamingVMs;
        /// <summary>
        /// The flags below are exposed read-only to bindings and the serializer.
        /// </summary>
        private bool downscaleBlackbox;
        private bool downscaleInspectorOutput;
        private bool ignoreAccessCode;
        private bool saveInspectorAudioSeparate;
        private bool showStreamButton;
        private bool streamOnOpen;
    
        public bool StreamOnOpen => streamOnOpen;
        public bool SaveInspectorAudioSeparate => saveInspectorAudioSeparate;
        public bool IgnoreAccessCode => ignoreAccessCode;

        /// <summary>
        /// The key is excluded from JSON but kept as the repository primary key.
        /// </summary>
        [JsonIgnore]
        [PrimaryKey]
        public int Id { get; set; }
        public bool DownscaleInspectorOutput => downscaleInspectorOutput;
        public bool DownscaleBlackbox => downscaleBlackbox;
        public bool ShowStreamButton => showStreamButton;
    }
}
