using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Windows;
using System.Windows.Threading;
using SoldeNia.Core.Desktop.AppControl;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using DravaFen.Features.Update.Models;
using DravaFen.Services.Interfaces;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace DravaFen.Services;

public class UpdateService : ObservableObject
{
    readonly string container;
    readonly IDialogService dialog;
    readonly string version;

    RelayCommand downloadUpdateCmd;
    public RelayCommand DownloadUpdateCmd => downloadUpdateCmd;

    bool isChecking;
    public bool IsChecking => isChecking;

    /// <summary>
    /// Blocks a second check from starting while one is already running.
    /// </summary>
    bool CanRun() => !IsChecking;
}
