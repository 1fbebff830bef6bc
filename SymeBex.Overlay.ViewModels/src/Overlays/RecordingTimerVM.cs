/*
 * Shows the elapsed recording time as text. It starts at "00:00:00" and is replaced on every
 * duration change the IRecordingTimer raises, until Close unsubscribes.
 */
using System;
using SymeBex.Communicators.Interfaces;
using SymeBex.Interfaces;
using SymeBex.Overlay.Attributes;
using SymeBex.Overlay.Enums;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;

namespace SymeBex.Overlay.ViewModels.Overlays
{
    public class RecordingTimerVM : TextVM
    {
        private readonly IRecordingTimer timer;

        public RecordingTimerVM(string id, ISettingsService settings, IRecordingTimer timer, IDispatcher dispatcher) : base(id, settings, dispatcher)
        {
            textOverlay = "00:00:00";
            this.timer = timer;
            timer.RecordingDurationChanged += Timer_RecordingSecondsUpdated;
        }

        [OverlayPropertyType(OverlayPropertyTypes.Text)]
        public string TextOverlay
        {
            get => textOverlay;
            set => Set(ref textOverlay, value);
        }

        public override void Close()
        {
            timer.RecordingDurationChanged -= Timer_RecordingSecondsUpdated;
            base.Close();
        }

        /// <summary>
        /// Hours are padded to two digits, so 1 hour 2 minutes 3 seconds shows as 01:02:03. Minutes
        /// and seconds come from the span's own fields.
        /// </summary>
        private void Timer_RecordingSecondsUpdated(object sender, TimeSpan e)
        {
            // The hours count on past a day, so 25 hours shows as 25:00:00.
            TextOverlay = ((int)e.TotalHours).ToString("00") + e.ToString(@"\:mm\:ss");
        }
    }
}
