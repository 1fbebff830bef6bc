using System.IO;
using DravaFen.MediaCaptureWizard;
using DravaFen.Services;
using SoldeNia.Core.Desktop.Messaging;
using SymeBex.DVR.ViewModels;
using Xunit;

namespace Program.Tests
{
    public class MediaCaptureTests
    {
        [Fact]
        public void MediaCaptureSettingsReachTheChannelsStillAndRecordingNames()
        {
            var frameGrab = new FrameGrabService(1);
            var recording = new SoldeNiaRecordingVM(1);
            var mediaCapture = new MediaCaptureService(1, new DialogService()) { FrameGrabService = frameGrab, SoldeNiaRecordingVM = recording };
            var folder = Path.Combine(Path.GetTempPath(), "media");

            mediaCapture.MediaCaptureDirectory = folder;
            mediaCapture.MediaFilename = "dive";

            Assert.Equal(folder, frameGrab.Directory.FullName);
            Assert.Equal(folder, recording.Directory.FullName);
            Assert.Equal("dive", frameGrab.Filename);
            Assert.Equal("dive", recording.Filename);
        }
    }
}
