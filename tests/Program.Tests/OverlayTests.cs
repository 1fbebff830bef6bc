using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using DravaFen.Factories;
using MLCHARGENLib;
using MPLATFORMLib;
using SoldeNia.Core.Desktop.Communicators;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.Interfaces;
using SymeBex.Overlay.ViewModels;
using SymeBex.Overlay.ViewModels.Overlays;
using SymeBex.Services;
using SymeBex.Settings;
using SymeBex.ViewModels;
using Xunit;
using SimpleIoc = SoldeNia.Core.Desktop.IOC.SimpleIoc;

namespace Program.Tests
{
    /// <summary>A test here changes the working folder, so nothing runs beside them.</summary>
    [CollectionDefinition(nameof(OverlayTests), DisableParallelization = true)]
    public class OverlayTestsCollection
    {
    }

    [Collection(nameof(OverlayTests))]
    public class OverlayTests : IDisposable
    {

        private class Recorder : IFileWriter
        {
            public event EventHandler<string> LastWrittenFileChanged;
            public string LastWrittenFile => "dive1.mp4";
        }

        private readonly string channel = Guid.NewGuid().ToString("N");
        private readonly string template = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        private readonly DataIOCollectionVM data = new DataIOCollectionVM(new DataRelayService(), 1, new InlineDispatcher());

        public OverlayTests()
        {
            if (!SimpleIoc.Default.IsRegistered<IDispatcher>())
                SimpleIoc.Default.Register<IDispatcher>(() => new InlineDispatcher());
            if (!SimpleIoc.Default.IsRegistered<IFileWriter>())
                SimpleIoc.Default.Register<IFileWriter>(() => new Recorder());
        }

        public void Dispose()
        {
            foreach (var file in new[] { template, $"Settings\\{channel}A.xml", $"Settings\\{channel}B.xml", $"MatcherProperties{channel}A.xml", $"MatcherProperties{channel}B.xml" })
                File.Delete(file);
        }

        /// <summary>A channel as the program makes one: its char-gen and its settings file.</summary>
        private (SoldeNiaOverlayVM, CoMLCharGenClass) Channel(string name)
        {
            var charGen = new CoMLCharGenClass();
            var id = channel + name;
            var vm = new SoldeNiaOverlayVM(charGen, new SubCXDoc($"Settings\\{id}.xml", false), id, new IMPlugins[0], new IPreviewInput[0], new InlineDispatcher(), data);
            return (vm, charGen);
        }

        /// <summary>A start of the program: a channel's overlays made as ViewModelLocator.Init makes them, then loaded.</summary>
        private async Task<SoldeNiaOverlayVM> StartAsync(int id = 1)
        {
            var vm = OverlayVMFactory.Create(new SimpleIoc(), id.ToString(), $"Settings\\Overlay{id}.xml", new CoMLCharGenClass(), "Overlay" + id, new IMPlugins[] { new SoldeNiaPreview(id) }, new IPreviewInput[] { new SoldeNiaFileClass(), new SoldeNiaFileClass() }, new InlineDispatcher(), data);
            await vm.LoadAsync();
            return vm;
        }

        private static async Task<T> AddAsync<T>(SoldeNiaOverlayVM vm)
        {
            var added = new TaskCompletionSource<ILogData>();
            vm.LogAdded += (_, overlay) => added.TrySetResult(overlay);
            while (!vm.AddCmd.CanExecute(typeof(T)))
                await Task.Delay(10);
            vm.AddCmd.Execute(typeof(T));
            return (T)await added.Task.WaitAsync(TimeSpan.FromSeconds(10));
        }

        private static string Text(CoMLCharGenClass charGen, string id)
        {
            charGen.TextGetProps(id, out var props);
            return props.bsTextString;
        }

        [Fact]
        public async Task AddingATextOverlayMakesAnItemWithItsTextColourAndPosition()
        {
            var (vm, charGen) = Channel("A");

            var text = await AddAsync<TextVM>(vm);

            charGen.GetItemBaseProps(text.ID, out var desc, out var props);
            Assert.Equal("Overlay000", text.ID);
            Assert.Contains(">Text</text>", desc);
            Assert.Contains("color='White'", desc);
            Assert.Equal((text.Position.PositionX, text.Position.PositionY), (props.ptPos.x, props.ptPos.y));
        }

        [Fact]
        public async Task ChangingAnOverlayPropertyUpdatesItsItem()
        {
            var (vm, charGen) = Channel("A");
            var text = await AddAsync<TextVM>(vm);

            text.TextColor = "Red";
            text.Position.PositionX = 120;
            text.TextOverlay = "Dive 7";

            charGen.GetItemProperties(text.ID, "text::color", out var color);
            charGen.GetItemBaseProps(text.ID, out _, out var props);
            Assert.Equal("Red", color);
            Assert.Equal(120, props.ptPos.x);
            Assert.Equal("Dive 7", Text(charGen, text.ID));
        }

        [Fact]
        public async Task ASavedSetLoadsIntoAnotherChannelWithItsProperties()
        {
            var (a, _) = Channel("A");
            var text = await AddAsync<TextVM>(a);
            text.TextOverlay = "Dive 7";
            text.TextColor = "Red";
            text.Position.PositionY = 60;
            var shape = await AddAsync<ShapeVM>(a);
            shape.ShapeKey = "Ellipse";
            await AddAsync<FileNameVM>(a);
            a.Save(template);
            new SubCXDoc(template, false).Update("Overlay003", null, new() { { "type", "Ellipse" } }, true);

            var (b, charGen) = Channel("B");
            await b.LoadAsync(template);

            Assert.Equal(new[] { typeof(TextVM), typeof(ShapeVM), typeof(FileNameVM), typeof(ShapeVM) }, b.Overlays.Select(o => o.GetType()));
            var loaded = (TextVM)b.Overlays[0];
            Assert.Equal(("Dive 7", "Red", 60), (loaded.TextOverlay, loaded.TextColor, loaded.Position.PositionY));
            Assert.Equal("Dive 7", Text(charGen, loaded.ID));
            charGen.GetItemBaseProps(loaded.ID, out _, out var props);
            Assert.Equal(60, props.ptPos.y);
            charGen.GetItemProperties(b.Overlays[1].ID, "graphics::type", out var type);
            Assert.Equal("ellipse", type);
            charGen.GetItemBaseProps(b.Overlays[2].ID, out var desc, out _);
            Assert.Contains(">dive1.mp4</text>", desc);
        }

        /// <summary>Runs the starts of the program in a working folder of their own.</summary>
        private static async Task InNewWorkingFolderAsync(Func<Task> run)
        {
            var start = Environment.CurrentDirectory;
            var folder = Directory.CreateTempSubdirectory();
            Environment.CurrentDirectory = folder.FullName;
            try
            {
                await run();
            }
            finally
            {
                Environment.CurrentDirectory = start;
                folder.Delete(true);
            }
        }

        [Fact]
        public Task ALayoutChangedAfterARestartIsStillThereAfterTheNext() => InNewWorkingFolderAsync(async () =>
        {
            var first = await StartAsync();
            (await AddAsync<TextVM>(first)).TextOverlay = "Dive 1";
            first.SaveSettings();
            var second = await StartAsync();
            ((TextVM)second.Overlays.Single()).TextOverlay = "Dive 2";
            second.SaveSettings();

            Assert.Equal("Dive 2", ((TextVM)(await StartAsync()).Overlays.Single()).TextOverlay);
        });

        [Fact]
        public Task TwoChannelsDataOverlaysKeepTheirOwnMatchersAcrossARestart() => InNewWorkingFolderAsync(async () =>
        {
            var channels = new[] { await StartAsync(1), await StartAsync(2) };
            var headers = new[] { "$DEPTH", "$HDG" };
            for (var i = 0; i < 2; i++)
                (await AddAsync<DataVM>(channels[i])).Matcher.HeaderToMatch = headers[i];
            foreach (var channel in channels)
                channel.SaveSettings();

            var restarted = new[] { await StartAsync(1), await StartAsync(2) };

            Assert.Equal(headers, restarted.Select(c => ((DataVM)c.Overlays.Single()).Matcher.HeaderToMatch));
        });

        /// <summary>
        /// A data overlay fed by a UDP data input as the program joins them, with the matcher's
        /// cells and format; gives what its item and text show once the item shows expected.
        /// </summary>
        private async Task<(string, string)> FeedDataOverlayAsync(string cells, string format, string expected, params string[] lines)
        {
            int port;
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            var udp = new SoldeNiaObservableUDP { Address = "127.0.0.1", Port = port };
            await udp.ConnectAsync();
            data.Add(udp);
            try
            {
                var (a, _) = Channel("A");
                (await AddAsync<DataVM>(a)).Selected = udp;
                a.Save(template);
                var (b, charGen) = Channel("B");
                await b.LoadAsync(template);
                var overlay = (DataVM)b.Overlays.Single();
                overlay.Matcher.HeaderToMatch = "$DEPTH";
                overlay.Matcher.CellsToMatch = cells;
                overlay.Matcher.Format = format;

                using var sender = new UdpClient();
                foreach (var line in lines)
                    await sender.SendAsync(Encoding.ASCII.GetBytes(line), line.Length, new IPEndPoint(IPAddress.Loopback, port));
                for (var i = 0; i < 100 && Text(charGen, overlay.ID) != expected; i++)
                    await Task.Delay(50);

                return (Text(charGen, overlay.ID), overlay.TextOverlay.TextOverlay);
            }
            finally
            {
                await udp.DisconnectAsync();
            }
        }

        [Fact]
        public async Task ADataOverlayShowsTheFieldItsCommunicatorsLineMatches()
        {
            Assert.Equal(("12.5", "12.5"), await FeedDataOverlayAsync("1", null, "12.5", "$HDG,90\n", "$DEPTH,12.5,m\n"));
        }

        [Fact]
        public async Task ALineCutShortIsPassedOverAndTheNextGoodLineIsShown()
        {
            Assert.Equal(("Depth 12.5 m", "Depth 12.5 m"), await FeedDataOverlayAsync("1,2", "Depth {0} {1}", "Depth 12.5 m", "$DEPTH\n", "$DEPTH,12.5,m\n"));
        }
    }
}
