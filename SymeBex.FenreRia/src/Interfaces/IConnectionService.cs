using System;

namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// A connection whose state changes are announced with the new state.
    /// </summary>
    public interface IConnectionService
    {
        event EventHandler<bool> IsConnectedChanged;

        bool IsConnected { get; }
    }
}
