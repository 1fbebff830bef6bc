using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DravaFen.Features.Rayfin;
using DravaFen.Services;
using SoldeNia.Core.Desktop.Services;
using SoldeNia.Standard.Services;
using SymeBex.DVR.ViewModels;
using SymeBex.Encryption;
using Xunit;

namespace Program.Tests
{
    public class StartTests
    {
        /// <summary>
        /// App.InitializeComponent loads every dictionary App.xaml merges; one its assembly does not hold ends the
        /// program before any window. WPF looks a component path up lower-cased, as BAML.
        /// </summary>
        [Fact]
        public void EveryDictionaryAppXamlMergesIsInItsAssembly()
        {
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Program.sln")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            var app = File.ReadAllText(Path.Combine(root, "DravaFen", "src", "DravaFen", "App.xaml"));
            var sources = Regex.Matches(app, @"Source=""pack://application:,,,/([^;]+);component/([^""]+)\.xaml""");

            Assert.NotEmpty(sources);
            foreach (Match source in sources)
            {
                var assembly = Assembly.Load(source.Groups[1].Value);
                using var resources = new ResourceReader(assembly.GetManifestResourceStream(source.Groups[1].Value + ".g.resources"));
                var names = resources.Cast<System.Collections.DictionaryEntry>().Select(e => (string)e.Key);
                Assert.Contains(source.Groups[2].Value.ToLowerInvariant() + ".baml", names);
            }
        }

        [Fact]
        public void ValidationServiceRefusesWithoutACodeMeterLicence()
        {
            var validation = new ValidationService(new Codemeter(), 2); // SKUService.CodemeterProductCode (SKUService itself loads WPF colours)

            Assert.False(validation.Validate());
            Assert.False(validation.IsValidated);
            Assert.True(validation.IsValidationComplete);
        }

        /// <summary>
        /// Channels' recordings and frame grabs, the text commands' anomaly recording (id 0, last), then the
        /// shared folder, in the settings list as ViewModelLocator.Init builds it.
        /// </summary>
        private static (TimedSettingsService, SoldeNiaRecordingVM[], FrameGrabService[]) ChannelSettings(string file)
        {
            var recordings = new[] { new SoldeNiaRecordingVM(1), new SoldeNiaRecordingVM(2), new SoldeNiaRecordingVM(0) };
            var frameGrabs = new[] { new FrameGrabService(1), new FrameGrabService(2) };
            var service = new TimedSettingsService(new JsonCRUD(file), TimeSpan.FromMinutes(1));
            for (var i = 0; i < 2; i++)
            {
                service.Add(recordings[i]);
                service.Add(frameGrabs[i]);
            }
            service.Add(recordings[2]);
            service.Add(new DirectoryVM(0, frameGrabs, recordings.Take(2)));
            return (service, recordings, frameGrabs);
        }

        [Fact]
        public async Task ChannelsAndTheAnomalyClipKeepTheirOwnFoldersAcrossARestartWithNoSharedFolder()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            var (saving, recordings, frameGrabs) = ChannelSettings(file);
            recordings[0].Directory = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "videos1"));
            recordings[2].Directory = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "anomalies"));
            recordings[2].Filename = "anomaly";
            frameGrabs[1].Directory = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "stills2"));
            saving.Save();

            var (loading, restoredRecordings, restoredFrameGrabs) = ChannelSettings(file);
            await loading.LoadAsync();
            File.Delete(file);

            Assert.Equal(recordings[0].Directory.FullName, restoredRecordings[0].Directory?.FullName);
            Assert.Equal(recordings[2].Directory.FullName, restoredRecordings[2].Directory?.FullName);
            Assert.Equal("anomaly", restoredRecordings[2].Filename);
            Assert.NotEqual("anomaly", restoredRecordings[0].Filename);
            Assert.Equal(frameGrabs[1].Directory.FullName, restoredFrameGrabs[1].Directory?.FullName);
        }

        [Fact]
        public async Task DirectoryServiceListsSubfoldersAndCreatesOne()
        {
            var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(root, "Dive1"));
            var service = new DirectoryService();

            await service.CreateDirectoryAsync(Path.Combine(root, "Dive2"));
            var names = await service.GetDirectoriesAsync(root);
            Directory.Delete(root, true);

            Assert.Equal(new[] { "Dive1", "Dive2" }, names.OrderBy(n => n));
        }

        [Fact]
        public async Task UpdateServiceFindsANewerVersionAndDownloadsIt()
        {
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            var port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            using (var writer = new StreamWriter(archive.CreateEntry("DVR.exe").Open()))
                writer.Write("2.1");
            using var http = new HttpListener();
            http.Prefixes.Add($"http://127.0.0.1:{port}/");
            http.Start();
            var serving = Task.Run(async () =>
            {
                for (var i = 0; i < 3; i++)
                {
                    var context = await http.GetContextAsync();
                    var body = context.Request.Url.AbsolutePath == "/dvr-updates/version.json"
                        ? Encoding.UTF8.GetBytes("{\"Version\":\"2.1.0\",\"File\":\"DVR-2.1.0.zip\"}")
                        : zip.ToArray();
                    await context.Response.OutputStream.WriteAsync(body);
                    context.Response.Close();
                }
            });

            var service = new UpdateService($"http://127.0.0.1:{port}", "dvr-updates", null, "2.0.3");
            var update = await service.CheckForUpdateAsync();
            var folder = await service.DownloadAsync(update);
            var current = await new UpdateService($"http://127.0.0.1:{port}", "dvr-updates", null, "2.1.0").CheckForUpdateAsync();
            await serving;

            Assert.Equal("2.1.0", update.Version);
            Assert.Equal("2.1", File.ReadAllText(Path.Combine(folder, "DVR.exe")));
            Assert.Null(current);
        }
    }
}
