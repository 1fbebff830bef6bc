/*
 * Keeps retrying a communicator's connection on a timer until it connects. Start stores the
 * communicator, tries Connect once, and starts ConnectTimer only if that attempt failed; each
 * Elapsed tick then runs Connect again. Connect copies the communicator's state into IsConnected,
 * whose setter raises IsConnectedChanged only when the value changes, and stops the timer once
 * connected. Start sets Communicator before it starts the timer, so Connect has a communicator to
 * use.
 */
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Models;
using System;
using System.Threading.Tasks;
using System.Timers;

namespace SoldeNia.Core.Desktop
{
    public class AutoConnector
    {
        /// <summary>
        /// System.Timers.Timer repeats by default and raises Elapsed on a pool thread, so Connect
        /// can run off the caller's thread.
        /// </summary>
        public Timer ConnectTimer { get; } = new Timer();
        private bool isConnected;

        public AutoConnector() : this(TimeSpan.FromSeconds(5)) { }

        public AutoConnector(TimeSpan tickTime)
        {
            ConnectTimer.Interval = tickTime.TotalMilliseconds;
            ConnectTimer.Elapsed += async (_, __) => await Connect();
        }

        public event EventHandler<bool> IsConnectedChanged;

        public ICommunicator Communicator { get; protected set; }
        public bool IsConnected
        {
            get => isConnected;
            private set
            {
                if (isConnected != value)
                {
                    isConnected = value;
                    IsConnectedChanged?.Invoke(this, isConnected);
                }
            }
        }

        public bool UseFactory { get; set; }

        public virtual async Task Start(ICommunicator communicator)
        {
            ConnectTimer.Stop();
            Communicator = communicator;
            await Connect();

            if (!communicator.IsConnected)
            {
                ConnectTimer.Start();
            }
        }

        public void Stop()
        {
            ConnectTimer.Stop();
        }

        protected async Task Connect()
        {
            if (!Communicator.IsConnected)
            {
                await Communicator.ConnectAsync();
            }

            IsConnected = Communicator.IsConnected;

            if (IsConnected)
            {
                Stop();
            }
        }
    }
}
