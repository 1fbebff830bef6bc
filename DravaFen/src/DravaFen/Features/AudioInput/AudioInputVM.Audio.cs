using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.FenreRia.Enums;
using SymeBex.FenreRia.Models;
using SymeBex.Interfaces;
using System.Threading.Tasks;

namespace DravaFen.Features.AudioInput
{
    public partial class AudioInputVM
    {
        /// <summary>
        /// The gain that silences the input.
        /// </summary>
        private const int MutedGain = -100;

        public AudioInputVM(FenreRiaSource audioInput, IDispatcher dispatcher)
        {
            this.audioInput = audioInput;
            this.dispatcher = dispatcher;
            foreach (var name in audioInput.GetAudioInputs())
            {
                Inputs.Add(name);
            }
            this.audioInput.IsStartedChanged += (s, e) => dispatcher.Invoke(() => Set(nameof(IsStarted), ref isStarted, e));
            StartCmd = new RelayCommand(Start, () => IsStarted != true);
            StopCmd = new RelayCommand(StopInput, () => IsStarted == true);
            MuteCmd = new RelayCommand(Mute);
        }

        /// <summary>
        /// Opens the chosen input at the set gain.
        /// </summary>
        private void Start()
        {
            audioInput.DeviceSet(DeviceTypes.Audio, Input);
            SetGain(IsMuted ? MutedGain : AudioGain);
            audioInput.StartAsync();
        }

        private void Stop()
        {
            audioInput.StopAsync();
        }

        /// <summary>
        /// Muting keeps the gain in previousGain; unmuting brings it back.
        /// </summary>
        private void Mute()
        {
            if (IsMuted)
            {
                Set(nameof(AudioGain), ref audioGain, previousGain);
                SetGain(AudioGain);
            }
            else
            {
                previousGain = AudioGain;
                SetGain(MutedGain);
            }
            Set(nameof(IsMuted), ref isMuted, !IsMuted);
        }

        private void SetGain(int gain)
        {
            audioInput.PropsSet("object::audio_gain", gain.ToString());
        }

        /// <summary>
        /// Takes the saved input, gain and mute state.
        /// </summary>
        public Task ApplySettingsAsync(object clone)
        {
            var settings = (AudioInputVM)clone;
            Set(nameof(Input), ref input, settings.Input);
            Set(nameof(AudioGain), ref audioGain, settings.AudioGain);
            previousGain = settings.AudioGain;
            Set(nameof(IsMuted), ref isMuted, settings.IsMuted);
            SetGain(IsMuted ? MutedGain : AudioGain);
            return Task.CompletedTask;
        }
    }
}
