using System;
using System.Collections.Generic;

namespace SymeBex.Interfaces
{
    public interface ILogDataContainer
    {
        event EventHandler<ILogData> LogAdded;

        event EventHandler<ILogData> LogChanged;

        IEnumerable<ILogData> LogDataContainer { get; }
    }
}
