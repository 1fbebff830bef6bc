using System;

namespace SymeBex.Communicators.Interfaces
{
    public interface IReceiver<T>
    {
        event EventHandler<T> Received;
    }
}
