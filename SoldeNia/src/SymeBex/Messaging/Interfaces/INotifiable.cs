using SymeBex.Messaging.Models;

namespace SymeBex.Messaging.Interfaces
{
    public interface INotifiable
    {
        void ReceiveNotification(object sender, NotifyEventArgs e);
    }
}
