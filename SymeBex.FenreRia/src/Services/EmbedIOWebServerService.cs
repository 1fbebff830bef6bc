using DravaFen.API.Controllers;
using DravaFen.API.Interfaces;
using EmbedIO;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using SoldeNia.Standard.Interfaces;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Services
{
    /// <summary>
    /// Hosts the REST API for remote control: /ping at the root, the recorder under /recording, the
    /// still grabs under /picture and the remote overlay under /overlay (the recording and picture
    /// controllers both answer /fileextension). Host and Port are settings; Start listens on them.
    /// </summary>
    public class EmbedIOWebServerService : ObservableObject, ISetting
    {
        private readonly IOverlayer overlayer;
        private readonly IPictureTaker pictureTaker;
        private readonly IRecorder recorder;
        private string host = "+";
        private int port = 8080;
        private WebServer server;
        private CancellationTokenSource tokenSource;

        /// <summary>
        /// Deserialization path; carries only the settings.
        /// </summary>
        [JsonConstructor]
        public EmbedIOWebServerService()
        {
        }

        public EmbedIOWebServerService(IRecorder recorder, IPictureTaker pictureTaker, IOverlayer overlayer)
        {
            this.recorder = recorder ?? throw new ArgumentNullException(nameof(recorder));
            this.pictureTaker = pictureTaker ?? throw new ArgumentNullException(nameof(pictureTaker));
            this.overlayer = overlayer ?? throw new ArgumentNullException(nameof(overlayer));
        }

        /// <summary>
        /// The host part of the address listened on; "+" is every address of this machine.
        /// </summary>
        public string Host { get => host; set => Set(nameof(Host), ref host, value); }

        public int Port { get => port; set => Set(nameof(Port), ref port, value); }

        /// <summary>
        /// A running server is started again on the saved address.
        /// </summary>
        public Task ApplySettingsAsync(object clone)
        {
            var c = (EmbedIOWebServerService)clone;
            Host = c.Host;
            Port = c.Port;

            if (server != null)
            {
                Start();
            }

            return Task.CompletedTask;
        }

        public void Start()
        {
            Stop();
            tokenSource = new CancellationTokenSource();
            server = new WebServer($"http://{Host}:{Port}/")
                .WithWebApi("/", m => m.WithController(() => new StatsController()))
                .WithWebApi("/recording", m => m.WithController(() => new RecordingController(recorder)))
                .WithWebApi("/picture", m => m.WithController(() => new PictureController(pictureTaker)))
                .WithWebApi("/overlay", m => m.WithController(() => new OverlayController(overlayer)));
            // Runs until Stop; when the address cannot be listened on the API stays off.
            _ = server.RunAsync(tokenSource.Token);
        }

        public void Stop()
        {
            tokenSource?.Cancel();
            server?.Dispose();
            server = null;
        }
    }
}
