/*
 * Holds the state of one audio input for binding and for saving as a setting: the chosen input
 * name, gain, level, mute and start state, with commands to mute, start and stop. The commands and
 * the Inputs list are marked JsonIgnore so they stay out of the JSON, and Id serves as the stored
 * key.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

using Newtonsoft.Json;

using SoldeNia.Standard.Interfaces;

using SymeBex.Attributes;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Models;

using System.Collections.ObjectModel;
using System.Reflection;

namespace DravaFen.Features.AudioInput
{
    [Obfuscation(Exclude = true)]
    public partial class AudioInputVM : ObservableObject, ISetting, IId
    {
        private readonly FenreRiaSource? audioInput;
        private readonly IDispatcher dispatcher;

        private int audioGain;
        private double audioLevel;
        private string? input;
        private bool isMuted;
        private bool? isStarted;

        private RelayCommand? muteCmd;
        private int previousGain;
        private RelayCommand? startCmd;
        private RelayCommand? stopCmd;

        [PrimaryKey]
        public int Id { get; set; }

        public bool IsMuted => isMuted;
        [JsonIgnore]
        public RelayCommand MuteCmd { get; }
        /// <summary>
        /// Input is the only state value set from outside; Set raises PropertyChanged only when the
        /// new value differs from the current one.
        /// </summary>
        public string? Input { get => input; set => Set(nameof(Input), ref input, value); }
        public int AudioGain => audioGain;
        [JsonIgnore]
        public RelayCommand StartCmd { get; }

        private void StopInput() => Stop();

        public bool? IsStarted => isStarted;
        [JsonIgnore]
        public RelayCommand StopCmd { get; }
        [JsonIgnore]
        public ObservableCollection<string> Inputs { get; } = new();
        public double AudioLevel => audioLevel;
    }
}
