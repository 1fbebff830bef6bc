/*
 * Drives a user-started recording of the first running preview input, written to a folder under a
 * file-name template. Settings (folder, template, encoder, bitrate, resolution, frame rate and
 * smart encoding) are copied from a JSON-built instance by ApplySettingsAsync. StartAsync checks
 * the input and the name, asks for a folder when none is set, creates it, starts the encoder and
 * subscribes to the transport's duration, disk-full and abort events; StopAsync unsubscribes and
 * stops. RecordingState moves between Ready, Stopping and Recording on the dispatcher, and these
 * changes enable StartCmd and StopCmd. SetDirectory, SetFilename and SetPrefix change the target
 * and can hand a running transport a new path function.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Attributes;
using SoldeNia.Standard.Extensions;
using SoldeNia.Standard.Interfaces;
using DravaFen.API.Interfaces;
using SymeBex.Attributes;
using SymeBex.DVR.Converters;
using SymeBex.DVR.Features.Encoding;
using SymeBex.DVR.Helpers;
using SymeBex.DVR.Models;
using SymeBex.Enums;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Directory = System.IO.Directory;

namespace SymeBex.DVR.ViewModels
{
    [Obfuscation(Exclude = true)]
    public class SoldeNiaRecordingVM : ObservableObject, IRecorder, IRecordingTimer, ISetting, IId, IFileWriter
    {
        private readonly IDialogService dialog;
        private readonly IDispatcher dispatcher;
        private readonly IEncoder encoder;
        private readonly IEnumerable<IPreviewInput> inputs;
        /// <summary>
        /// In megabits per second: without smart encoding it is passed as "{Bitrate}M", so 1
        /// becomes "1M".
        /// </summary>
        private int bitrate = 1; 
        private DirectoryInfo directory = null;
        private string encoderValue;
        /// <summary>
        /// GetPath replaces ${channel} with "channel" plus Id and leaves the remaining tokens to
        /// ParseFilename.
        /// </summary>
        private string filename = "${yyyy}${MM}${dd}-${hh}${mm}${ss}-${channel}";

        private int framerate;
        private bool isSmartEncoding = true;
        private TimeSpan recordingDuration;
        private RecordingStates recordingState;
        private Size resolution;
        private RelayCommand selectDirectoryCmd;

        private RelayCommand startCmd;
        private RelayCommand stopCmd;

        /// <summary>
        /// The last started transport. StopAsync stops it but keeps the reference, so
        /// LastWrittenFile still reports its path.
        /// </summary>
        private ITransport transport;

        [JsonConstructor]
        public SoldeNiaRecordingVM(int id)
        {
            Id = id;
        }

        [PreferredConstructor]
        public SoldeNiaRecordingVM(
            int id,
            IEnumerable<IPreviewInput> inputs,
            IEncoder encoder,
            IDispatcher dispatcher,
            IDialogService dialog)
        {
            Id = id;
            this.inputs = inputs ?? throw new ArgumentNullException(nameof(inputs));
            this.encoder = encoder ?? throw new ArgumentNullException(nameof(encoder));
            this.dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
            this.dialog = dialog ?? throw new ArgumentNullException(nameof(dialog));

            // These are the codecs the non-smart path can use; ApplySettingsAsync falls back to
            // the last one.
            Encoders.AddRange(SoldeNiaWriter.GetFilteredCodecs());
        }

        public event EventHandler<TimeSpan> RecordingDurationChanged;
        public event EventHandler RecordingStarted;

        public event EventHandler<RecordingStates> RecordingStateChanged;
        public event EventHandler RecordingStopped;
        public event EventHandler<string> LastWrittenFileChanged;

        /// <summary>
        /// The file the recorder last started writing; the file-name overlay shows it.
        /// </summary>
        [JsonIgnore]
        public string LastWrittenFile => transport?.Path;

        public int Bitrate { get => bitrate; set => Set(nameof(Bitrate), ref bitrate, value); }

        [PropertyConverter(typeof(StringToDirectoryInfoConverter))]
        public DirectoryInfo Directory { get => directory; set => Set(nameof(Directory), ref directory, value); }

        [JsonIgnore]
        public ObservableCollection<string> Encoders { get; } = new ObservableCollection<string>();

        public string Encoder { get => encoderValue; set => Set(nameof(Encoder), ref encoderValue, value); }

        public string Filename { get => filename; set => Set(nameof(Filename), ref filename, value); }

        [JsonIgnore]
        public IEnumerable<int> FrameRates { get; } = new int[] { 0, 30, 20, 15, 5 };

        public int FrameRate { get => framerate; set => Set(nameof(FrameRate), ref framerate, value); }

        [PrimaryKey]
        public int Id { get; set; }

        [JsonIgnore]
        public IEnumerable<IPreviewInput> Inputs => inputs;

        /// <summary>
        /// Only the Recording state counts, so folder or name changes made during Stopping do not
        /// reach the transport.
        /// </summary>
        public bool IsRecording => RecordingState == RecordingStates.Recording;

        public bool IsSmartEncoding { get => isSmartEncoding; set => Set(nameof(IsSmartEncoding), ref isSmartEncoding, value); }

        [JsonIgnore]
        public TimeSpan RecordingDuration { get => recordingDuration; private set { if (Set(nameof(RecordingDuration), ref recordingDuration, value)) { RecordingDurationChanged?.Invoke(this, value); } } }

        [JsonIgnore]
        public RecordingStates RecordingState
        {
            get => recordingState;
            private set
            {
                // The change runs on the dispatcher, so bindings and the commands refresh on the
                // UI thread. On a JSON copy the dispatcher is null and the state never changes.
                dispatcher?.Invoke(() =>
                {
                    // Events and command refreshes happen only on a real change.
                    if (Set(nameof(RecordingState), ref recordingState, value))
                    {
                        RecordingStateChanged?.Invoke(this, value);
                        RaisePropertyChanged(nameof(IsRecording));
                        StartCmd.RaiseCanExecuteChanged();
                        StopCmd.RaiseCanExecuteChanged();
                    }
                });
            }
        }

        public Size Resolution { get => resolution; set => Set(nameof(Resolution), ref resolution, value); }

        [JsonIgnore]
        public IEnumerable<Size> Resolutions { get; } = new Size[]
        {
            new Size(),
            new Size(3840, 2160), //4k
            new Size(1920, 1080), //1080p
            new Size(1280, 720), //720p
            new Size(720, 480)
        };

        [JsonIgnore]
        public RelayCommand SelectDirectoryCmd =>
            selectDirectoryCmd ?? (selectDirectoryCmd = new RelayCommand(() =>
            {
                var folderDialog = new System.Windows.Forms.FolderBrowserDialog();

                if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Directory = new DirectoryInfo(folderDialog.SelectedPath);
                }
            }));

        [JsonIgnore]
        public RelayCommand StartCmd => startCmd ?? (startCmd = new RelayCommand(async () =>
            {
                try
                {
                    await StartAsync().ConfigureAwait(false);
                }
                catch (NullReferenceException)
                {
                    // StartAsync throws when no input is started or the name is empty; the user is
                    // told instead of the exception leaving this async lambda.
                    dialog.Show("Recording failed to start. Start the input and give the recording a file name.");
                }
            },
            () => RecordingState == RecordingStates.Ready && Inputs.Any(i => i.IsStarted == true)));

        [JsonIgnore]
        public RelayCommand StopCmd => stopCmd ?? (stopCmd = new RelayCommand(async () => await StopAsync().ConfigureAwait(false),
            () => RecordingState == RecordingStates.Recording || RecordingState == RecordingStates.Starting));

        public Task ApplySettingsAsync(object clone)
        {
            var c = (SoldeNiaRecordingVM)clone;
            Directory = c.Directory;
            Filename = c.Filename;
            IsSmartEncoding = c.IsSmartEncoding;
            Encoder = c.Encoder;
            // A copy with no encoder chosen takes the last codec in this instance's list, or null
            // when the list is empty.
            if (string.IsNullOrEmpty(Encoder))
            {
                Encoder = Encoders.LastOrDefault();
            }
            Bitrate = c.Bitrate;
            Resolution = c.Resolution;
            FrameRate = c.FrameRate;

            return Task.CompletedTask;
        }

        /// <summary>
        /// The file the recorder writes: the full path once the folder is known, else the name.
        /// </summary>
        public string GetFilename() => Directory == null ? Filename + ".mp4" : GetPath();

        /// <summary>
        /// Always returns "Good", whatever the recording state.
        /// </summary>
        public string GetStatus() => "Good";

        public void SetDirectory(DirectoryInfo directory)
        {
            // A null folder is ignored and the current one is kept.
            if (directory == null)
            {
                return;
            }

            Directory = directory;

            if (!Directory.Exists)
            {
                try
                {
                    Directory.Create();
                }
                catch (Exception ex)
                {
                    // After a failure the new folder stays set but a running recording is not
                    // redirected; the error is also written to the Windows event log.
                    dialog.Show($"Failed to create directory {Directory.FullName}. If {Directory.Root} is a mapped drive, please use the UNC path instead.");
                    EventLog.WriteEntry(nameof(SoldeNiaRecordingVM), $"Failed to create directory {Directory.FullName}.\n{ex}", EventLogEntryType.Error);
                    return;
                }

            }

            // The transport is given GetPath as a function rather than a fixed string;
            // LastWrittenFile then reads the transport's Path for listeners.
            if (IsRecording)
            {
                transport.SetPath( () => GetPath());
                LastWrittenFileChanged?.Invoke(this, LastWrittenFile);
            }
        }

        public void SetFilename(string filename)
        {
            // Takes both folder and name from a full path. For example, "D:\rec\cam.mp4" sets
            // Directory to D:\rec and Filename to "cam".
            var file = new FileInfo(filename);
            Directory = file.Directory;
            
            if(!string.IsNullOrEmpty(file.Extension))
            {
                // Only the final suffix is removed.
                Filename = System.IO.Path.GetFileNameWithoutExtension(file.Name);
            }
            else
            {
                Filename = file.Name;
            }

            // A running recording is handed the new path only when the folder did not exist and is
            // created here.
            if (IsRecording && !Directory.Exists)
            {
                Directory.Create();
                transport.SetPath(() => GetPath());
                LastWrittenFileChanged?.Invoke(this, LastWrittenFile);
            }
        }

        /// <summary>
        /// Only the name changes and the folder stays. With an extension the folder part is
        /// dropped, so "x\a.b.mp4" gives "a.b"; without one, the whole string, folder part
        /// included, becomes Filename.
        /// </summary>
        public void SetPrefix(string prefix)
        {
            var file = new FileInfo(prefix);
            if (!string.IsNullOrEmpty(file.Extension))
            {
                Filename = System.IO.Path.GetFileNameWithoutExtension(file.Name);
            }
            else
            {
                Filename = prefix;
            }
            if (IsRecording)
            {
                transport.SetPath(() => GetPath());
                LastWrittenFileChanged?.Invoke(this, LastWrittenFile);
            }
        }

        public async Task StartAsync()
        {
            // Records the first started input in list order; the encoder calls below look it up
            // again.
            var input = Inputs.FirstOrDefault(i => i.IsStarted == true);

            if (input == null)
            {
                // Thrown to the caller; StartCmd tells the user.
                throw new NullReferenceException(nameof(input));
            }

            if (string.IsNullOrEmpty(Filename))
            {
                throw new NullReferenceException(nameof(Filename));
            }

            // Leaving Ready disables StartCmd for the rest of the start, and StopCmd stays
            // disabled because it accepts only Recording or Starting. Every failure below returns
            // the state to Ready.
            RecordingState = RecordingStates.Stopping;

            if (Directory == null)
            {
                var folderDialog = new System.Windows.Forms.FolderBrowserDialog();

                // Shown through the dispatcher, so the dialog opens on the UI thread whichever
                // thread called StartAsync.
                dispatcher.Invoke(() =>
                     {
                         if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                         {
                             Directory = new DirectoryInfo(folderDialog.SelectedPath);
                         }
                     });
            }

            // Cancelling the dialog returns to Ready without recording.
            if (Directory == null)
            {
                RecordingState = RecordingStates.Ready;
                return;
            }

            if (!System.IO.Directory.Exists(Directory.FullName))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(Directory.FullName);
                }
                catch
                {
                    RecordingState = RecordingStates.Ready;
                    dialog.Show($"The directory {Directory.FullName} doesn't exist and couldn't be created. Does the drive exist and do you have permission to create the folder?");
                    return;
                }
            }

            if (!System.IO.Directory.Exists(Directory.FullName))
            {
                RecordingState = RecordingStates.Ready;
                return;
            }

            try
            {
                // Smart encoding passes only the path and the source, leaving Encoder, Bitrate,
                // Resolution and FrameRate unused.
                if (IsSmartEncoding)
                {
                    // The input is looked up again. If it stopped since the check above, this
                    // throws inside the try and ends in the "failed to start" dialog.
                    transport = await encoder.StartAsync(() => GetPath(), Inputs.FirstOrDefault(i => i.IsStarted == true).GetMObject());
                }
                else
                {
                    // For example, Bitrate 8 is passed as "8M".
                    transport = await encoder.StartAsync(
                         () => GetPath(),
                         Inputs.FirstOrDefault(i => i.IsStarted == true).GetMObject(),
                         Encoder,
                         $"{Bitrate}M",
                         Resolution,
                         FrameRate,
                         string.Empty);
                }
            }
            catch
            {
                RecordingState = RecordingStates.Ready;
                dialog.Show("Recording failed to start.");
                return;
            }

            // StopAsync removes these again, so a restart does not add a second set.
            transport.RecordingDurationChanged += Transport_RecordingDurationChanged;
            transport.DiskFull += Writer_DiskFull;
            transport.TransportAborted += Writer_RecordingFailed;

            // Only from here is the state Recording, which enables StopCmd and lets path changes
            // reach the transport.
            RecordingState = RecordingStates.Recording;
            RecordingStarted?.Invoke(this, EventArgs.Empty);
            // Listeners read LastWrittenFile, which is the new transport's Path.
            LastWrittenFileChanged?.Invoke(this, LastWrittenFile);
        }

        public async Task StopAsync()
        {
            // Only a running recording passes through Stopping; from other states it goes straight
            // to Ready once a transport exists.
            if (RecordingState == RecordingStates.Recording)
            {
                RecordingState = RecordingStates.Stopping;
            }

            // Without a transport nothing was started, and the state is left as it is.
            if (transport == null)
            {
                return;
            }

            transport.RecordingDurationChanged -= Transport_RecordingDurationChanged;
            transport.DiskFull -= Writer_DiskFull;
            transport.TransportAborted -= Writer_RecordingFailed;

            // Handlers are removed before the await, so no duration or failure event is handled
            // during the stop.
            await transport.StopAsync();

            // Returning to Ready re-enables StartCmd while an input is started.
            RecordingState = RecordingStates.Ready;
 
            RecordingStopped?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Needs Directory to be set. For example, with Id 2 it turns "...-${channel}" into
        /// "...-channel2" before ParseFilename, then appends ".mp4".
        /// </summary>
        private string GetPath()
        {
            var folder = Directory.FullName;

            var filename = Filename.Replace("${channel}", $"channel{Id}");

            return System.IO.Path.Combine(folder, SoldeNia.Standard.Helpers.FilesFolders.ParseFilename(filename) + ".mp4");
        }

        private void Transport_RecordingDurationChanged(object sender, TimeSpan e) => RecordingDuration = e;

        /// <summary>
        /// Stops the recording first, then tells the user the drive is full.
        /// </summary>
        private async void Writer_DiskFull(object sender, EventArgs e)
        {
            await StopAsync();

            dialog.Show($"The drive {Directory.Root} is full. Please clear up space or switch to another drive.");
        }

        private async void Writer_RecordingFailed(object sender, string e)
        {
            // The path in the message is built again from the current folder and name.
            await StopAsync();

            dialog.Show($"The recording failed for {GetPath()}\n{e}");
        }
    }
}
