using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SoldeNia.Inspector.WPF.UI.Interfaces
{
    /// <summary>
    /// The named events of an inspection: the list of them, and the taking of one.
    /// </summary>
    public interface IEventsService
    {
        /// <summary>
        /// Raised with the whole list of events when they are loaded.
        /// </summary>
        event EventHandler<IEnumerable<string>> EventsLoaded;
        Task CreateEventAsync(string name);
        Task TakeEventAsync(string name);
    }
}
