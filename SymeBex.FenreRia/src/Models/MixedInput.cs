/*
 * Combines a video preview input and an optional audio source in one mixer object, which other
 * code reads through GetMObject. StartAsync starts the video input if needed, copies its video
 * format to the mixer, fixes the audio format, adds the video and, when it is running, the audio
 * as streams with one element each, and starts playback. StopAsync stops the video input and
 * closes the mixer if it was mixing. The class follows the video input's state, so it mixes and
 * unmixes with it, and isStartingVideo tells its own start apart.
 */
using MPLATFORMLib;
using System;
using System.Drawing;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Models
{
    public class MixedInput : Interfaces.IPreviewInput
    {
        private readonly FenreRiaSource audioInput;
        private readonly Interfaces.IPreviewInput videoInput;
        /// <summary>
        /// The same mixer instance is reused across every start and stop of this object.
        /// </summary>
        private MMixerClass mixer = new MMixerClass();
        private bool? isStarted;
        private bool isMixed;
        private bool isStartingVideo;

        public MixedInput(FenreRiaSource audioInput, Interfaces.IPreviewInput videoInput)
        {
            this.audioInput = audioInput;
            this.videoInput = videoInput;
            videoInput.IsStartedChanged += VideoInput_IsStartedChanged;
        }

        public event EventHandler<bool?> IsStartedChanged;

        public bool? IsStarted
        {
            get => isStarted;
            set
            {
                if (isStarted == value) return;
                isStarted = value;
                IsStartedChanged?.Invoke(this, isStarted);
            }
        }

        public IMObject GetMObject() => mixer;

        public Size GetResolution() => videoInput.GetResolution();

        public async Task StartAsync()
        {
            if (videoInput.IsStarted != true)
            {
                // Stays true only while the video input's start is awaited; the finally block
                // clears it even when that start throws.
                isStartingVideo = true;
                try
                {
                    await videoInput.StartAsync();
                }
                finally
                {
                    isStartingVideo = false;
                }
            }

            // An all-default format, used only to detect that a read returned nothing.
            M_VID_PROPS vprop = new M_VID_PROPS();

            //Delay needed to avoid exceptions
            await Task.Delay(1000);

            (videoInput as IMFormat).FormatVideoGet(eMFormatType.FORMAT_VIDEO_BUFFER, out var props, out _, out _);

            (videoInput as IMFormat).FormatVideoGet(eMFormatType.FORMAT_VIDEO_INPUT, out props, out _, out _);
            (videoInput as IMFormat).FormatVideoGet(eMFormatType.FORMAT_VIDEO_SOURCE, out props, out _, out _);
            (videoInput as IMFormat).FormatVideoGet(eMFormatType.FORMAT_VIDEO_DEVICE, out props, out _, out _);

            // Each read above overwrites props, so only the device read decides what reaches this
            // check; if it came back default, the buffer format and then the source format are
            // tried.
            if (props.Equals(vprop))
                (videoInput as IMFormat).FormatVideoGet(eMFormatType.FORMAT_VIDEO_BUFFER, out props, out _, out _);

            if (props.Equals(vprop))
                (videoInput as IMFormat).FormatVideoGet(eMFormatType.FORMAT_VIDEO_SOURCE, out props, out _, out _);

            // The mixer's audio is fixed at 2 channels, 16-bit samples and 48000 Hz, whatever the
            // inputs carry.
            var aprops = new M_AUD_PROPS
            {
                nChannels = 2,
                nBitsPerSample = 16,
                nSamplesPerSec = 48000
            };

            mixer.FormatVideoSet(eMFormatType.FORMAT_VIDEO_DEVICE, ref props);
            mixer.FormatAudioSet(eMFormatType.FORMAT_AUDIO_DEVICE, ref aprops);
            mixer.ObjectStart(null);

            // The first element of the mixer is where the stream elements below are added.
            mixer.ElementsGetByIndex(0, out MElement element);
            mixer.StreamsAdd("videoStream", videoInput.GetMObject(), "live_src", "", out MItem item, 0);

            // The audio source is mixed only if it is already running at this point; starting it
            // later does not add it until the next StartAsync.
            if (audioInput.IsStarted == true)
            {
                mixer.StreamsAdd("audioStream", audioInput, "", "", out item, 0);
                ((IMElements)element).ElementsAdd("", "video", "stream_id='audioStream' x=2 show=1 audio_gain=0", out MElement audioElement, 0);
            }

            ((IMElements)element).ElementsAdd("", "video", "stream_id='videoStream' h=1 w=1 x=0 y=0 show=1 audio_gain=-100", out MElement videoElement, 0);

            // The video element added just above fills the frame (w and h of 1 at 0,0) at audio
            // gain -100. isMixed tells StopAsync there is a playing mixer to close, and IsStarted
            // is raised last, once the mixer is running.
            mixer.FilePlayStart();
            isMixed = true;

            IsStarted = true;
        }

        public async Task StopAsync()
        {
            if (videoInput.IsStarted == true)
                await videoInput.StopAsync();

            // Skipped when StartAsync never reached playback, so the mixer is left alone;
            // IsStarted still ends false.
            if (isMixed)
            {
                mixer.FilePlayStop(0);
                mixer.ObjectClose();
            }
            isMixed = false;
            IsStarted = false;
        }


        /// <summary>
        /// Follows the video input, so the mix starts and stops with it; a null state is ignored,
        /// and so is the start that StartAsync itself gives the video input.
        /// </summary>
        private void VideoInput_IsStartedChanged(object sender, bool? e)
        {
            if (e == true && !isStartingVideo)
                StartAsync();
            else
            if (e == false)
                StopAsync();
        }
    }
}
