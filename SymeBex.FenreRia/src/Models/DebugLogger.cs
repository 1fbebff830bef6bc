/*
 * Same as ConsoleLogger: each LogAsync overload discards its arguments and returns a task that is
 * already complete.
 */
using SymeBex.Interfaces;
using System.IO;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Models
{
    public class DebugLogger : ILogger
    {
        public Task LogAsync(string data)
        {
            return Task.CompletedTask;
        }

        public Task LogAsync(string data, FileInfo file)
        {
            return Task.CompletedTask;
        }
    }
}
