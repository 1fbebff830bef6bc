/*
 * Keeps a continuous "black box" recording of whichever preview input is running, written to a
 * chosen folder as timestamped MP4 files. A full instance listens to three things: input start and
 * stop events, a folder watcher's limit event, and a five-second timer. The timer handler, the
 * input handler, the folder command and ApplySettingsAsync each restart the shared transport by
 * calling StopAsync and then StartAsync while holding the startStop semaphore. On each tick the
 * timer checks the drive, free space and folder, writes the outcome to Error, and restarts the
 * recording when it is not running. A copy built by the JSON constructor only carries settings
 * into ApplySettingsAsync.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Attributes;
using SoldeNia.Standard.Interfaces;
using SymeBex.Attributes;
using SymeBex.DVR.Converters;
using SymeBex.DVR.Features.Encoding;
using SymeBex.DVR.Helpers;
using SymeBex.DVR.Models;
using SymeBex.DVR.Services;
using SymeBex.Enums;
using SymeBex.FenreRia.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using Timer = System.Timers.Timer;

namespace SymeBex.DVR.ViewModels
{
    [Obfuscation(Exclude = true)]
    public class BlackboxService : ObservableObject, ISetting, IId
    {
        /// <summary>
        /// This field, encoder, inputs and watcher stay null on an instance built by the JSON
        /// constructor.
        /// </summary>
        private readonly IDialogService dialog;
        private readonly IEncoder encoder;
        private readonly IEnumerable<IPreviewInput> inputs;
        /// <summary>
        /// Megabytes, since the timer compares it with free bytes times 0.000001.
        /// </summary>
        private const int MinimumSpaceRequired = 300;

        private TimeSpan approxTimeLimit;
        private DirectoryInfo blackBoxDirectory;
        private bool isBlackBoxEnabled;
        private bool isStarted;
        /// <summary>
        /// Both alert times start at DateTime.MinValue, so the first almost-full or no-folder
        /// dialog shows at once and later ones wait ten minutes.
        /// </summary>
        private DateTime lastAlmostFullAlert;
        private DateTime noDirectoryAlert;
        private RelayCommand openFolderCmd;
        private FileInfo path;
        private RelayCommand<DirectoryInfo> setBlackBoxDirectoryCmd;
        /// <summary>
        /// The transport from the last successful start; StopAsync stops it but keeps the
        /// reference, and the timer reads its state to set IsStarted.
        /// </summary>
        private ITransport transport;
        private FolderWatcherService watcher;

        /// <summary>
        /// Started only by the service constructor, so a settings copy runs no health checks.
        /// </summary>
        private readonly Timer recordingMonitor = new Timer { Interval = TimeSpan.FromSeconds(5).TotalMilliseconds };

        /// <summary>
        /// Replaced on every timer tick with the outcome of that tick's checks.
        /// </summary>
        private string error = "Blackbox is working correctly";

        /// <summary>
        /// Limit in gigabytes; it is also handed to the watcher and used for ApproxTimeLimit.
        /// </summary>
        private float gbLimit = 100;

        [JsonConstructor]
        public BlackboxService(int id)
        {
            Id = id;
        }

        [PreferredConstructor]
        public BlackboxService(IEncoder encoder, IEnumerable<IPreviewInput> inputs, int id, FolderWatcherService watcher, IDialogService dialog) : this(id)
        {
            // Only dialog is checked, but watcher and inputs are used right below, so they must
            // not be null either.
            this.dialog = dialog ?? throw new ArgumentNullException(nameof(dialog));

            this.encoder = encoder;
            this.inputs = inputs;
            this.watcher = watcher;

            this.watcher.LimitExceeded += Watcher_LimitExceeded;

            // Each input's start or stop can start, restart or stop the black box; see
            // Input_IsStartedChanged.
            foreach (var input in inputs)
            {
                input.IsStartedChanged += Input_IsStartedChanged;
            }

            recordingMonitor.Elapsed += RecordingTimer_Elapsed;

            recordingMonitor.Start();
        }

        public TimeSpan ApproxTimeLimit
        {
            get => approxTimeLimit;
            set => Set(nameof(ApproxTimeLimit), ref approxTimeLimit, value);
        }

        [PropertyConverter(typeof(StringToDirectoryInfoConverter))]
        public DirectoryInfo BlackBoxDirectory
        {
            get => blackBoxDirectory;
            set => Set(nameof(BlackBoxDirectory), ref blackBoxDirectory, value);
        }

        public string Error { get => error; set => Set(nameof(Error), ref error, value); }

        public float GBLimit
        {
            get => gbLimit;
            set
            {
                // Set returns false when the value is unchanged, so the watcher and the time
                // estimate are touched only on a real change.
                var changed = Set(nameof(GBLimit), ref gbLimit, value);

                if (changed)
                {
                    if (watcher != null)
                    {
                        watcher.GBLimit = value;
                    }

                    SetApproxTimeLimit();
                }
            }
        }

        [PrimaryKey]
        public int Id { get; set; }

        public bool IsBlackBoxEnabled
        {
            get => isBlackBoxEnabled;
            set => Set(nameof(IsBlackBoxEnabled), ref isBlackBoxEnabled, value);
        }

        public bool IsStarted { get => isStarted; private set => Set(nameof(IsStarted), ref isStarted, value); }


        [JsonIgnore]
        public RelayCommand OpenFolderCmd =>
            openFolderCmd ?? (openFolderCmd = new RelayCommand(() =>
            {
                if (Directory.Exists(BlackBoxDirectory?.FullName))
                {
                    // Explorer receives the folder path as its argument and opens a window on it.
                    var processInfo = new ProcessStartInfo { Arguments = BlackBoxDirectory.FullName, FileName = "explorer.exe" };
                    try
                    {
                        Process.Start(processInfo);
                    }
                    catch 
                    {
                        dialog.Show($"Unable to open {BlackBoxDirectory.FullName}. Try opening manually from Windows Explorer.");
                    }
                }
                else
                {
                    // With a null BlackBoxDirectory, the message starts with just " Directory does
                    // not exist!".
                    dialog.Show($"{BlackBoxDirectory?.FullName} Directory does not exist!");
                }
            }));

        [JsonIgnore]
        public FileInfo Path
        {
            get => path;
            set
            {
                Set(nameof(Path), ref path, value);
            }
        }

        [JsonIgnore]
        public RelayCommand<DirectoryInfo> SetBlackBoxDirectoryCmd =>
            setBlackBoxDirectoryCmd ?? (setBlackBoxDirectoryCmd = new RelayCommand<DirectoryInfo>(async (d) =>
            {
                // The folder and the enabled flag change before the semaphore is taken, so they
                // update even while another restart holds it.
                BlackBoxDirectory = d;
                IsBlackBoxEnabled = d != null;

                await startStop.WaitAsync();
                try
                {
                    // A null folder turns the black box off; the method returns before the watcher
                    // is pointed anywhere.
                    if (d == null)
                    {
                        await StopAsync();
                        return;
                    }

                    if (IsBlackBoxEnabled)
                    {
                        SetApproxTimeLimit();
                        // A recording that is already running keeps its old file; only a stopped
                        // one is started in the new folder.
                        if (!IsStarted)
                        {
                            await StartAsync();
                        }
                    }
                }
                finally
                {
                    startStop.Release();
                }

                // Runs after the semaphore is released, so the watcher follows the new folder even
                // if starting failed.
                watcher.SetFolder(new DirectoryInfo(System.IO.Path.Combine(d.FullName)));
            }));

        /// <summary>
        /// The black box records whichever input is started first; null when none is running, and
        /// on a settings copy, which has no inputs (its GBLimit setter asks for it).
        /// </summary>
        private IPreviewInput StartedInput => inputs?.FirstOrDefault(i => i.IsStarted == true);


        public async Task ApplySettingsAsync(BlackboxService clone)
        {
            BlackBoxDirectory = clone.BlackBoxDirectory;
            // A null folder in the clone disables the black box, and this method then starts
            // nothing.
            IsBlackBoxEnabled = clone.BlackBoxDirectory != null;
            // The watcher gets the limit directly as well, because the property setter passes it
            // on only when the value differs from the current one.
            GBLimit = watcher.GBLimit = clone.GBLimit;
            watcher.SetFolder(BlackBoxDirectory);

            if (IsBlackBoxEnabled)
            {
                SetApproxTimeLimit();
                // Nothing is started without a running input; once one starts, its start event
                // begins the recording.
                if (StartedInput == null)
                {
                    Error = "Could not find input. (1)";
                    return;
                }

                // A running recording is stopped first, as on an input change, so that only one
                // transport records.
                await startStop.WaitAsync();
                try
                {
                    await StopAsync();
                    await StartAsync();
                }
                finally
                {
                    startStop.Release();
                }
            }
        }

        public Task ApplySettingsAsync(object clone) => ApplySettingsAsync((BlackboxService)clone);

        /// <summary>
        /// Raised by any input. Because it is async void, exceptions from StopAsync or StartAsync
        /// are not returned to the input that raised it.
        /// </summary>
        private async void Input_IsStartedChanged(object sender, bool? e)
        {
            // Input changes are ignored while the black box is disabled.
            if (!IsBlackBoxEnabled)
                return;
            
            SetApproxTimeLimit();

            await startStop.WaitAsync();
            try
            {
                // A started input causes a restart, but StartAsync records StartedInput, the first
                // started input in the list, which need not be sender. A stopped input stops the
                // recording even if another input is still running; the next timer tick then
                // restarts it on the remaining one.
                if (e == true)
                {
                    if (!(sender is IPreviewInput input))
                    {
                        Error = "Could not find input. (2)";
                        return;
                    }

                    await StopAsync();
                    await StartAsync();
                }
                else
                {
                    await StopAsync();
                }
            }
            finally
            {
                startStop.Release();
            }
        }

        /// <summary>
        /// Runs every five seconds, on a thread-pool thread, and takes the semaphore only for the
        /// restart at its end.
        /// </summary>
        private async void RecordingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // While StartAsync waits for the encoder, the transport may not be running yet, so the
            // tick only reports and does not start a second start.
            if (isStartInProgress)
            {
                Error = "Start in progress...";
                return;
            }

            // Refreshed from the transport on each tick; false when nothing was ever started.
            IsStarted = transport?.GetState() == MPLATFORMLib.eMState.eMS_Running;

            // Cleared first; each return below leaves its own message.
            Error = string.Empty;

            if (!IsBlackBoxEnabled)
                return;

            if (StartedInput == null)
            {
                Error = "Could not find input. (3)";
                return;
            }

            DriveInfo drive = null;
            try
            {
                drive = new DriveInfo(BlackBoxDirectory.Root.FullName);
            }
            catch (ArgumentException)
            {
                // Only a drive letter or its root is taken; a network share's root (\\server\share\)
                // is reported below instead of ending this async void handler.
            }

            if (drive == null)
            {
                Error = "Error: Drive: " + BlackBoxDirectory.Root.FullName + " does not exist.";
                return;
            }

            if (!drive.IsReady)
            {
                Error = "Error: Drive: " + BlackBoxDirectory.Root.FullName + " is not ready.";
                return;
            }

            // Free bytes times 0.000001 give megabytes. For example, 250,000,000 bytes free gives
            // 250, which is at or below 300, so the drive is reported full and no restart is
            // tried.
            if (drive.AvailableFreeSpace * 0.000001 <= MinimumSpaceRequired)
            {
                Error = "Error: Drive: " + drive.Name + " is full.";
                return;
            }

            // Less than 10% free only warns, at most once every ten minutes. For example, 90 GB
            // free on a 1000 GB drive is under 100 GB, so the dialog shows and the checks go on.
            if (drive.AvailableFreeSpace <= drive.TotalSize * 0.1)
            {
                if (DateTime.Now - lastAlmostFullAlert > TimeSpan.FromMinutes(10))
                {
                    dialog.Show($"Drive: {drive.Name} has less than 10% space remaining.");

                    lastAlmostFullAlert = DateTime.Now;
                }
            }

            // A fresh DirectoryInfo reads whether the folder exists now, while the property's
            // instance keeps the state from when it was made.
            var dir = new DirectoryInfo(BlackBoxDirectory.FullName);

            if (!dir.Exists)
            {
                Error = $"Directory: {BlackBoxDirectory} does not exist.  Trying to create.";
                try
                {
                    // On success the tick keeps the "Trying to create" message and goes on to the
                    // start check.
                    BlackBoxDirectory.Create();
                }
                catch
                {
                    if (DateTime.Now - noDirectoryAlert > TimeSpan.FromMinutes(10))
                    {
                        dialog.Show($"The directory {BlackBoxDirectory} does not exist, and can't be created.\nBlackbox cannot continue recording.");

                        noDirectoryAlert = DateTime.Now;
                    }

                    Error = $"Error: Cannot create {BlackBoxDirectory}.";
                    return;
                }
            }

            if (IsStarted)
            {
                Error = "Blackbox is working correctly";
                return;
            }

            // This message stays if the restart below is skipped because another sequence holds
            // the semaphore.
            Error = "Unknown Error.";

            // Skipped while an input change, a settings change or an earlier tick is stopping or
            // starting the recording.
            if (!startStop.Wait(0))
            {
                return;
            }
            try
            {
                // Stopping first removes DiskFull from the old transport before StartAsync adds it
                // to the new one.
                await StopAsync();
                await StartAsync();
            }
            finally
            {
                startStop.Release();
            }
        }

        private void SetApproxTimeLimit()
        {
            // With no running input, or on a settings copy, the previous estimate is kept.
            if (StartedInput == null) return;

            // The bitrate comes from the input's resolution and the current transport's codec, or
            // from "mpeg4" before any transport exists.
            var bitrate = Encoding.GetBitrate(StartedInput.GetResolution(), transport?.Codec ?? "mpeg4");

            // Converts gigabytes to megabits with a factor of 8000 and divides by the bitrate in
            // megabits per second; e.g. 100 GB at 8 gives 100,000 seconds, about 27.8 hours.
            ApproxTimeLimit = TimeSpan.FromSeconds(GBLimit * 8000 / bitrate);
        }

        /// <summary>
        /// True only while StartAsync awaits the encoder; the timer reads it to skip its tick.
        /// </summary>
        private bool isStartInProgress;

        /// <summary>
        /// Held by each stop/start sequence, so that the timer, input changes, settings and the
        /// folder command never run two of them on the shared transport at once.
        /// </summary>
        private readonly SemaphoreSlim startStop = new SemaphoreSlim(1, 1);


        private async Task StartAsync()
        {
            // Read once, so the null check and the started object refer to the same input.
            var input = StartedInput;

            if (input == null)
            {
                Error = "Could not find input. (4)";
                return;
            }

            isStartInProgress = true;

            try
            {
                // The hour uses HH, a 24-hour clock, so morning and afternoon files differ; the
                // channel Id keeps channels apart.
                Path = new FileInfo(System.IO.Path.Combine(BlackBoxDirectory.FullName, $"{DateTime.Now:yyyyMMdd-HHmmss}" + $"-bb-channel{Id}.mp4"));
                // The encoder receives a function for the path, which here returns the Path chosen
                // just above.
                transport = await encoder.StartAsync(() => Path.FullName, input.GetMObject());
             }
            catch (Exception ex)
            {
                // Nothing was started, so nothing is subscribed; the next health check tries again.
                Error = $"Error: Cannot start recording to {Path}. {ex.Message}";
                return;
            }
             finally
            {
                isStartInProgress = false;
            }

            // Added only after a successful start and removed by StopAsync, so repeated restarts
            // do not stack handlers.
            transport.DiskFull += Writer_DiskFull;
        }

        private async Task StopAsync()
        {
            // Nothing has been started yet.
            if (transport == null)
            {
                return;
            }

            transport.DiskFull -= Writer_DiskFull;

            await transport.StopAsync();
        }

        /// <summary>
        /// Each LimitExceeded event deletes only the single oldest file, by creation time, in the
        /// top level of the folder.
        /// </summary>
        private void Watcher_LimitExceeded(object sender, EventArgs e)
        {
            // The handler is detached while deleting, so a LimitExceeded raised meanwhile does not
            // start a second deletion. It is attached again on every path out.
            watcher.LimitExceeded -= Watcher_LimitExceeded;
            try
            {
                var location = new DirectoryInfo(System.IO.Path.Combine(BlackBoxDirectory.FullName));

                var file = location.GetFiles()
                    .OrderBy(f => f.CreationTimeUtc)
                    .FirstOrDefault();

                if (file == null)
                {
                    watcher.LimitExceeded += Watcher_LimitExceeded;
                    return;
                }

                // A failed delete is swallowed and the file stays until a later event tries again.
                File.Delete(file.FullName);
            }
            catch
            {
                // ignored
            }

            watcher.LimitExceeded += Watcher_LimitExceeded;
        }

        /// <summary>
        /// This only informs the user and does not stop the recording; the timer's full-drive check
        /// prevents later restarts.
        /// </summary>
        private void Writer_DiskFull(object sender, EventArgs e)
        {
            dialog.Show($"The drive {BlackBoxDirectory.Root} is full. Please remove some space to continue recording blackbox or switch to another drive.");
        }
    }
}
