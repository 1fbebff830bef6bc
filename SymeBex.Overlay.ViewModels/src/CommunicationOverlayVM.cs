using System;
using System.Timers;
using SoldeNia.Core.Desktop.ViewModels;
using SymeBex.Interfaces;
using SymeBex.Settings.Interfaces;

namespace SymeBex.Overlay.ViewModels
{
    /// <summary>
    /// An overlay fed by a data source: each line goes through Matcher, whose settings are kept in
    /// the matcher properties file under the overlay's ID. When no line comes for TimeoutInterval,
    /// TimeoutTimer_Tick runs once.
    /// </summary>
    public abstract class CommunicationOverlayVM : BaseOverlayVM
    {
        private const double TimeoutInterval = 5000;
        private readonly Timer timeoutTimer;

        protected CommunicationOverlayVM(string id, ISettingsService settings, ISettingsService matcherProperties, IDispatcher dispatcher) : base(id, settings, dispatcher)
        {
            Matcher = new MatcherVM(matcherProperties, id, dispatcher);
            Matcher.MatchUpdated += Matcher_MatchUpdated;
            timeoutTimer = new Timer(TimeoutInterval) { AutoReset = false };
            timeoutTimer.Elapsed += TimeoutTimer_Tick;
        }

        /// <summary>
        /// Each line received, after Matcher has parsed it.
        /// </summary>
        public event EventHandler<string> DataReceived;

        public MatcherVM Matcher { get; }

        public override void Close()
        {
            timeoutTimer.Stop();
            timeoutTimer.Elapsed -= TimeoutTimer_Tick;
            timeoutTimer.Dispose();
            base.Close();
        }

        public override void SaveSettings()
        {
            Matcher.SaveSettings();
            base.SaveSettings();
        }

        /// <summary>
        /// Passes the line on and starts the timeout again.
        /// </summary>
        protected void InvokeDataReceived(string data)
        {
            timeoutTimer.Stop();
            timeoutTimer.Start();
            DataReceived?.Invoke(this, data);
        }

        protected abstract void Matcher_MatchUpdated(object sender, string e);

        /// <summary>
        /// Stops waiting for lines until the next one comes.
        /// </summary>
        protected void StopTimeout(object sender, string reason)
        {
            timeoutTimer.Stop();
        }

        protected abstract void TimeoutTimer_Tick(object sender, EventArgs e);
    }
}
