using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DravaFen.Features.Data;
using MPLATFORMLib;
using SoldeNia.Core.Desktop.Messaging;
using SymeBex.DVR.Features.Encoding;
using SymeBex.DVR.Models;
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

        [Fact]
        public async Task BlackBoxStartThatFailsIsReportedAsItsError()
        {
            var blackbox = new BlackboxService(new SoldeNiaWriter(new MWriterClass()), new[] { new StartedInput(new MLiveClass()) }, 1, new FolderWatcherService(), new DialogService());
            try
            {
                await blackbox.ApplySettingsAsync(new BlackboxService(1) { BlackBoxDirectory = new DirectoryInfo(Path.Combine(folder.FullName, "unplugged")) });

                Assert.StartsWith("Error: Cannot start recording", blackbox.Error);
            }
            finally
            {
                blackbox.IsBlackBoxEnabled = false;
            }
        }

        /// <summary>
        /// Settings applied while recording, and an input reported started twice while the encoder is still
        /// starting, each leave one recording running.
        /// </summary>
        [Fact]
        public async Task BlackBoxRestartedBySettingsOrInputsKeepsOneRecording()
        {
            var encoder = new WriterPerStart();
            var input = new StartedInput(new MLiveClass());
            var blackbox = new BlackboxService(encoder, new[] { input }, 1, new FolderWatcherService(), new DialogService());
            int Running() => encoder.Started.Count(t => t.GetState() == eMState.eMS_Running);
            try
            {
                await blackbox.ApplySettingsAsync(new BlackboxService(1) { BlackBoxDirectory = folder });
                await blackbox.ApplySettingsAsync(new BlackboxService(1) { BlackBoxDirectory = folder, GBLimit = 50 });

                Assert.Equal(2, encoder.Started.Count);
                Assert.Equal(1, Running());

                var slowStart = new TaskCompletionSource<bool>();
                encoder.Gate = slowStart.Task;
                input.RaiseStarted();
                input.RaiseStarted();
                slowStart.SetResult(true);
                for (var i = 0; i < 50 && encoder.Started.Count < 4; i++)
                {
                    await Task.Delay(100);
                }

                Assert.Equal(4, encoder.Started.Count);
                Assert.Equal(1, Running());
            }
            finally
            {
                blackbox.IsBlackBoxEnabled = false;
                foreach (var transport in encoder.Started)
                {
                    await transport.StopAsync();
                }
            }
        }

        /// <summary>
        /// Hands each recording a writer of its own, once Gate has completed.
        /// </summary>
        private class WriterPerStart : IEncoder
        {
            public List<ITransport> Started { get; } = new List<ITransport>();

            public Task Gate { get; set; } = Task.CompletedTask;

            public async Task<ITransport> StartAsync(Func<string> path, IMObject source)
            {
                await Gate;
                var transport = await new SoldeNiaWriter(new MWriterClass()).StartAsync(path, source);
                lock (Started)
                {
                    Started.Add(transport);
                }
                return transport;
            }

            public Task<ITransport> StartAsync(Func<string> path, IMObject source, string codec, string bitrate, Size resolution, int frameRate, string options) => StartAsync(path, source);
        }
    }
}
