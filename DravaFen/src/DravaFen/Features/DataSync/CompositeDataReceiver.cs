/*
 * Turns data sent to it into text events: each CommunicationData goes out through DataReceived as
 * its ToString text, and a send whose text equals the previous one is dropped.
 */
using DravaFen.Models;

using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;

using System;
using System.Reflection;
using System.Threading.Tasks;

namespace DravaFen.Features.DataSync
{
    [Obfuscation(Exclude =true)]
    public class CompositeDataReceiver : ISenderReceiver<CommunicationData>
    {
        /// <summary>
        /// Starts null, so the first send is raised whenever its text is not null.
        /// </summary>
        private string? lastReceived;

        public override string ToString() => "Presentation Data";

        public event EventHandler<string>? DataReceived;

        /// <summary>
        /// Data sent in is raised through DataReceived unless it repeats the last text.
        /// </summary>
        public Task SendAsync(CommunicationData data)
        {
            var text = data.ToString();
            if (text != lastReceived)
            {
                lastReceived = text;
                DataReceived?.Invoke(this, text);
            }

            return Task.CompletedTask;
        }
    }
}
