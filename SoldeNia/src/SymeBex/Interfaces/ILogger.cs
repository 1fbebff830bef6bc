using System.IO;
using System.Threading.Tasks;

namespace SymeBex.Interfaces
{
    public interface ILogger
    {
        Task LogAsync(string data);

        Task LogAsync(string data, FileInfo file);
    }
}
