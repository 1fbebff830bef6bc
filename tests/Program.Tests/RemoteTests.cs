using System;
using System.Drawing;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using DravaFen.Services;
using MLCHARGENLib;
using MPLATFORMLib;
using SymeBex.DVR.Models;
using SymeBex.DVR.ViewModels;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using SymeBex.Interfaces;
using SymeBex.Overlay.ViewModels;
using SymeBex.Services;
using SymeBex.Settings;
using SymeBex.ViewModels;
using Xunit;

namespace Program.Tests
{
    public class RemoteTests : IDisposable
    {


        private readonly DirectoryInfo root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "remote-" + Guid.NewGuid().ToString("N")));
        private readonly SoldeNiaRecordingVM recording = new SoldeNiaRecordingVM(1);
        private readonly CoMLCharGenClass charGen = new CoMLCharGenClass();
        private readonly FrameGrabService frameGrab;
        private readonly SoldeNiaOverlayVM overlay;
        private readonly EmbedIOWebServerService host;
        private readonly HttpClient client;

        public RemoteTests()
        {
            var camera = new MLiveClass();
            var props = new M_VID_PROPS { nWidth = 16, nHeight = 8 };
            camera.FormatVideoSet(eMFormatType.eMFT_Input, ref props);
            // PreviewVM builds a WPF image in its constructor; it is handed a started input directly.
            var preview = (PreviewVM)RuntimeHelpers.GetUninitializedObject(typeof(PreviewVM));
            GC.SuppressFinalize(preview);
            typeof(PreviewVM).GetField("previewObject", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(preview, new StartedInput(camera));
            frameGrab = new FrameGrabService(1, preview, new InlineDispatcher());

            var data = new DataIOCollectionVM(new DataRelayService(), 1, new InlineDispatcher());
            overlay = new SoldeNiaOverlayVM(charGen, new SubCXDoc(Path.Combine(root.FullName, "ch1.xml"), false), "Channel1", new IMPlugins[0], new IPreviewInput[0], new InlineDispatcher(), data);

            host = new EmbedIOWebServerService(recording, frameGrab, overlay) { Host = "127.0.0.1", Port = ApiHostTests.FreePort() };
            host.Start();
            client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{host.Port}/") };
        }

        public void Dispose()
        {
            client.Dispose();
            host.Stop();
            root.Delete(true);
        }

        private async Task PostAsync(string route, object body)
        {
            var response = await client.PostAsync(route, new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
        }

        [Fact]
        public async Task RecordingFilenameSetOverHttpIsAnsweredWithItsExtension()
        {
            var path = Path.Combine(root.FullName, "dive", "site4.mp4");

            await PostAsync("recording/setfilename", new { Filename = path });

            Assert.Equal(JsonSerializer.Serialize(new { Filename = path }), await client.GetStringAsync("recording/getfilename"));
            Assert.Equal("{\"FileExtension\":\"mp4\"}", await client.GetStringAsync("recording/fileextension"));
        }

        [Fact]
        public async Task TakeWritesAStillToThePostedPath()
        {
            var path = Path.Combine(root.FullName, "anomaly.png");

            await PostAsync("picture/take", new { Path = path });

            Assert.True(File.Exists(path));
        }

        [Fact]
        public async Task RemoteOverlayIsShownAndCleared()
        {
            await PostAsync("overlay/setremoteoverlay", new { Depth = 12.5, Site = "A" });

            charGen.GetItemBaseProps("RemoteOverlay", out var desc, out _);
            Assert.Contains($"Depth: 12.5{Environment.NewLine}Site: A</text>", desc);

            await client.GetStringAsync("overlay/clear");

            charGen.GetItemsCount(out var count);
            Assert.Equal(0, count);
        }

        [Fact]
        public async Task CommandLinesSetTheRecordingPathAndTakeAStill()
        {
            var commands = new CoabisInterpretation(recording, new SoldeNiaRecordingVM(2), frameGrab);
            var folder = Path.Combine(root.FullName, "routine");

            Assert.Equal("ok", await commands.InterpretAsync($"set recording_path {folder}"));
            Assert.Equal(folder, recording.Directory.FullName);
            Assert.Equal(folder, await commands.InterpretAsync("get recording_path"));

            await commands.InterpretAsync($"store_path {root.FullName}");
            await commands.InterpretAsync("store_prefix grab1");
            Assert.Equal("ok", await commands.InterpretAsync("take_still"));
            Assert.True(File.Exists(Path.Combine(root.FullName, "grab1.png")));

            Assert.Null(await commands.InterpretAsync("$DEPTH,12.5,m"));
        }
    }
}
