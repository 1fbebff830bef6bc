using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
namespace DravaFen.Features.SettingsWindow;
/// <summary>
/// Holds whether the settings panel is shown; views bind to IsVisible and raise ShowSettingsCmd
/// with the wanted state.
/// </summary>
public class SettingsWindowService : ObservableObject
{
    private bool isVisible;
    private RelayCommand<bool> showSettingsCmd;
    public bool IsVisible
    {
        get => isVisible;
        set => Set(ref isVisible, value);
    }
    /// <summary>
    /// Created on first use and then reused. The bool argument is copied straight into IsVisible,
    /// so true shows the panel and false hides it.
    /// </summary>
    public RelayCommand<bool> ShowSettingsCmd => showSettingsCmd ??= new(e => IsVisible = e);
}
