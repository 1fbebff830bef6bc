using System;
using System.Threading.Tasks;

namespace SymeBex.Interfaces
{
    /// <summary>
    /// Picks the wanted part out of a line of data; ParseAsync reports it through MatchUpdated.
    /// </summary>
    public interface IMatcher
    {
        event EventHandler<string> MatchUpdated;

        string Parse(string data);

        Task ParseAsync(string data);
    }
}
