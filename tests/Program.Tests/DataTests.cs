using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using DravaFen.Features.Data;
using DravaFen.Services;
using SymeBex.DVR.ViewModels;
using SymeBex.FenreRia.Models;
using SymeBex.Interfaces;
using SymeBex.Services;
using SymeBex.ViewModels;
using Xunit;
using SimpleIoc = SoldeNia.Core.Desktop.IOC.SimpleIoc;

namespace Program.Tests
{
    public class DataTests
    {

        [Fact]
        public async Task TcpInputLinesAreLoggedOnlyWhileRecording()
        {
            var dir = Directory.CreateTempSubdirectory();
            var peer = new TcpListener(IPAddress.Loopback, 0);
            peer.Start();
            var tcp = new NamedTCPCommunicator { Name = "Depth", Address = "127.0.0.1", Port = ((IPEndPoint)peer.LocalEndpoint).Port };
            var relay = new DataRelayService();
            var collection = new DataIOCollectionVM(relay, 1, new InlineDispatcher());
            var recording = new MultiRecordingService(Array.Empty<SoldeNiaRecordingVM>());
            // Built as ViewModelLocator.Init builds it, with the IOC's ILogger being a DebugLogger.
            var ioc = new SimpleIoc();
            ioc.Register<ILogger>(() => new DebugLogger());
            var log = (DataLoggingService)ioc.CreateInstance(null, typeof(DataLoggingService), new object[] { 0, new FileLoggingService(new FileInfo(Path.Combine(dir.FullName, "log", "DataLoggingService.log")), true), recording, relay });
            await log.ApplySettingsAsync(new DataLoggingService(2) { Directory = dir, Filename = "data.log" });
            // Handlers run in order, so once this one sees a line the logging service has too.
            var seen = new BlockingCollection<string>();
            relay.DataReceived += (_, line) => seen.Add(line);
            var file = Path.Combine(dir.FullName, "data.log");
            try
            {
                await tcp.ConnectAsync();
                collection.AddCmd.Execute(tcp);
                using var server = await peer.AcceptTcpClientAsync();
                var stream = server.GetStream();

                await stream.WriteAsync(Encoding.ASCII.GetBytes("$DEPTH,1.0\r\n"));
                Assert.True(seen.TryTake(out _, 5000));
                Assert.False(File.Exists(file));

                recording.StartCmd.Execute(null);
                await stream.WriteAsync(Encoding.ASCII.GetBytes("$DEPTH,2.0\r\n"));
                Assert.True(seen.TryTake(out _, 5000));
                for (var i = 0; i < 50 && !(File.Exists(file) && File.ReadAllText(file).Contains("$DEPTH,2.0")); i++)
                {
                    await Task.Delay(100);
                }
                Assert.Contains("$DEPTH,2.0", File.ReadAllText(file));

                recording.StopCmd.Execute(null);
                await stream.WriteAsync(Encoding.ASCII.GetBytes("$DEPTH,3.0\r\n"));
                Assert.True(seen.TryTake(out _, 5000));
                await Task.Delay(300);
                var text = File.ReadAllText(file);
                Assert.DoesNotContain("$DEPTH,1.0", text);
                Assert.DoesNotContain("$DEPTH,3.0", text);
                Assert.True(recording.StartCmd.CanExecute(null));
            }
            finally
            {
                await tcp.DisconnectAsync();
                peer.Stop();
                dir.Delete(true);
            }
        }

        [Fact]
        public async Task UdpInputIsRoutedToASecondReceiver()
        {
            int FreePort()
            {
                using var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
            var source = new NamedUDPCommunicator { Name = "Sensor", Address = "127.0.0.1", Port = FreePort() };
            var receiver = new NamedUDPCommunicator { Name = "Logger PC", Address = "127.0.0.1", Port = FreePort() };
            var routing = new DataRoutingVM(new DataRoutingService(), 1, new InlineDispatcher()) { InputToAdd = receiver };
            var received = new BlockingCollection<string>();
            receiver.DataReceived += (_, line) => received.Add(line);
            try
            {
                await source.ConnectAsync();
                await receiver.ConnectAsync();
                routing.Add(source);

                using var sender = new UdpClient();
                var bytes = Encoding.ASCII.GetBytes("$HDG,271\n");
                await sender.SendAsync(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, source.Port));

                Assert.True(received.TryTake(out var line, 5000));
                Assert.Equal("$HDG,271", line);
            }
            finally
            {
                await source.DisconnectAsync();
                await receiver.DisconnectAsync();
            }
        }
    }
}
