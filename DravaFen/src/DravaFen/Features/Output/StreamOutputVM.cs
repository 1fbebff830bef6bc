/*
 * Wraps a StreamOutput for WPF binding. The constructor copies the model's output and input lists,
 * its current selection and its started state. It then subscribes to the model's change events so
 * that the selection and IsStarted follow the model from then on. The start command can run only
 * when IsStarted is false and the stop command only when it is true, so just one of them is
 * enabled at a time.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.DVR.ViewModels;
using System.Collections.Generic;

namespace DravaFen.Features.Output
{
    public class StreamOutputVM : ObservableObject
    {
        private readonly StreamOutput streamOutput;

        private bool isStarted;
        private object selectedOutput;
        private RelayCommand startCmd;
        private RelayCommand stopCmd;

        public StreamOutputVM(StreamOutput streamOutput)
        {
            this.streamOutput = streamOutput;
            Outputs = streamOutput.Outputs;
            Inputs = streamOutput.Inputs;
            selectedOutput = streamOutput.SelectedOutput;
            isStarted = streamOutput.IsStarted;
            this.streamOutput.IsStartedChanged += StreamOutput_IsStartedChanged;
            this.streamOutput.SelectedOutputChanged += StreamOutput_SelectedOutputChanged;
            // The chosen output is handed to the stream output, then started or halted.
            StartCmd = new RelayCommand(() =>
            {
                // This is a hard cast: a selection that is not an IStreamOutput throws
                // InvalidCastException here, while a null selection passes through as null.
                streamOutput.SelectOutput((IStreamOutput)SelectedOutput);
                streamOutput.SelectedOutput.StartAsync();
            }, () => !IsStarted);
            // Stops the model's current selection, which can differ from this SelectedOutput if
            // the user picked another item while streaming.
            StopCmd = new RelayCommand(() => streamOutput.SelectedOutput.StopAsync(), () => IsStarted);
        }

        private void StreamOutput_IsStartedChanged(object sender, bool e)
        {
            IsStarted = e;
        }

        public IEnumerable<object> Outputs { get; }

        public bool IsStarted
        {
            get => isStarted;
            set => Set(ref isStarted, value);
        }

        public RelayCommand StopCmd { get; }

        public IEnumerable<object> Inputs { get; }

        private void StreamOutput_SelectedOutputChanged(object sender, object e)
        {
            SelectedOutput = e;
        }

        public object SelectedOutput
        {
            get => selectedOutput;
            set => Set(ref selectedOutput, value);
        }

        public RelayCommand StartCmd { get; }
    }
}
