using System;
using System.Collections.Generic;

namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// Streams a source to an address on the local network.
    /// </summary>
    public interface IStreamer
    {
        event EventHandler<bool?> IsStartedChanged;

        int Bitrate { get; set; }

        IEnumerable<string> Encoders { get; }

        bool? IsStarted { get; }

        MPLATFORMLib.IMPlugins Source { get; set; }

        void SetEncoder(string encoder);

        void SetLoginTimeout(TimeSpan timeout);

        void Start(string address);

        void StopStreaming();
    }
}
