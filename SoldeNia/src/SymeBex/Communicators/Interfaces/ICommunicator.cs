using System;
using System.Threading.Tasks;
using SymeBex.Communicators.DataTypes;

namespace SymeBex.Communicators.Interfaces
{
    /// <summary>
    /// A data source over a connection (serial port, TCP, UDP) that can be connected and
    /// disconnected.
    /// </summary>
    public interface ICommunicator : ISenderReceiver<CommunicationData>
    {
        bool IsConnected { get; }

        event EventHandler<bool> IsConnectedChanged;

        Task ConnectAsync();

        Task DisconnectAsync();
    }
}
