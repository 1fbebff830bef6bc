using SoldeNia.Standard.Enum;
using System;
using System.Drawing;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// A network or file input opened from an address, reporting its connection and resolution changes.
    /// </summary>
    public interface IStreamInput
    {
        event EventHandler Connected;

        event EventHandler Disconnected;

        event EventHandler HardReset;

        event EventHandler<bool?> IsStartedChanged;

        event EventHandler<Size> ResolutionChanged;

        bool HasSignal { get; }

        bool? IsStarted { get; }

        TransmissionTypes TransmissionType { get; }

        string GetAddress();

        MPLATFORMLib.MFrame GetFrame();

        MPLATFORMLib.IMObject GetMObject();

        string GetName();

        Size GetResolution();

        void LockResolution(Size resolution);

        Task StartAsync();

        Task StartAsync(string address);

        Task StopAsync();
    }
}
