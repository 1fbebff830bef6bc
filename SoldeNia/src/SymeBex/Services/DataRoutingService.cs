using System;
using System.Collections.Generic;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;

namespace SymeBex.Services
{
    /// <summary>
    /// Routes each data source to the input it was added with: every line the source receives is
    /// sent on to that input.
    /// </summary>
    public class DataRoutingService
    {
        private readonly Dictionary<ISenderReceiver<CommunicationData>, EventHandler<string>> routes = new();

        public void Add(ISenderReceiver<CommunicationData> source, ISenderReceiver<CommunicationData> input)
        {
            this.Remove(source);
            EventHandler<string> route = (_, data) => input?.SendAsync(new CommunicationData(data));
            source.DataReceived += route;
            this.routes[source] = route;
        }

        public void Remove(ISenderReceiver<CommunicationData> source)
        {
            if (this.routes.Remove(source, out var route))
            {
                source.DataReceived -= route;
            }
        }
    }
}
