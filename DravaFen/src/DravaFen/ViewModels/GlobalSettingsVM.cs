/*
 * Holds the application-wide flags as bindable properties that raise change notifications through
 * Set. A saved copy is built through the parameterless constructor, and ApplySettingsAsync copies
 * it onto the live object one property at a time. Save writes the live object back through the
 * injected ICRUD store. SaveInspectorAudioSeparate is the only flag that reaches another service:
 * its setter passes the value on to the inspector audio service when one was injected.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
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
    [Obfuscation(Exclude = true)]
    public class GlobalSettingsVM : ObservableObject, ISetting, IId
    {
        private readonly InspectorAudioService audioService;
        private readonly IEnumerable<SoldeNiaWriter> blackbox;
        private readonly SoldeNiaWriter[] inspectorSRTOutputs;
        private readonly IEnumerable<PresentationInputVM> presentationInputs;
        private readonly IEnumerable<SoldeNiaMultiStreamingVM> streamingVMs;
        private readonly ICRUD settingsCrud;
        /// <summary>
        /// The flags below are kept in the settings store.
        /// </summary>
        private bool downscaleBlackbox;
        private bool downscaleInspectorOutput;
        private bool ignoreAccessCode;
        private bool saveInspectorAudioSeparate;
        private bool showStreamButton;
        private bool streamOnOpen;
        private bool record;
        private bool snapShot;

        /// <summary>
        /// This is the constructor for the live view model. An instance built with the
        /// parameterless constructor has every collaborator left null.
        /// </summary>
        public GlobalSettingsVM(InspectorAudioService audioService, IEnumerable<SoldeNiaWriter> blackbox, SoldeNiaWriter[] inspectorSRTOutputs, IEnumerable<PresentationInputVM> presentationInputs, IEnumerable<SoldeNiaMultiStreamingVM> streamingVMs, ICRUD settingsCrud)
        {
            this.audioService = audioService;
            this.blackbox = blackbox;
            this.inspectorSRTOutputs = inspectorSRTOutputs;
            this.presentationInputs = presentationInputs;
            this.streamingVMs = streamingVMs;
            this.settingsCrud = settingsCrud;
        }

        /// <summary>
        /// Used by the settings store to build the saved copy.
        /// </summary>
        [JsonConstructor]
        public GlobalSettingsVM()
        {
        }
    
        /// <summary>
        /// Set raises PropertyChanged only when the new value differs from the stored one.
        /// </summary>
        public bool StreamOnOpen { get => streamOnOpen; set => Set(nameof(StreamOnOpen), ref streamOnOpen, value); }
        /// <summary>
        /// Handed on to the inspector's audio service.
        /// </summary>
        public bool SaveInspectorAudioSeparate
        {
            get => saveInspectorAudioSeparate;
            set
            {
                Set(nameof(SaveInspectorAudioSeparate), ref saveInspectorAudioSeparate, value);
                // The parameterless constructor leaves audioService null, so on a deserialized
                // copy this setter only stores the flag.
                if (audioService != null)
                    audioService.SaveAsSeparateFile = value;
            }
        }
        public bool IgnoreAccessCode { get => ignoreAccessCode; set => Set(nameof(IgnoreAccessCode), ref ignoreAccessCode, value); }

        /// <summary>
        /// Whether the overlay recording a developer started is running.
        /// </summary>
        public bool Record { get => record; set => Set(nameof(Record), ref record, value); }

        /// <summary>
        /// Raised to ask for a snapshot of the overlay.
        /// </summary>
        [JsonIgnore]
        public bool SnapShot { get => snapShot; set => Set(nameof(SnapShot), ref snapShot, value); }

        /// <summary>
        /// It is marked as the store's primary key but left out of the serialized JSON.
        /// </summary>
        [JsonIgnore]
        [PrimaryKey]
        public int Id { get; set; }
        public bool DownscaleInspectorOutput { get => downscaleInspectorOutput; set => Set(nameof(DownscaleInspectorOutput), ref downscaleInspectorOutput, value); }
        public bool DownscaleBlackbox { get => downscaleBlackbox; set => Set(nameof(DownscaleBlackbox), ref downscaleBlackbox, value); }
        public bool ShowStreamButton { get => showStreamButton; set => Set(nameof(ShowStreamButton), ref showStreamButton, value); }

        /// <summary>
        /// This needs an instance built with an ICRUD. On one made by the parameterless
        /// constructor, settingsCrud is null and the call throws NullReferenceException.
        /// </summary>
        public void Save()
        {
            settingsCrud.Update(this);
        }

        /// <summary>
        /// The cast throws InvalidCastException if clone is not a GlobalSettingsVM. Values go
        /// through the property setters, so each change raises its notification and reaches the
        /// audio service where wired. SnapShot and Id are not copied.
        /// </summary>
        public Task ApplySettingsAsync(object clone)
        {
            var saved = (GlobalSettingsVM)clone;
            StreamOnOpen = saved.StreamOnOpen;
            SaveInspectorAudioSeparate = saved.SaveInspectorAudioSeparate;
            IgnoreAccessCode = saved.IgnoreAccessCode;
            Record = saved.Record;
            DownscaleInspectorOutput = saved.DownscaleInspectorOutput;
            DownscaleBlackbox = saved.DownscaleBlackbox;
            ShowStreamButton = saved.ShowStreamButton;
            return Task.CompletedTask;
        }
    }
}
