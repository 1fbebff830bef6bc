using SymeBex.Settings;
using SymeBex.Settings.Interfaces;

namespace DravaFen.Factories;

public static class OverlayVMFactory
{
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
