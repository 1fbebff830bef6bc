using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SoldeNia.Core.Desktop.Interfaces;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using SymeBex.Interfaces;
using SymeBex.Settings;
using Xunit;

namespace Program.Tests
{
    public class VideoTests
    {
        private class NullLogger : ILogger
        {
            public Task LogAsync(string data) => Task.CompletedTask;

            public Task LogAsync(string data, FileInfo file) => Task.CompletedTask;
        }

        private class FakeInput : IPreviewInputVM
        {
            public event EventHandler<bool?> IsStartedChanged;

            public bool? IsStarted { get; private set; }

            public void Start()
            {
                IsStarted = true;
                IsStartedChanged?.Invoke(this, true);
            }

            public Task StopAsync()
            {
                IsStarted = false;
                return Task.CompletedTask;
            }
        }

        /// <summary>Runs posted work inline and keeps what it throws (the command refresh at the end needs WPF).</summary>
        private class InlineContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                try
                {
                    d(state);
                }
                catch (FileNotFoundException)
                {
                }
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public async Task RayfinCamerasUseTheirFixedRtspAddress()
        {
            var vm = new RayfinCameraControlVM(new RayfinCamera("Rayfin 4K", "127.0.0.1", false), new OnvifCoreRTSPGrabber());

            Assert.Equal(new Uri("rtsp://127.0.0.1:5540/ch0"), await vm.GetRTSPAddress());
        }

        [Fact]
        public async Task OnvifCamerasGiveTheirFirstProfilesStreamWithCredentials()
        {
            int port = FreePort();
            using var camera = new HttpListener();
            camera.Prefixes.Add($"http://127.0.0.1:{port}/onvif/");
            camera.Start();
            _ = Task.Run(async () =>
            {
                while (camera.IsListening)
                {
                    var context = await camera.GetContextAsync();
                    string request = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
                    string body = request.Contains("GetCapabilities")
                        ? $"<Capabilities><Media><XAddr>http://127.0.0.1:{port}/onvif/media_service</XAddr></Media></Capabilities>"
                        : request.Contains("GetProfiles") ? "<GetProfilesResponse><Profiles token=\"main\"/><Profiles token=\"sub\"/></GetProfilesResponse>"
                        : request.Contains("<ProfileToken>main</ProfileToken>") ? "<MediaUri><Uri>rtsp://127.0.0.1:554/stream1</Uri></MediaUri>"
                        : "<GetDeviceInformationResponse/>";
                    var bytes = Encoding.UTF8.GetBytes($"<Envelope><Body>{body}</Body></Envelope>");
                    await context.Response.OutputStream.WriteAsync(bytes);
                    context.Response.Close();
                }
            });
            var vm = new OnvifCameraControlVM(new OnvifCamera("Acme Dome", $"127.0.0.1:{port}"), new OnvifCoreRTSPGrabber())
            {
                Username = "user",
                Password = "p@ss/word"
            };

            var uri = await vm.GetRTSPAddress();

            Assert.Equal("127.0.0.1", uri.Host);
            Assert.Equal(new Uri("rtsp://user:p%40ss%2Fword@127.0.0.1:554/stream1"), uri);
            Assert.Equal(uri, vm.RTSPAddress);
        }

        [Theory]
        [InlineData("rtsp://127.0.0.1:8554/ch0", "TCP", "rtsp_transport=tcp ")]
        [InlineData("rtsp://127.0.0.1:8554/ch0", "UDP", "rtsp_transport=udp ")]
        [InlineData("srt://127.0.0.1:9000", "TCP", " ")]
        public async Task EthernetInputOpensWithTransportAndParameters(string address, string transport, string prefix)
        {
            var fileClass = new SoldeNiaFileClass(new NullLogger());
            var vm = new EthernetInputVM(3) { Transport = transport };
            // The container constructor needs WPF resources, so the file object and logger go in directly.
            typeof(EthernetInputVM).GetField("fileClass", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(vm, fileClass);
            typeof(EthernetInputVM).GetField("logger", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(vm, new NullLogger());

            await vm.StartAsync($"\"{address}\"");

            Assert.True(vm.IsStarted);
            Assert.Equal(address, fileClass.GetAddress());
            Assert.Equal("Channel3", fileClass.GetName());
            Assert.Equal(prefix + vm.Parameters, fileClass.Parameters);
        }

        [Fact]
        public void StartingAnInputStopsTheOthers()
        {
            var first = new FakeInput();
            var second = new FakeInput();
            var monitor = new InputMonitorService(new IPreviewInputVM[] { first, second }, null);
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new InlineContext());
            try
            {
                first.Start();
                second.Start();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }

            Assert.False(first.IsStarted);
            Assert.True(second.IsStarted);
        }

        [Fact]
        public async Task NetworkStatsMeasureTheServer()
        {
            var stats = new NetworkStatsService { Server = "127.0.0.1" };
            var run = stats.StartAsync();
            for (int i = 0; i < 50 && stats.Status != IPStatus.Success; i++)
            {
                await Task.Delay(100);
            }

            Assert.Equal(IPStatus.Success, stats.Status);
            Assert.InRange(stats.Latency, 0, 1000);
            Assert.Equal(0, stats.PacketLoss);
            stats.Stop();
            await run;
            Assert.Equal(IPStatus.Unknown, stats.Status);
        }

        /// <summary>A capture source that counts how often its SDK object is asked for: once for each mix built on it.</summary>
        private class CountingSource : FenreRiaSource, IPreviewInput
        {
            public int ObjectRequests;

            MPLATFORMLib.IMObject IPreviewInput.GetMObject()
            {
                Interlocked.Increment(ref ObjectRequests);
                return this;
            }
        }

        [Fact]
        public async Task MixStartsItsVideoOnceAndStopsTheMixer()
        {
            var video = new CountingSource();
            var mix = new MixedInput(new FenreRiaSource(), video);

            await mix.StartAsync();
            await Task.Delay(500);

            Assert.Equal(1, video.ObjectRequests);
            await mix.StopAsync();
            ((MPLATFORMLib.MMixerClass)mix.GetMObject()).ObjectStateGet(out var state);
            Assert.Equal(MPLATFORMLib.eMState.eMS_Closed, state);
        }

        [Fact]
        public async Task SrtStreamRestartedOnceAndStoppedAfterAnAbortStaysStopped()
        {
            var writer = new MPLATFORMLib.MWriterClass();
            var streamer = new SRTStreamer(writer);
            int connected = 0;
            streamer.Connected += (_, __) => Interlocked.Increment(ref connected);

            await streamer.StartAsync(null);
            await streamer.StopAsync();
            await streamer.StartAsync(null);
            // The writer aborts (the stand-in raises no abort of its own), then the user stops.
            typeof(SRTStreamer).GetMethod("Writer_OnEventSafe", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(streamer, new object[] { string.Empty, "error-abort", string.Empty, null });
            await streamer.StopAsync();
            await Task.Delay(3500);

            Assert.Equal(2, connected);
            writer.ObjectStateGet(out var state);
            Assert.Equal(MPLATFORMLib.eMState.eMS_Closed, state);
        }

        [Fact]
        public async Task WebRtcOutputStoppedAfterADisconnectStaysStopped()
        {
            var output = new SoldeNiaWebRTCOutput(new MPLATFORMLib.MWebRTC_PluginClass(), new NullLogger());
            output.PropsSet("soldenia:address", "https://127.0.0.1/room");
            var disconnected = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            output.Disconnected += (_, __) => disconnected.TrySetResult();
            await output.StartAsync(new MPLATFORMLib.MMixerClass());
            // The session drops (the stand-in raises no disconnect of its own), then the user stops.
            typeof(SoldeNiaWebRTCOutput).GetMethod("WebRtc_OnEventSafe", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(output, new object[] { string.Empty, "disconnected", string.Empty, null });
            await disconnected.Task;
            await Task.Delay(100);
            await output.StopAsync();
            await Task.Delay(3500);

            Assert.False(output.IsStarted);
        }

        [Fact]
        public async Task ProxySettingReachesHttpClient()
        {
            var proxy = new ProxyVM(null);
            var saved = new ProxyVM(null) { ProxyServerUrl = "http://127.0.0.1:3128", ProxyUsername = "user", ProxyPassword = "pass" };
            var before = HttpClient.DefaultProxy;
            try
            {
                // The restart notice afterwards needs a dialog (WPF); the proxy is set before it.
                await Record.ExceptionAsync(() => proxy.ApplySettingsAsync(saved));

                Assert.Equal(new Uri("http://127.0.0.1:3128/"), HttpClient.DefaultProxy.GetProxy(new Uri("http://example.invalid/")));
            }
            finally
            {
                HttpClient.DefaultProxy = before;
            }
        }

        /// <summary>A finder that reports one camera while it starts.</summary>
        private class StartingFinder : IOnvifCameraFinder
        {
            public event EventHandler<IOnvifCamera> CameraFound;

            public event EventHandler SearchComplete;

            public void Start() => CameraFound?.Invoke(this, new OnvifCamera("Acme Dome", "127.0.0.1"));
        }

        private class FixedGrabber : IRTSPGrabber
        {
            public Task<Uri> GetRTSPUriAsync(string username, string password, string ipAddress) =>
                ipAddress == "unreachable" ? throw new TimeoutException() : Task.FromResult(new Uri($"rtsp://{ipAddress}/ch1"));
        }

        [Fact]
        public async Task CameraFoundAsTheFinderStartsIsListedWithItsAddressLookup()
        {
            var service = new OnvifCameraService(new StartingFinder(), new FixedGrabber(), new InlineDispatcher());

            var camera = Assert.Single(service.Cameras);
            Assert.Equal(new Uri("rtsp://127.0.0.1/ch1"), await camera.GetRTSPAddress());
        }

        [Fact]
        public async Task FailedAddressLookupEndsFetching()
        {
            var onvif = new OnvifCameraControlVM(new OnvifCamera("Acme Dome", "unreachable"), new FixedGrabber());
            var rayfin = new RayfinCameraControlVM(new RayfinCamera("Acme Dome", "unreachable", false), new FixedGrabber());

            await Assert.ThrowsAsync<TimeoutException>(onvif.GetRTSPAddress);
            await Assert.ThrowsAsync<TimeoutException>(rayfin.GetRTSPAddress);

            Assert.False(onvif.IsFetchingAddress);
            Assert.False(rayfin.IsFetchingAddress);
        }

        [Fact]
        public void SavedListIndexPastTheEndFallsBackToTheFirst()
        {
            string file = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.xml");
            try
            {
                var settings = new SubCXDoc(file, false);
                settings.Update("Input", 5);

                Assert.Equal(0, SymeBex.FenreRia.Helpers.Helpers.ValidateListIndex("Input", new[] { "SDI 1", "SDI 2" }, settings));
                Assert.Equal(5, SymeBex.FenreRia.Helpers.Helpers.ValidateListIndex("Input", new[] { "SDI 1", "SDI 2", "SDI 3", "SDI 4", "SDI 5", "SDI 6" }, settings));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
