/*
 * Checks a storage container for a newer release and downloads it. DownloadUpdateCmd runs
 * DownloadUpdate, which calls CheckForUpdateAsync to fetch version.json and compare its Version
 * with the running version. If the release is newer and the user agrees, DownloadAsync saves the
 * zip and unpacks it. IsChecking is true during the check, and CanRun reads it to disable the
 * command.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using DravaFen.Features.Update.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace DravaFen.Services;

public class UpdateService : ObservableObject
{
    readonly string container;
    readonly IDialogService dialog;
    readonly string version;
    readonly string storage;
    readonly HttpClient client = new HttpClient();

    public UpdateService(string storage, string container, IDialogService dialog, string version)
    {
        this.storage = storage;
        this.container = container;
        this.dialog = dialog;
        this.version = version;
    }

    RelayCommand downloadUpdateCmd;
    public RelayCommand DownloadUpdateCmd => downloadUpdateCmd ??= new RelayCommand(DownloadUpdate, CanRun);

    bool isChecking;
    public bool IsChecking => isChecking;

    /// <summary>
    /// The version.json of the storage container when it names a version newer than this one; null otherwise.
    /// </summary>
    public async Task<UpdateInfo> CheckForUpdateAsync()
    {
        Set(nameof(IsChecking), ref isChecking, true);
        try
        {
            // TrimEnd drops trailing slashes, so storage "a/" or "a" with container "c" both give
            // "a/c/version.json".
            var latest = await client.GetFromJsonAsync<UpdateInfo>($"{storage.TrimEnd('/')}/{container}/version.json");
            // Version.Parse compares numerically by component, so "1.10.0" beats "1.9.0"; an
            // unparsable string throws, and DownloadUpdate catches that.
            return latest != null && Version.Parse(latest.Version) > Version.Parse(version) ? latest : null;
        }
        finally
        {
            // The finally clears IsChecking even when the request or parsing throws.
            Set(nameof(IsChecking), ref isChecking, false);
        }
    }

    /// <summary>
    /// Downloads the update's zip from the storage container and unpacks it; returns the folder it is in.
    /// </summary>
    public async Task<string> DownloadAsync(UpdateInfo update)
    {
        // Container "app" and version "2.1" give the folder <temp>/app/2.1 and the zip
        // <temp>/app/2.1.zip.
        var folder = Path.Combine(Path.GetTempPath(), container, update.Version);
        var zip = folder + ".zip";
        // Creates <temp>/container so that File.Create can write the zip.
        Directory.CreateDirectory(Path.GetDirectoryName(zip));
        using (var download = await client.GetStreamAsync($"{storage.TrimEnd('/')}/{container}/{update.File}"))
        using (var file = File.Create(zip))
        {
            await download.CopyToAsync(file);
        }
        // Overwrite is true, so downloading the same version again replaces files left by an
        // earlier extract.
        ZipFile.ExtractToDirectory(zip, folder, true);
        return folder;
    }

    async void DownloadUpdate()
    {
        if (string.IsNullOrWhiteSpace(storage))
        {
            dialog.Show("No update storage address is set (UPDATE_STORAGE_ADDRESS).", "Update");
            return;
        }
        try
        {
            var update = await CheckForUpdateAsync();
            if (update == null)
            {
                dialog.Show($"Version {version} is the newest version.", "Update");
            }
            else if (dialog.ShowDialog($"Version {update.Version} is available. Download it?", "Update", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                dialog.Show($"Version {update.Version} was downloaded to {await DownloadAsync(update)}.", "Update");
            }
        }
        catch (Exception ex) when (ex is HttpRequestException || ex is InvalidDataException || ex is JsonException
            || ex is InvalidOperationException || ex is FormatException || ex is ArgumentException || ex is OverflowException)
        {
            dialog.Show(ex.Message, "Update");
        }
    }

    /// <summary>
    /// Blocks a second check from starting while one is already running.
    /// </summary>
    bool CanRun() => !IsChecking;
}
