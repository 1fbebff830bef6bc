using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;

namespace SoldeNia.Core.Desktop.Communicators
{
    /// <summary>
    /// What the serial, TCP and UDP communicators share: the connected state and raising
    /// DataReceived once per received line.
    /// </summary>
    public abstract class SoldeNiaObservableCommunicator : ObservableObject, ICommunicator
    {
        private bool isConnected;

        public event EventHandler<string> DataReceived;

        public event EventHandler<bool> IsConnectedChanged;

        [JsonIgnore]
        public bool IsConnected
        {
            get => this.isConnected;
            protected set
            {
                if (this.Set(ref this.isConnected, value))
                {
                    this.IsConnectedChanged?.Invoke(this, value);
                }
            }
        }

        public abstract Task ConnectAsync();

        public abstract Task DisconnectAsync();

        public abstract Task SendAsync(CommunicationData data);

        protected void OnDataReceived(string line)
        {
            this.DataReceived?.Invoke(this, line);
        }

        /// <summary>
        /// Reads lines from the stream until it ends, fails or is cancelled, then marks the
        /// communicator disconnected.
        /// </summary>
        protected async Task ReadLinesAsync(Stream stream, CancellationToken token)
        {
            try
            {
                using var reader = new StreamReader(stream);
                string line;
                while ((line = await reader.ReadLineAsync(token)) != null)
                {
                    this.OnDataReceived(line);
                }
            }
            catch (Exception e) when (e is IOException || e is OperationCanceledException || e is ObjectDisposedException || e is InvalidOperationException)
            {
            }

            this.IsConnected = false;
        }
    }
}
