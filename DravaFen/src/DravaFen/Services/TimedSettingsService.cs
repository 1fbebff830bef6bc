using SoldeNia.Core.Desktop.Services;
using SoldeNia.Standard.Interfaces;
using System;
using System.Threading.Tasks;
using System.Timers;

namespace DravaFen.Services;

public partial class TimedSettingsService
{
    private readonly ICRUD settingsCrud;
    private SettingsService settings;
    private readonly Timer saveTimer;

    public event EventHandler SettingsLoaded;

    /// <summary>
    /// Saves every added setting into the store each interval once the saved ones are loaded.
    /// </summary>
    public TimedSettingsService(ICRUD settingsCrud, TimeSpan interval)
    {
        this.settingsCrud = settingsCrud;
        settings = new SettingsService(settingsCrud);
        saveTimer = new Timer(interval.TotalMilliseconds);
        saveTimer.Elapsed += SaveTimer_Elapsed;
    }

    public void Add(ISetting setting)
    {
        settings.Add(setting);
    }

    /// <summary>
    /// Hands every added setting its saved copy, then starts the timed save.
    /// </summary>
    public async Task LoadAsync()
    {
        await settings.ApplySavedAsync();
        SettingsLoaded?.Invoke(this, EventArgs.Empty);
        saveTimer.Start();
    }

    public void Save()
    {
        settings.Save();
    }

    /// <summary>
    /// System.Timers raises Elapsed on a thread-pool thread unless a SynchronizingObject is set, so
    /// Save can run off the UI thread.
    /// </summary>
    private void SaveTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
        Save();
    }
}
