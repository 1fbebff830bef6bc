using System.Collections.Generic;
using System.Threading.Tasks;

namespace SoldeNia.Inspector.WPF.UI.Interfaces
{
    /// <summary>
    /// Folders of the machine the inspection is recorded on, reached by path.
    /// </summary>
    public interface IDirectoryService
    {
        /// <summary>
        /// Names of the drives, in their root form.
        /// </summary>
        Task<IEnumerable<string>> GetAllDrives();
        /// <summary>
        /// Names (not full paths) of the folders directly under the given path.
        /// </summary>
        Task<IEnumerable<string>> GetDirectoriesAsync(string path);
        Task CreateDirectoryAsync(string path);
    }
}
