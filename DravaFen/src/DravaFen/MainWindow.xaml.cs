/*
 * Handles the window's maximize, restore, minimize and close commands through SystemCommands,
 * sizes the settings panel at startup and hides that panel on a mouse press on the window.
 */
using System.Windows;
using System.Windows.Input;
using DravaFen.Features.SettingsWindow;

namespace DravaFen;
/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : Window
{
    private const int SettingsWidth = 500;

    public MainWindow()
    {
        InitializeComponent();
        // Settings is a named XAML element, set only after InitializeComponent has created it.
        Settings.Width = SettingsWidth;
    }

    /// <summary>
    /// Hides the settings panel through the SettingsWindowService it shows.
    /// </summary>
    private void CloseSettings()
    {
        // The type check skips hiding when the DataContext is null or another type, so this never
        // throws.
        if (Settings.DataContext is SettingsWindowService settingsWindowService)
        {
            settingsWindowService.IsVisible = false;
        }
    }

    private void OnMaximizeWindow(object target, ExecutedRoutedEventArgs e)
    {
        SystemCommands.MaximizeWindow(this);
    }

    private void OnRestoreWindow(object target, ExecutedRoutedEventArgs e)
    {
        SystemCommands.RestoreWindow(this);
    }

    private void OnMinimizeWindow(object target, ExecutedRoutedEventArgs e)
    {
        SystemCommands.MinimizeWindow(this);
    }

    private void Window_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // A mouse press anywhere on the window dismisses the settings panel.
        CloseSettings();
    }

    private void OnCloseWindow(object target, ExecutedRoutedEventArgs e)
    {
        SystemCommands.CloseWindow(this);
    }
}
