using MPLATFORMLib;
using System;
using System.Drawing;
using System.Threading.Tasks;

namespace SymeBex.DVR.Models
{
    /// <summary>
    /// Starts recording a source object into the file the path function names, and hands back the
    /// transport that controls the running recording.
    /// </summary>
    public interface IEncoder
    {
        /// <summary>
        /// The encoder picks the codec, bitrate, size and rate itself.
        /// </summary>
        Task<ITransport> StartAsync(Func<string> path, IMObject source);

        /// <summary>
        /// An empty resolution or a frame rate of 0 keeps the source's; options are extra writer
        /// settings.
        /// </summary>
        Task<ITransport> StartAsync(Func<string> path, IMObject source, string codec, string bitrate, Size resolution, int frameRate, string options);
    }
}
