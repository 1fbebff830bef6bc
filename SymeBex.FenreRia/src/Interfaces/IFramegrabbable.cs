using System.Threading.Tasks;

namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// Saves the current frame to a file; false when no frame could be saved.
    /// </summary>
    public interface IFramegrabbable
    {
        Task<bool> TakeFramegrabAsync(string path);
    }
}
