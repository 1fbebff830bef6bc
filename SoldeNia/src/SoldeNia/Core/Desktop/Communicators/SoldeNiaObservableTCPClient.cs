using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SymeBex.Communicators.DataTypes;

namespace SoldeNia.Core.Desktop.Communicators
{
    /// <summary>
    /// Connects to a TCP server and raises DataReceived for each line it sends.
    /// </summary>
    public class SoldeNiaObservableTCPClient : SoldeNiaObservableCommunicator
    {
        private TcpClient client;

        private CancellationTokenSource reading;

        public string Address { get; set; }

        public int Port { get; set; }

        public override async Task ConnectAsync()
        {
            if (this.IsConnected)
            {
                return;
            }

            var newClient = new TcpClient();
            try
            {
                await newClient.ConnectAsync(this.Address, this.Port);
            }
            catch (SocketException)
            {
                // The server isn't there (yet): stay disconnected so a connector can retry.
                newClient.Dispose();
                return;
            }

            this.client = newClient;
            this.reading = new CancellationTokenSource();
            this.IsConnected = true;
            _ = this.ReadLinesAsync(newClient.GetStream(), this.reading.Token);
        }

        public override Task DisconnectAsync()
        {
            this.reading?.Cancel();
            this.client?.Close();
            this.client = null;
            this.IsConnected = false;
            return Task.CompletedTask;
        }

        public override async Task SendAsync(CommunicationData data)
        {
            var bytes = Encoding.UTF8.GetBytes(data + "\r\n");
            await this.client.GetStream().WriteAsync(bytes, 0, bytes.Length);
        }

        public override string ToString() => $"TCP {this.Address}:{this.Port}";
    }
}
