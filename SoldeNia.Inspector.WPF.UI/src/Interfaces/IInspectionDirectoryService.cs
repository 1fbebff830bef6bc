using System.Threading.Tasks;

namespace SoldeNia.Inspector.WPF.UI.Interfaces
{
    /// <summary>
    /// Takes the folder the inspection is recorded into.
    /// </summary>
    public interface IInspectionDirectoryService
    {
        Task SetDirectoryAsync(string directory);
    }
}
