using SoldeNia.Standard.Enum;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// An outgoing stream fed from a preview's plugins. Names of the form "soldenia:key" are kept by the stream
    /// itself (e.g. "soldenia:address"); other property names go to the underlying object.
    /// </summary>
    public interface ISoldeNiaStream
    {
        event EventHandler Connected;

        event EventHandler Disconnected;

        event EventHandler<string> Error;

        int BitRate { get; set; }

        string Encoder { get; set; }

        IEnumerable<string> Encoders { get; }

        int Latency { get; set; }

        TransmissionTypes TransmissionType { get; }

        void PropsGet(string propertyName, out string value);

        void PropsSet(string propertyName, string value);

        Task StartAsync(MPLATFORMLib.IMPlugins plugin);

        Task StopAsync();
    }
}
