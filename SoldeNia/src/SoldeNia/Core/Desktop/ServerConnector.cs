/*
 * AutoConnector variant that also follows the communicator's own IsConnectedChanged event,
 * stopping the retry timer when the link comes up and restarting it when the link drops. When the
 * communicator is already connected, Start only stores it and subscribes.
 */
using SymeBex.Communicators.Interfaces;
using System;
using System.Threading.Tasks;

namespace SoldeNia.Core.Desktop
{
    public class ServerConnector : AutoConnector
    {
        public ServerConnector() : this(TimeSpan.FromSeconds(5)) { }

        public ServerConnector(TimeSpan tickTime) : base(tickTime) { }

        public override async Task Start(ICommunicator communicator)
        {
            Communicator = communicator;
            Communicator.IsConnectedChanged += Communicator_IsConnectedChanged;
            if (communicator.IsConnected) { return; }
            ConnectTimer.Stop();
            await Connect();

            if (!communicator.IsConnected)
            {
                ConnectTimer.Start();
            }
        }

        /// <summary>
        /// Runs on every state change after Start, so a later disconnect resumes the retries.
        /// </summary>
        private void Communicator_IsConnectedChanged(object sender, bool e)
        {
            if (e)
            {
                ConnectTimer.Stop();
            }
            else
            {
                ConnectTimer.Start();
            }
        }
    }
}
