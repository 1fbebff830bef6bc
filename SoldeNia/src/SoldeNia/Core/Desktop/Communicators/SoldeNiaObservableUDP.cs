using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SymeBex.Communicators.DataTypes;

namespace SoldeNia.Core.Desktop.Communicators
{
    /// <summary>
    /// Listens for UDP datagrams on Port and raises DataReceived for each line in them; sends to
    /// Address on the same port.
    /// </summary>
    public class SoldeNiaObservableUDP : SoldeNiaObservableCommunicator
    {
        private UdpClient client;

        private CancellationTokenSource reading;

        public string Address { get; set; }

        public int Port { get; set; }

        public override Task ConnectAsync()
        {
            if (this.IsConnected)
            {
                return Task.CompletedTask;
            }

            try
            {
                this.client = new UdpClient(this.Port);
            }
            catch (SocketException)
            {
                // The port is taken: stay disconnected so a connector can retry.
                return Task.CompletedTask;
            }

            this.reading = new CancellationTokenSource();
            this.IsConnected = true;
            _ = this.ReceiveAsync(this.client, this.reading.Token);
            return Task.CompletedTask;
        }

        private async Task ReceiveAsync(UdpClient udp, CancellationToken token)
        {
            try
            {
                while (true)
                {
                    var result = await udp.ReceiveAsync(token);
                    var text = Encoding.UTF8.GetString(result.Buffer);
                    foreach (var line in text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        this.OnDataReceived(line);
                    }
                }
            }
            catch (Exception e) when (e is SocketException || e is OperationCanceledException || e is ObjectDisposedException)
            {
            }

            this.IsConnected = false;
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
            await this.client.SendAsync(bytes, bytes.Length, new IPEndPoint(IPAddress.Parse(this.Address), this.Port));
        }

        public override string ToString() => $"UDP {this.Port}";
    }
}
