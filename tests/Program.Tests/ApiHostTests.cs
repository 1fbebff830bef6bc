using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DravaFen.API.Controllers;
using DravaFen.API.Interfaces;
using EmbedIO;
using Xunit;

namespace Program.Tests
{
    public class ApiHostTests
    {
        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private class NullRecorder : IRecorder
        {
            public bool IsRecording => false;
            public string Filename { get; private set; }
            public string GetFilename() => Filename;
            public string GetStatus() => "Ready";
            public void SetFilename(string filename) => Filename = filename;
            public Task StartAsync() => Task.CompletedTask;
            public Task StopAsync() => Task.CompletedTask;
        }

        [Fact]
        public async Task PingAnswersAndSetFilenameWithoutFilenameIsBadRequest()
        {
            var port = FreePort();
            var recorder = new NullRecorder();
            using var cts = new CancellationTokenSource();
            using var server = new WebServer($"http://127.0.0.1:{port}/")
                .WithWebApi("/", m => m.WithController(() => new StatsController()).WithController(() => new RecordingController(recorder)));
            var run = server.RunAsync(cts.Token);
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") };

            Assert.Equal("{\"Ping\":true}", await client.GetStringAsync("ping"));

            var response = await client.PostAsync("setfilename", new StringContent("{}", Encoding.UTF8, "application/json"));
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Null(recorder.Filename);

            cts.Cancel();
            await run;
        }
    }
}
