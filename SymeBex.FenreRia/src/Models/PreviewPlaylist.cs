/*
 * Turns a playlist object into a preview input that hands itself out as its own media object.
 * StartAsync and StopAsync start or stop playback on a thread-pool thread and then set IsStarted.
 * IsStartedChanged is raised on that thread, and only when the value changes; IsStarted is null
 * until the first call.
 */
using MPLATFORMLib;
using System;
using System.Drawing;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Models
{
    public class PreviewPlaylist : MPlaylistClass, Interfaces.IPreviewInput
    {
        private bool? isStarted;

        public event EventHandler<bool?> IsStartedChanged;

        public bool? IsStarted
        {
            get => isStarted;
            private set
            {
                if (isStarted != value)
                {
                    isStarted = value;
                    IsStartedChanged?.Invoke(this, value);
                }
            }
        }

        public IMObject GetMObject()
        {
            return this;
        }

        public Size GetResolution()
        {
            // The size comes from the device format, so it reflects whatever format is currently
            // set on this playlist.
            FormatVideoGet(eMFormatType.FORMAT_VIDEO_DEVICE, out M_VID_PROPS props, out _, out _);
            return new Size(props.nWidth, props.nHeight);
        }

        public Task StartAsync()
        {
            return Task.Run(() =>
            {
                FilePlayStart();
                IsStarted = true;
            });
        }

        public Task StopAsync()
        {
            return Task.Run(() =>
            {
                FilePlayStop(0);
                IsStarted = false;
            });
        }
    }
}
