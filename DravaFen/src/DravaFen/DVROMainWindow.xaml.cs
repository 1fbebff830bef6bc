/*
 * Code-behind for the main window. The constructor loads the XAML, sizes the settings panel with
 * SettingsWidth and picks the channel view from SKUService.Layout. The click handlers for
 * maximize, restore and minimize pass null to the command handlers, which forward to the matching
 * SystemCommands call. Shutdown closes the application's main window and then ends the
 * application.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using DravaFen.Features.SettingsWindow;
using DravaFen.Pages;
using DravaFen.Services;

namespace DravaFen
{
    /// <summary>
    /// Interaction logic for DVROMainWindow.xaml
    /// </summary>
    public partial class DVROMainWindow
    {
        /// <summary>
        /// The channels are laid out as the edition's SKUService.Layout says: all in a grid, or one.
        /// </summary>
        public DVROMainWindow()
        {
            InitializeComponent();
            Settings.Width = SettingsWidth;
            // Only the exact string "Grid" selects GridMode; any other value, including null,
            // gives SingleChannelMode.
            Channels.Content = SKUService.Layout == "Grid" ? new GridMode() : new SingleChannelMode();
        }

        /// <summary>
        /// Hides the settings panel through the SettingsWindowService it shows.
        /// </summary>
        private void CloseSettings()
        {
            // The pattern match skips the panel when its DataContext is null or of another type,
            // so hiding works only while that binding is set.
            if (Settings.DataContext is SettingsWindowService settingsWindowService)
            {
                settingsWindowService.IsVisible = false;
            }
        }

        private void Maximize_Click(object target, EventArgs e)
        {
            // The command handlers ignore their arguments, so null stands in for the routed event
            // args.
            OnMaximizeWindow(this, null);
        }

        private void Shutdown_Click(object target, EventArgs e)
        {
            // The main window is closed before Shutdown is called, so its Closing and Closed
            // events are raised first.
            Application.Current.MainWindow.Close();
            Application.Current.Shutdown();
        }

        private void Restore_Click(object target, EventArgs e)
        {
            OnRestoreWindow(this, null);
        }

        private void Minimize_Click(object target, EventArgs e)
        {
            OnMinimizeWindow(this, null);
        }

        private void OnCloseWindow(object target, ExecutedRoutedEventArgs e)
        {
            SystemCommands.CloseWindow(this);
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
    }
}
