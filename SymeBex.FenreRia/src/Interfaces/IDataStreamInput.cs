using SoldeNia.Standard.Enum;
using System;

namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// A stream input that carries data embedded in its video.
    /// </summary>
    public interface IDataStreamInput
    {
        event EventHandler Disconnected;

        int EmbeddedDataFrequency { get; }

        TransmissionTypes TransmissionType { get; }

        void SetName(string name);
    }
}
