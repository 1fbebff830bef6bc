using SoldeNia.Core.Desktop.IOC;
using SymeBex.Overlay.ViewModels;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;

namespace DravaFen.Factories;

public static class OverlayVMFactory
{
    /// <summary>
    /// Builds a channel's overlay view model through the IOC under the channel's key, over its own
    /// settings document, which the IOC also hands out as that channel's ISettingsService.
    /// </summary>
    public static SoldeNiaOverlayVM Create(SimpleIoc ioc, string key, string settingsFile, params object[] parameters)
    {
        var holder = new SettingsHolder { oSettings = new SubCXDoc(settingsFile, false) };
        ioc.Register<ISettingsService>(holder.GetSettingsService, key);
        return (SoldeNiaOverlayVM)ioc.CreateInstance(key, typeof(SoldeNiaOverlayVM), parameters);
    }

    private sealed class SettingsHolder
    {
        /// <summary>
        /// Returned directly as the settings service, so the stored document must be an
        /// ISettingsService.
        /// </summary>
        public SubCXDoc oSettings;

        internal ISettingsService GetSettingsService()
        {
            return oSettings;
        }
    }
}
