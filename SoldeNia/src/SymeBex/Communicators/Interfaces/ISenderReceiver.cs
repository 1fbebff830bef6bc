using System;
using System.Threading.Tasks;

namespace SymeBex.Communicators.Interfaces
{
    /// <summary>
    /// A data source or sink: raises DataReceived with each piece of text it receives and sends
    /// data on with SendAsync. ToString gives the name shown in lists and used as the save key.
    /// </summary>
    public interface ISenderReceiver<T>
    {
        event EventHandler<string> DataReceived;

        Task SendAsync(T data);
    }
}
