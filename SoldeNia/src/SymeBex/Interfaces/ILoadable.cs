using System.Threading.Tasks;

namespace SymeBex.Interfaces
{
    public interface ILoadable
    {
        Task LoadSettingsAsync();

        Task LoadSettingsAsync(string path);

        void SaveSettings();
    }
}
