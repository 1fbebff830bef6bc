using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SoldeNia.Core.Desktop;
using SoldeNia.Core.Desktop.Communicators;
using SoldeNia.Standard.Helpers;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Interfaces;
using SymeBex.Services;
using SymeBex.ViewModels;
using Xunit;

namespace Program.Tests
{
    public class CommunicatorTests
    {

        /// <summary>The input lines are routed to; keeps what it is sent.</summary>
        private class RecordingInput : ISenderReceiver<CommunicationData>
        {
            public readonly BlockingCollection<string> Sent = new();
            public event EventHandler<string> DataReceived;
            public Task SendAsync(CommunicationData data)
            {
                Sent.Add(data.ToString());
                return Task.CompletedTask;
            }
        }

        [Fact]
        public async Task TcpAndUdpLinesAreCollectedAndRouted()
        {
            var peer = new TcpListener(IPAddress.Loopback, 0);
            peer.Start();
            var tcp = new SoldeNiaObservableTCPClient { Address = "127.0.0.1", Port = ((IPEndPoint)peer.LocalEndpoint).Port };
            int udpPort;
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                udpPort = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
            var udp = new SoldeNiaObservableUDP { Address = "127.0.0.1", Port = udpPort };

            var relay = new DataRelayService();
            var relayed = new BlockingCollection<string>();
            relay.DataReceived += (_, line) => relayed.Add(line);
            var collection = new DataIOCollectionVM(relay, 1, new InlineDispatcher());
            var routing = new DataRoutingService();
            var input = new RecordingInput();
            try
            {
                await tcp.ConnectAsync();
                await udp.ConnectAsync();
                Assert.True(tcp.IsConnected && udp.IsConnected);
                collection.Add(tcp);
                collection.Add(udp);
                routing.Add(tcp, input);
                routing.Add(udp, input);

                using var server = await peer.AcceptTcpClientAsync();
                var bytes = Encoding.ASCII.GetBytes("$DEPTH,12.5\r\n");
                await server.GetStream().WriteAsync(bytes);
                Assert.True(relayed.TryTake(out var fromTcp, 5000));
                Assert.Equal("$DEPTH,12.5", fromTcp);

                using var sender = new UdpClient();
                bytes = Encoding.ASCII.GetBytes("$HDG,90\n");
                await sender.SendAsync(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, udpPort));
                Assert.True(relayed.TryTake(out var fromUdp, 5000));
                Assert.Equal("$HDG,90", fromUdp);

                Assert.True(collection.IsReceivingData);
                Assert.Equal(2, collection.Communicators.Count);
                Assert.True(input.Sent.TryTake(out var routed1, 5000));
                Assert.True(input.Sent.TryTake(out var routed2, 5000));
                Assert.Equal(new[] { "$DEPTH,12.5", "$HDG,90" }, new[] { routed1, routed2 });
            }
            finally
            {
                await tcp.DisconnectAsync();
                await udp.DisconnectAsync();
                peer.Stop();
            }
        }

        [Fact]
        public void ParseFilenameReplacesEveryDateToken()
        {
            var before = DateTime.Now;
            var parsed = FilesFolders.ParseFilename("${yyyy}-${MM}-${dd} ${hh}.${mm}.${ss}-${channel}");
            var after = DateTime.Now;

            Assert.EndsWith("-${channel}", parsed);
            var time = DateTime.ParseExact(parsed.Substring(0, 19), "yyyy-MM-dd HH.mm.ss", CultureInfo.InvariantCulture);
            Assert.InRange(time, before.AddSeconds(-1), after);
        }

        [Fact]
        public void ParsedFileNumbersATakenName()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                var year = DateTime.Now.ToString("yyyy");
                File.WriteAllText(Path.Combine(dir, $"dive-{year}.mp4"), "");

                var next = new ParsedFile(new FileInfo(Path.Combine(dir, "dive-${yyyy}.mp4"))).ToString();

                Assert.Equal(Path.Combine(dir, $"dive-{year}_1.mp4"), next);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
