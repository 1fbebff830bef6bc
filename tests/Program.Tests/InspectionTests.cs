using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DravaFen.Features.Inspector;
using DravaFen.Features.Output;
using DravaFen.Services;
using MPLATFORMLib;
using Newtonsoft.Json;
using SoldeNia.Standard.Inspections.ViewModels;
using SymeBex.DVR.Features.Encoding;
using SymeBex.DVR.Models;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.ViewModels;
using SymeBex.Interfaces;
using Xunit;

namespace Program.Tests
{
    public class InspectionTests : IDisposable
    {
        private readonly DirectoryInfo root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));

        public void Dispose() => root.Delete(true);



        private InspectionRecordingService NewRecording()
        {
            var logger = new FileLoggingService(new FileInfo(Path.Combine(root.FullName, "app.log")), true);
            return new InspectionRecordingService(
                Array.Empty<(IEncoder, SoldeNiaPreview, Action<string>)>(),
                Array.Empty<(IEncoder, SoldeNiaPreview)>(),
                new InspectionDataLoggingService(logger),
                null,
                logger,
                logger,
                TimeSpan.Zero);
        }

        private InspectorService NewInspector() =>
            new InspectorService(1, new MultiFramegrabService(Array.Empty<IInspectionFramegrabService>()), Array.Empty<(PreviewVM, InspectorSRTOutput)>(), null, NewRecording());

        [Fact]
        public async Task FrameGrabWritesItsStillIntoTheChosenFolderUnderTheChannelsName()
        {
            var camera = new MLiveClass();
            var props = new M_VID_PROPS { nWidth = 16, nHeight = 8 };
            camera.FormatVideoSet(eMFormatType.eMFT_Input, ref props);
            // PreviewVM builds a WPF image in its constructor; here it is shown a started input
            // directly, as its IsStartedChanged handler would.
            var preview = (PreviewVM)RuntimeHelpers.GetUninitializedObject(typeof(PreviewVM));
            GC.SuppressFinalize(preview);
            typeof(PreviewVM).GetField("previewObject", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(preview, new StartedInput(camera));
            var still = new FrameGrabService(1, preview, new InlineDispatcher()) { Filename = "${channel}-still" };
            var taken = false;
            still.FrameGrabTaken += (s, e) => taken = true;
            var stills = new MultiFramegrabService(new IInspectionFramegrabService[] { still });

            stills.SetDirectory(root);
            await stills.TakeFramegrabAsync();

            Assert.True(taken);
            Assert.True(File.Exists(Path.Combine(root.FullName, "channel1-still.png")));
        }

        [Fact]
        public async Task EventCreatedAndTakenIsReadBackWhenTheInspectionIsOpenedAgain()
        {
            var inspection = Path.Combine(root.FullName, "dive1");
            var first = NewInspector();
            await first.SetDirectoryAsync(inspection);
            await first.CreateEventAsync("Anode");
            await first.TakeEventAsync("Anode");

            var again = NewInspector();
            string[] loaded = null;
            again.EventsLoaded += (s, e) => loaded = e.ToArray();
            await again.SetDirectoryAsync(inspection);

            Assert.Equal(new[] { "Anode" }, loaded);
            Assert.EndsWith(" Anode", File.ReadAllLines(Path.Combine(inspection, "events.log")).Single());
        }

        [Fact]
        public async Task PreviousInspectionsStayTheSubfoldersOfTheInspectionFolderWhenOneIsOpened()
        {
            var service = NewInspector();
            Assert.Empty(service.PreviousInspections);

            root.CreateSubdirectory("dive1").CreateSubdirectory("video");
            root.CreateSubdirectory("dive2");
            File.WriteAllText(Path.Combine(root.FullName, "notes.txt"), "");
            service.InspectionDirectory = root.FullName;
            await service.SetDirectoryAsync(Path.Combine(root.FullName, "dive1"));

            Assert.Equal(new[] { "dive1", "dive2" }, service.PreviousInspections.Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public async Task InspectionRecordedWithTwoEventsWritesItsLogsAndTheLinesReceivedMeanwhile()
        {
            // Joined as ViewModelLocator.Init joins them: one file logger, the data log fed by the data inputs' lines.
            var logger = new FileLoggingService(new FileInfo(Path.Combine(root.FullName, "inspection.log")), true);
            var dataLog = new InspectionDataLoggingService(logger);
            var recording = new InspectionRecordingService(
                Array.Empty<(IEncoder, SoldeNiaPreview, Action<string>)>(), Array.Empty<(IEncoder, SoldeNiaPreview)>(), dataLog, null, logger, logger, TimeSpan.Zero);
            var inspector = new InspectorService(1, new MultiFramegrabService(Array.Empty<IInspectionFramegrabService>()), Array.Empty<(PreviewVM, InspectorSRTOutput)>(), null, recording);
            var inspection = Path.Combine(root.FullName, "dive1");
            await inspector.SetDirectoryAsync(inspection);

            dataLog.DataReceived(null, "before");
            await recording.StartAsync();
            await inspector.TakeEventAsync("Anode");
            dataLog.DataReceived(null, "$GPGGA,1");
            await inspector.TakeEventAsync("Crack");
            await recording.StopAsync();
            dataLog.DataReceived(null, "after");

            Assert.Equal(new[] { "Anode", "Crack" }, File.ReadAllLines(Path.Combine(inspection, "events.log")).Select(l => l.Split(' ').Last()));
            Assert.Contains("Inspection recording stopped", File.ReadAllText(Path.Combine(inspection, "operations.log")));
            var file = Path.Combine(inspection, "data.json");
            for (var i = 0; i < 50 && !(File.Exists(file) && File.ReadAllText(file).Contains("$GPGGA,1")); i++)
            {
                await Task.Delay(100);
            }
            var line = File.ReadAllLines(file).Single();
            Assert.Equal("$GPGGA,1", JsonConvert.DeserializeAnonymousType(line, new { Data = "" }).Data);
        }

        /// <summary>
        /// The gallery takes an inspection's thumbnail from a video in its "video" subfolder.
        /// </summary>
        [Fact]
        public async Task InspectionRecordingAndClipAreWrittenIntoTheInspectionsVideoFolder()
        {
            var preview = new SoldeNiaPreview(1);
            preview.ObjectStart(new MLiveClass());
            var logger = new FileLoggingService(new FileInfo(Path.Combine(root.FullName, "app.log")), true);
            var recording = new InspectionRecordingService(
                new[] { ((IEncoder)new SoldeNiaWriter(new MWriterClass()), preview, (Action<string>)null) },
                new[] { ((IEncoder)new SoldeNiaWriter(new MWriterClass()), preview) },
                new InspectionDataLoggingService(logger), null, logger, logger, TimeSpan.Zero);
            recording.SetDirectory(Path.Combine(root.FullName, "dive1"));

            await recording.StartAsync();
            await recording.StartClipAsync();
            await recording.StopAsync();

            var videos = Directory.GetFiles(Path.Combine(root.FullName, "dive1", "video")).Select(Path.GetFileName).OrderBy(n => n.Length);
            Assert.Collection(videos, v => Assert.EndsWith("-channel1.mp4", v), v => Assert.EndsWith("-channel1-clip.mp4", v));
        }

        /// <summary>
        /// The gallery (RecentInspectionsService) lists what InspectionOpening hands it; the service itself sets a WPF
        /// thumbnail in its own body and can't be built headless.
        /// </summary>
        [Fact]
        public async Task OpenedInspectionIsHandedToTheGallery()
        {
            var inspector = NewInspector();
            var wizard = new InspectionWizardVM();
            DirectoryInfo opened = null;
            wizard.InspectionOpening += (s, e) => opened = e;
            inspector.EventsLoaded += (s, e) => wizard.OpenInspection(new DirectoryInfo(inspector.CurrentInspection));

            await inspector.SetDirectoryAsync(Path.Combine(root.FullName, "dive1"));

            Assert.Equal(Path.Combine(root.FullName, "dive1"), opened.FullName);
        }
    }
}
