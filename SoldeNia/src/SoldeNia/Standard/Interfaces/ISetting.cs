using System.Threading.Tasks;

namespace SoldeNia.Standard.Interfaces
{
    /// <summary>
    /// An object kept in the settings store: a saved copy is read back and handed to
    /// ApplySettingsAsync of the live instance.
    /// </summary>
    public interface ISetting
    {
        Task ApplySettingsAsync(object clone);
    }
}
