using SymeBex.Messaging.Models;
using System;

namespace SymeBex.Messaging.Interfaces
{
    public interface INotifier
    {
        event EventHandler<NotifyEventArgs> Notify;
    }
}
