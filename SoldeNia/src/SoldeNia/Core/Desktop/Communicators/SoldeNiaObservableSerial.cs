using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using SymeBex.Communicators.DataTypes;

namespace SoldeNia.Core.Desktop.Communicators
{
    /// <summary>
    /// Opens a serial port and raises DataReceived for each line the device sends.
    /// </summary>
    public class SoldeNiaObservableSerial : SoldeNiaObservableCommunicator
    {
        private SerialPort port;

        private CancellationTokenSource reading;

        public string Name { get; set; }

        public string PortName { get; set; }

        public int BaudRate { get; set; } = 9600;

        public override Task ConnectAsync()
        {
            if (this.IsConnected)
            {
                return Task.CompletedTask;
            }

            var newPort = new SerialPort(this.PortName, this.BaudRate);
            try
            {
                newPort.Open();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is InvalidOperationException)
            {
                // No such port or it is in use: stay disconnected so a connector can retry.
                newPort.Dispose();
                return Task.CompletedTask;
            }

            this.port = newPort;
            this.reading = new CancellationTokenSource();
            this.IsConnected = true;
            _ = this.ReadLinesAsync(newPort.BaseStream, this.reading.Token);
            return Task.CompletedTask;
        }

        public override Task DisconnectAsync()
        {
            this.reading?.Cancel();
            this.port?.Close();
            this.port = null;
            this.IsConnected = false;
            return Task.CompletedTask;
        }

        public override async Task SendAsync(CommunicationData data)
        {
            var bytes = this.port.Encoding.GetBytes(data + "\r\n");
            await this.port.BaseStream.WriteAsync(bytes, 0, bytes.Length);
        }

        public override string ToString() => this.Name ?? this.PortName;
    }
}
