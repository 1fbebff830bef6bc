/*
 * Lists the external audio devices of a FenreRiaSource for a UI and sends the chosen one back to
 * that source. PopulateInputs asks the source how many "ext_audio" devices there are, reads each
 * name by index, and adds the names through the dispatcher. Setting AudioInput calls DeviceSet
 * only when the value actually changes.
 */
using System;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using SoldeNia.Standard.Extensions;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Extensions;
using SymeBex.FenreRia.Models;

namespace SymeBex.FenreRia.ViewModels
{
    /// <summary>
    ///     Represents a wrapper to allow a <see cref="FenreRiaSource" /> to be managed by a UI
    /// </summary>
    public class AudioVM : ObservableObject
    {
        readonly IDispatcher dispatcher;
        readonly FenreRiaSource live;
        string audioInput;

        public AudioVM(FenreRiaSource live, IDispatcher dispatcher)
        {
            this.live = live;
            this.dispatcher = dispatcher;
        }

        public ObservableCollection<string> AudioInputs { get; } = new ObservableCollection<string>();

        public string AudioInput
        {
            get => audioInput;
            set
            {
                // Set returns false when the new name equals the current one, so choosing the same
                // device again makes no DeviceSet call.
                if (Set(nameof(AudioInput), ref audioInput, value))
                {
                    var _ = live.DeviceSet("ext_audio", value, string.Empty);
                }
            }
        }

        public void PopulateInputs()
        {
            // A count of zero or less leaves values empty, so the dispatcher call below adds
            // nothing.
            _ = live.DeviceGetCount(0, "ext_audio", out var size);
            var values = Array.Empty<string>();
            // Both are passed by ref and reused; each DeviceGetByIndex call overwrites audioName
            // before it is stored.
            string audioName = default, macId = default;
            if (size > 0)
            {
                values = new string[size];
                for (var i = 0; i < size; i++)
                {
                    _ = live.DeviceGetByIndex(0, "ext_audio", i, ref audioName, ref macId);
                    values[i] = audioName;
                }
            }

            // The bound collection is filled through the dispatcher, and it is not cleared first.
            dispatcher.Invoke(() => { AudioInputs.AddRange(values); });
        }
    }
}
