/*
 * View model that wraps an embedded timecode input source and exposes its running state to
 * bindings. The constructor subscribes to the source's IsStartedChanged event. Each notification
 * is copied into IsStarted, which raises property change through Set, and is then raised again
 * from this object's own IsStartedChanged. StartCmd and StopCmd call the source's StartAsync and
 * StopAsync, and IsStarted decides which of the two is enabled.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SymeBex.FenreRia.Interfaces;
using System;
using System.Threading.Tasks;

namespace DravaFen.Features.Edge
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class EdgeWebRTCInputVM : ObservableObject, IPreviewInputVM
    {
        #region Fields

        private readonly DataSync.EmbeddedTimecodeInput source;
        private string address;
        private bool? isStarted;
        private string selectedChannel;
        private RelayCommand startCmd;
        private RelayCommand stopCmd;
        private string summary;
        #endregion

        public EdgeWebRTCInputVM(DataSync.EmbeddedTimecodeInput source)
        {
            this.source = source;
            this.source.IsStartedChanged += OnIsStartedChanged;
            // A null IsStarted counts as not started, so Start is enabled for both null and false,
            // while Stop needs exactly true.
            StartCmd = new RelayCommand(() => this.source.StartAsync(), () => IsStarted != true);
            StopCmd = new RelayCommand(() => StopAsync(), () => IsStarted == true);
        }

        public Task StopAsync()
        {
            return source.StopAsync();
        }

        /// <summary>
        /// Icon, InputType and both commands are marked JsonIgnore, so Newtonsoft serialization
        /// leaves them out.
        /// </summary>
        [JsonIgnore]
        public System.Windows.Media.PathGeometry Icon { get; }

        public string Address => address;

        public string SelectedChannel => selectedChannel;

        [JsonIgnore]
        public string InputType => ToString();
        private void OnIsStartedChanged(object sender, bool? e)
        {
            // IsStarted is updated before the event is raised again, so handlers of this object's
            // event already see the new value.
            IsStarted = e;
            IsStartedChanged?.Invoke(this, e);
        }
        [JsonIgnore]
        public RelayCommand StopCmd { get; }

        public string Summary => summary;

        public override string ToString()
        {
            return "Edge";
        }
        public event EventHandler<bool?> IsStartedChanged;
        [JsonIgnore]
        public RelayCommand StartCmd { get; }

        public bool? IsStarted
        {
            get => isStarted;
            private set => Set(ref isStarted, value);
        }
    }
}
