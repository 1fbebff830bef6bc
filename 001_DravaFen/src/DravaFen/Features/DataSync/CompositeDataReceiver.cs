using DravaFen.Models;
using DravaFen.Serialization;

using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;

using System;
using System.Reflection;

namespace DravaFen.Features.DataSync
{
    [Obfuscation(Exclude =true)]
    public class CompositeDataReceiver : ISenderReceiver<CommunicationData>
    {
        /// <summary>
        /// The last text received, kept so that the same data is not raised twice.
        /// </summary>
        private string? lastReceived;

        /// <summary>
        /// Display name of this data source in lists.
        /// </summary>
        public override string ToString() => "Presentation Data";

        public event EventHandler<string>? DataReceived;
    }
}
