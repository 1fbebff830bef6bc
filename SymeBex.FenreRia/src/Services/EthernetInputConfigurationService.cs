/*
 * Keeps named Ethernet input presets, each a protocol and an option string, and copies the chosen
 * one into an EthernetInputVM when a list selection changes. The JSON constructor sets only Id, so
 * an instance built that way has no presets and no view model, and ApplyPresetCmd does nothing.
 * The preferred constructor, used by the IoC container, also fills the presets. Only Id and
 * SelectedPreset take part in serialization, and ApplySettingsAsync does nothing.
 */
#nullable enable
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using SoldeNia.Standard.Interfaces;
using SymeBex.Attributes;
using SymeBex.FenreRia.ViewModels;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace SymeBex.FenreRia.Services
{
    [Obfuscation(Exclude = true)]
    public class EthernetInputConfigurationService : ObservableObject, ISetting, IId
    {
        private readonly EthernetInputVM? ethernetInputVM;

        private RelayCommand<SelectionChangedEventArgs>? applyPresetCmd;

        private string? selectedPreset;

        [JsonConstructor]
        public EthernetInputConfigurationService(int id)
        {
            Id = id;
        }

        [PreferredConstructor]
        public EthernetInputConfigurationService(
            EthernetInputVM ethernetInputVM,
            int id)
            : this(id)
        {
            this.ethernetInputVM = ethernetInputVM;

            // Add throws on a repeated key, so each name appears once. The protocol goes to
            // Transport and the options go to Parameters; the empty Imenco options clear
            // Parameters.
            Presets.Add("Default", ("Default", "network.low_delay=true network.min_buffer=0.0 network.max_buffer=0.5 loop=true"));
            Presets.Add("FLIR", ("UDP", "network.buffer_max=1 network.buffer_min=0 network.low_delay=true external_process=false experimental.mfcodecs=true experimental.out_video_packets=true experimental.out_audio_packets=true probesize=32 loop=true"));
            Presets.Add("Hikvision", ("TCP", "external_process=false experimental.mfcodecs=true experimental.out_video_packets=true experimental.out_audio_packets=true probesize=32 loop=true"));
            Presets.Add("Imenco", ("TCP", ""));
        }

        [JsonIgnore]
        public Dictionary<string, (string Protocol, string Options)> Presets { get; } = new();

        /// <summary>
        /// Applies the preset chosen in a list of the preset names: its protocol and options become
        /// the Ethernet input's transport and parameters.
        /// </summary>
        [JsonIgnore]
        public RelayCommand<SelectionChangedEventArgs> ApplyPresetCmd => applyPresetCmd ??= new RelayCommand<SelectionChangedEventArgs>(e =>
        {
            // Acts only when the first added item is a string naming a known preset and a view
            // model exists. A deselection, an unknown name or a missing view model changes
            // nothing.
            if (e?.AddedItems.Count > 0 && e.AddedItems[0] is string name && Presets.TryGetValue(name, out var preset) && ethernetInputVM != null)
            {
                SelectedPreset = name;
                ethernetInputVM.Transport = preset.Protocol;
                ethernetInputVM.Parameters = preset.Options;
            }
        });

        [PrimaryKey]
        public int Id { get; set; }

        public string? SelectedPreset
        {
            get => selectedPreset;
            set => _ = Set(() => SelectedPreset, ref selectedPreset, value);
        }

        public async Task ApplySettingsAsync(object clone) => await Task.CompletedTask;
    }
}
