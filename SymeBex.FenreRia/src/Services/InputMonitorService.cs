/*
 * Every input's start event is routed to SelectInput. SelectInput stops each other started input,
 * one after another, before it records the new selection, and the command gives the UI the same
 * path.
 */
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.FenreRia.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Services
{
    /// <summary>
    /// Keeps only one video source active at a time by stopping the other inputs
    /// whenever an input is started or selected.
    /// </summary>
    public class InputMonitorService : GalaSoft.MvvmLight.ObservableObject
    {
        private IPreviewInputVM selectedInput;
        private RelayCommand<IPreviewInputVM> selectInputCmd;

        /// <summary>
        /// The default is stored without stopping anything, because the constructor does not call
        /// SelectInput.
        /// </summary>
        public InputMonitorService(IEnumerable<IPreviewInputVM> inputs, IPreviewInputVM defaultSelected)
        {
            foreach (var i in inputs)
                i.IsStartedChanged += Item_IsStartedChanged;

            Inputs = inputs;
            if (defaultSelected != null)
                SelectedInput = defaultSelected;
        }

        public IEnumerable<IPreviewInputVM> Inputs { get; }

        public IPreviewInputVM SelectedInput
        {
            get => selectedInput;
            private set => Set(ref selectedInput, value);
        }

        public RelayCommand<IPreviewInputVM> SelectInputCmd
            => selectInputCmd ?? (selectInputCmd = new RelayCommand<IPreviewInputVM>(async (IPreviewInputVM i) => await SelectInput(i).ConfigureAwait(false), false));

        public async Task SelectInput(IPreviewInputVM input)
        {
            foreach (var i in Inputs.Where(i => i.IsStarted == true && i != input))
                await i.StopAsync().ConfigureAwait(false);

            SelectedInput = input;
            // Raised again because Set notifies only on a change, so choosing the input that is
            // already selected still notifies.
            RaisePropertyChanged(nameof(SelectedInput));
            SelectInputCmd.RaiseCanExecuteChanged();
        }

        private async void Item_IsStartedChanged(object sender, bool? e)
        {
            // Only starts lead to a selection; the stops that SelectInput causes arrive here as
            // false and are ignored, so no loop forms.
            if (e == true)
                await SelectInput(sender as IPreviewInputVM).ConfigureAwait(false);
        }
    }
}
