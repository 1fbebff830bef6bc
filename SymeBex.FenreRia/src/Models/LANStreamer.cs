/*
 * Sends a source object out through a writer. Start names the writer with the target address and
 * an RTMP H.264 configuration that carries the bitrate, then starts it on Source after a short
 * pause. StopStreaming closes the writer.
 */
using MPLATFORMLib;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Models
{
    public class LANStreamer : Interfaces.IStreamer
    {
        private readonly MWriterClass writer;

        public LANStreamer(MWriterClass writer)
        {
            this.writer = writer;
        }
        public event EventHandler<bool?> IsStartedChanged;

        public int Bitrate { get; set; }

        public bool? IsStarted => null;

        public IMPlugins Source { get; set; }

        public IEnumerable<string> Encoders { get; } = new List<string> { "vp9", "gpu_h264", "h264" };

        public void SetEncoder(string encoder)
        {
        }

        public void SetLoginTimeout(TimeSpan timeout)
        {
        }

        public async void Start(string address)
        {
            // Bitrate is inserted with a K suffix, so 2500 yields video::bitrate='2500K'; Bitrate
            // and Source must be set before Start is called.
            writer.WriterNameSet(address, "format='rtmp_h264' no_buffer='true' video::codec='h264' audio::codec='mp3' video::bitrate='" + Bitrate.ToString()+"K'");
            await Task.Delay(100);
            writer.ObjectStart(Source);
        }

        public void StopStreaming()
        {
            writer.ObjectClose();
        }
    }
}
