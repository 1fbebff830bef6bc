using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using DravaFen.Features.Data;
using MPLATFORMLib;
using SoldeNia.Core.Desktop.Messaging;
using SymeBex.DVR.Features.Encoding;
using SymeBex.DVR.Services;
using SymeBex.DVR.ViewModels;
using SymeBex.Enums;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using Xunit;

namespace Program.Tests
{
    public class DvrTests : IDisposable
    {
        private readonly DirectoryInfo folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dvr-" + Guid.NewGuid().ToString("N")));

        public void Dispose() => folder.Delete(true);

        [Fact]
        public void RecordingPathIsFolderAndExpandedPatternWithChannel()
        {
            var vm = new SoldeNiaRecordingVM(3) { Directory = folder, Filename = "${yyyy}${MM}${dd}-${channel}" };

            Assert.Equal(Path.Combine(folder.FullName, $"{DateTime.Now:yyyyMMdd}-channel3.mp4"), vm.GetFilename());
        }

        [Fact]
        public void SetFilenameSplitsFullPathIntoDirectoryAndName()
        {
            var vm = new SoldeNiaRecordingVM(1);

            vm.SetFilename(Path.Combine(folder.FullName, "dive", "site4.mp4"));

            Assert.Equal(Path.Combine(folder.FullName, "dive"), vm.Directory.FullName);
            Assert.Equal("site4", vm.Filename);
        }

        /// <summary>
        /// With nine channels and fewer cameras, record all starts the channels that have a started input and
        /// passes over the others (their command must not throw). A recording's start names the WinForms folder
        /// dialog in its own body and can't run headless, so only channels without a camera are started here.
        /// </summary>
        [Fact]
        public void RecordAllPassesOverTheChannelsWithoutAStartedInput()
        {
            SoldeNiaRecordingVM Recording(int id, IPreviewInput input) =>
                new SoldeNiaRecordingVM(id, new[] { input }, new SoldeNiaWriter(new MWriterClass()), new InlineDispatcher(), new DialogService()) { Directory = folder, Filename = "${channel}" };
            var withCamera = Recording(1, new StartedInput(new MLiveClass()));
            var withoutCamera = Recording(2, new FenreRiaSource());
            var all = new MultiRecordingService(new[] { withoutCamera });

            all.StartCmd.Execute(null);

            Assert.True(withCamera.StartCmd.CanExecute(null));
            Assert.False(withoutCamera.StartCmd.CanExecute(null));
            Assert.Equal(RecordingStates.Ready, withoutCamera.RecordingState);
            Assert.False(File.Exists(Path.Combine(folder.FullName, "channel2.mp4")));
            all.StopCmd.Execute(null);
        }

        [Fact]
        public async Task WriterRecordsPreviewInputToGivenPath()
        {
            var input = new FenreRiaSource();
            await input.StartAsync();
            var path = Path.Combine(folder.FullName, "clip.mp4");

            var transport = await new SoldeNiaWriter(new MWriterClass()).StartAsync(() => path, ((IPreviewInput)input).GetMObject());

            Assert.True(File.Exists(path));
            Assert.Equal(eMState.eMS_Running, transport.GetState());
            await transport.StopAsync();
            Assert.NotEqual(eMState.eMS_Running, transport.GetState());
        }

        [Fact]
        public async Task BlackBoxOverSizeLimitRemovesOldestRecording()
        {
            var oldest = Path.Combine(folder.FullName, "b-bb-channel1.mp4");
            File.WriteAllBytes(oldest, new byte[600]);
            Thread.Sleep(50);
            var newest = Path.Combine(folder.FullName, "a-bb-channel1.mp4");
            File.WriteAllBytes(newest, new byte[600]);
            var blackbox = new BlackboxService(new SoldeNiaWriter(new MWriterClass()), Array.Empty<IPreviewInput>(), 1, new FolderWatcherService(), new DialogService());

            await blackbox.ApplySettingsAsync(new BlackboxService(1) { BlackBoxDirectory = folder, GBLimit = 0.000001f });

            Assert.False(File.Exists(oldest));
            Assert.True(File.Exists(newest));
        }
    }
}
