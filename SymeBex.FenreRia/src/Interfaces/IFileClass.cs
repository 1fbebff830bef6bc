using System.Threading.Tasks;

namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// A media file or stream URL played as an input.
    /// </summary>
    public interface IFileClass
    {
        double GetBuffer();

        Task StartAsync(string address, string properties, double fps = 0);
    }
}
