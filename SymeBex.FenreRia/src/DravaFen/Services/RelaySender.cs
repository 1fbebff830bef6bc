/*
 * Sending here goes nowhere outward: SendAsync raises DataReceived on this same object with the
 * data's string form and finishes synchronously. ToString returns Sender, which may be null.
 */
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using System;
using System.Threading.Tasks;

namespace DravaFen.Services
{

  public  class RelaySender : ISenderReceiver<CommunicationData>
    {
        public event EventHandler<string> DataReceived;
        public string Sender { get; set; }

        public Task SendAsync(CommunicationData data)
        {
            DataReceived?.Invoke(this, data.ToString());
            return Task.CompletedTask;
        }

        public override string ToString()
        {
            return Sender;
        }
    }
}
