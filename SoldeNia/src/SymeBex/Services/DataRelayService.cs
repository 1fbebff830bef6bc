using System;
using System.Collections.Generic;
using SoldeNia.Standard.Interfaces;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;

namespace SymeBex.Services
{
    /// <summary>
    /// Gathers the data sources added to it and relays every line any of them receives through
    /// its own DataReceived, with the source as sender.
    /// </summary>
    public class DataRelayService : IContainer<ISenderReceiver<CommunicationData>>
    {
        private readonly List<ISenderReceiver<CommunicationData>> sources = new();

        public event EventHandler<string> DataReceived;

        public void Add(ISenderReceiver<CommunicationData> item)
        {
            this.sources.Add(item);
            item.DataReceived += this.Source_DataReceived;
        }

        public void Remove(ISenderReceiver<CommunicationData> item)
        {
            if (this.sources.Remove(item))
            {
                item.DataReceived -= this.Source_DataReceived;
            }
        }

        private void Source_DataReceived(object sender, string e)
        {
            this.DataReceived?.Invoke(sender, e);
        }
    }
}
