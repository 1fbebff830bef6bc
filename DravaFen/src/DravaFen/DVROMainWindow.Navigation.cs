/*
 * Adds the fixed settings panel width and a mouse-down handler to the main window class, so that a
 * press on the window hides the settings panel.
 */
using SoldeNia.Core.Features.Client;
using SymeBex.Settings;
using MaterialDesignThemes.Wpf;
using GalaSoft.MvvmLight.Ioc;
using DravaFen.Features.Profiles;
using SymeBex.FenreRia.Extensions;
using SymeBex.FenreRia.Services;
using SymeBex.SubCUI;
using SymeBex.DVR.ViewModels;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using Application = System.Windows.Application;
using MenuItem = System.Windows.Controls.MenuItem;

namespace DravaFen
{
    public partial class DVROMainWindow : Window
    {
        /// <summary>
        /// The constructor gives the settings panel this width, in WPF device-independent units.
        /// </summary>
        private const int SettingsWidth = 500;
        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // CloseSettings does nothing when the panel's DataContext is not a
            // SettingsWindowService.
            CloseSettings();
        }
    }
}
