using MPLATFORMLib;
using System;
using System.Threading.Tasks;

namespace SymeBex.DVR.Models
{
    /// <summary>
    /// A running recording, as handed back by IEncoder.StartAsync.
    /// </summary>
    public interface ITransport
    {
        event EventHandler DiskFull;

        event EventHandler<TimeSpan> RecordingDurationChanged;

        /// <summary>
        /// Raised with the writer's reason when the recording stops by itself.
        /// </summary>
        event EventHandler<string> TransportAborted;

        string Codec { get; }

        /// <summary>
        /// The file being written.
        /// </summary>
        string Path { get; }

        eMState GetState();

        /// <summary>
        /// Continues the recording in a new file named by the path function.
        /// </summary>
        void SetPath(Func<string> path);

        Task StopAsync();
    }
}
