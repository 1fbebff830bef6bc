/*
 * Searches the network for ONVIF cameras again and again once Start is called. Each tick of a
 * dispatcher timer runs one discovery, raises CameraFound for every non-null result and then
 * raises SearchComplete. Any failure in a tick is written to the Windows event log as a warning
 * instead of being thrown.
 */
using OnvifDiscovery;
using SoldeNia.Core.Desktop.Interfaces;
using System;
using System.Windows.Threading;

namespace SymeBex.FenreRia.Models
{
    public class OnvifCameraFinder : IOnvifCameraFinder
    {
        private const int SearchTime = 10;
        /// <summary>
        /// The interval is SearchTime + 1 = 11, one more than the search time given to Discover, so
        /// a search can finish before the next tick begins another.
        /// </summary>
        private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(SearchTime+1) };
        private readonly Discovery discovery = new Discovery();

        public OnvifCameraFinder()
        {
            timer.Tick += Timer_Tick;

        }

        public event EventHandler<IOnvifCamera> CameraFound;

        public event EventHandler SearchComplete;

        public void Start()
        {
            timer.Start();
        }

        private async void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                var discoveryResult = await discovery.Discover(SearchTime, new System.Threading.CancellationToken());

                foreach (var discovered in discoveryResult)
                {
                    if (discovered is null) continue;
                    // The name is the manufacturer, a space, and the model with each %20 turned
                    // into a space.
                    CameraFound?.Invoke(this, new OnvifCamera(discovered.Mfr + " " + discovered.Model.Replace("%20", " "), discovered.Address));
                }
                SearchComplete?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog.WriteEntry("SoldeNia Onvif Camera Finder", $"{ex.Message}{Environment.NewLine}{ex.StackTrace}", System.Diagnostics.EventLogEntryType.Warning);
            }
        }
    }
}
