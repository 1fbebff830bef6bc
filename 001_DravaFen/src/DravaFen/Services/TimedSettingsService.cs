using SoldeNia.Core.Desktop.Services;
using SoldeNia.Standard.Interfaces;
using System;
using System.Timers;

namespace DravaFen.Services;

public partial class TimedSettingsService
{
    private readonly ICRUD settingsCrud;
    private SettingsService settings;

    public event EventHandler SettingsLoaded;

    /// <summary>
    /// System.Timers raises Elapsed on a thread-pool thread unless a SynchronizingObject is set, so
    /// Save can run off the UI thread.
    /// </summary>
    private void SaveTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
        Save();
    }
}
