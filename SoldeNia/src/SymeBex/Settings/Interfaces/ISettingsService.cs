using System.Collections.Generic;

namespace SymeBex.Settings.Interfaces
{
    /// <summary>
    /// Values saved under keys in a settings file; a '\' in a key nests it under the part before.
    /// </summary>
    public interface ISettingsService
    {
        void Open(string path, bool clear);

        void Update(string key, object value);

        bool TryLoad<T>(string key, out T value);

        IEnumerable<SettingsItem> LoadAll(string parent);
    }
}
