/*
 * Drives a text overlay from data arriving on a chosen communicator. A TextVM with the starting
 * text "UDP" is added, with its own components, to this overlay's components. Data from the
 * selected sender/receiver is parsed by the matcher and then passed on; match updates replace the
 * text, and a timeout tick shows a timeout message. The choice is saved as the communicator's
 * ToString text and restored after settings load by matching that text in InputCollection.
 */
using GalaSoft.MvvmLight.CommandWpf;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Interfaces;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;
using SymeBex.ViewModels;

namespace SymeBex.Overlay.ViewModels.Overlays
{
    public class DataVM : CommunicationOverlayVM
    {
        private ISenderReceiver<CommunicationData> selected;
        private string selectedString;
        private RelayCommand<SelectionChangedEventArgs> selectionChangedCmd;

        public DataVM(string id, ISettingsService settings, ISettingsService matcherProperties, DataIOCollectionVM inputs, IDispatcher dispatcher) : base(id, settings, matcherProperties, dispatcher)
        {
            TextOverlay = new TextVM(id, settings, dispatcher)
            {
                TextOverlay = "UDP"
            };
            Components.Add(TextOverlay);
            // The text overlay's components are added directly too, so they sit beside it in this
            // overlay's list.
            foreach (var item in TextOverlay.Components)
            {
                Components.Add(item);
            }

            InputCollection = inputs;
        }

        public DataIOCollectionVM InputCollection { get; }

        public ISenderReceiver<CommunicationData> Selected { 
            get { return selected; }
            set
            {
                // Set returns true only when the reference changed, so the saved string is
                // rewritten only then; setting null stores null.
                var changed = Set(ref selected, value);
                if(changed)
                {
                    SelectedString = value?.ToString();
                }

            } 
        }

        [Savable]
        public string SelectedString
        {
            get => selectedString;
            set => Set(ref selectedString, value);
        }

        public RelayCommand<SelectionChangedEventArgs> SelectionChangedCmd
        {
            get => selectionChangedCmd ?? (selectionChangedCmd = new RelayCommand<SelectionChangedEventArgs>(s =>
            {
                // Only the first removed item is unsubscribed. The handler reads the selected
                // field, so the binding must set Selected before this command runs.
                if (s.RemovedItems.Count > 0)
                {
                    if(s.RemovedItems[0] is ISenderReceiver<CommunicationData> senderReceiver)
                    {
                        senderReceiver.DataReceived -= SenderReceiver_DataReceived;
                    }
                }

                if(selected != null)
                {
                    if(selected is ISenderReceiver<CommunicationData> senderReceiver)
                    {
                        senderReceiver.DataReceived += SenderReceiver_DataReceived;
                    }
                }
            }));
        }

        public TextVM TextOverlay { get; }

        public override void Close()
        {
            Matcher.MatchUpdated -= Matcher_MatchUpdated;
            Matcher.Close();
            if(Selected != null)
            {
                Selected.DataReceived -= SenderReceiver_DataReceived;
            }
            base.Close();
        }

        public override object GetPropertyObject()
        {
            return GetHashCode();
        }

        public override async Task LoadSettingsAsync()
        {
            if (Matcher != null)
            {
                // The matcher's settings load before the base settings, and SelectedString is
                // checked only after both have finished.
                await Matcher.LoadSettingsAsync();
            }
            await base.LoadSettingsAsync();
            if (!string.IsNullOrEmpty(SelectedString))
            {
                // Communicators are matched by their ToString text. The first match wins, and with
                // no match Selected stays null, so nothing is subscribed.
                Selected = InputCollection.Communicators.FirstOrDefault(c => c.ToString() == SelectedString);

                if (Selected != null)
                {
                    Selected.DataReceived += SenderReceiver_DataReceived;
                }
            }
        }

        public override string ToString() => TextOverlay.ToString();

        protected override void Matcher_MatchUpdated(object sender, string e)
        {
            TextOverlay.TextOverlay = e;
        }

        protected override void TimeoutTimer_Tick(object sender, System.EventArgs e)
        {
            TextOverlay.TextOverlay = "Connection Timeout";
            StopTimeout(this, "Connection Lost");
        }

        private async void SenderReceiver_DataReceived(object sender, string e)
        {
            // Parsing is awaited before the data is passed on. Because this is an async void
            // handler, an exception from either call does not reach the code that raised the
            // event.
            await Matcher.ParseAsync(e);
            InvokeDataReceived(e);
        }
    }
}
