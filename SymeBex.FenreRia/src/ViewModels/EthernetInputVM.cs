/*
 * Wraps a network stream input (an address plus a transport choice and extra options) as a
 * bindable view model that drives a shared file-playback object. StartAsync builds an option
 * string from Transport and Parameters, names the object after the channel Id and starts it off
 * the UI thread. The file object's IsStartedChanged event then feeds back into IsStarted, which
 * gates the connect and disconnect commands and starts or stops a 500 ms timer that polls the
 * buffer level. IsStarted has three states: null while starting or stopping, true when running and
 * false when stopped. Any property change except Summary rebuilds the Summary text.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;

using MPLATFORMLib;

using Newtonsoft.Json;

using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard;
using SoldeNia.Standard.Enum;
using SoldeNia.Standard.Interfaces;

using SymeBex.Attributes;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;

using System;
using System.Drawing;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Media;

using Size = System.Drawing.Size;

namespace SymeBex.FenreRia.ViewModels
{
    [Obfuscation(Exclude = true)]
    public class EthernetInputVM : ObservableObject, IPreviewInputVM, IStreamInput, ISetting, IId
    {
        private readonly IDialogService dialog;
        private readonly SoldeNiaFileClass fileClass;
        private readonly ILogger logger;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so Buffer updates arrive off
        /// the UI thread; the timer runs only while the file object reports started.
        /// </summary>
        private readonly Timer statsTimer = new()
        {
            Interval = TimeSpan.FromMilliseconds(500).TotalMilliseconds
        };

        private double buffer;
        private RelayCommand connectCmd;
        private RelayCommand disconnectCmd;
        private string ipAddress;
        private bool? isStarted = false;
        /// <summary>
        /// Extra options appended after any transport option; an empty value adds nothing.
        /// </summary>
        private string parameters = @"network.buffer_max=0.5 network.buffer_min=0 network.low_delay=true loop=true";
        private RelayCommand stopCmd;
        private string summary;
        /// <summary>
        /// "Default" sends no rtsp_transport option; any other value is lower-cased into one.
        /// </summary>
        private string transport = "Default";
        private bool useAudioInput;

        /// <summary>
        /// Only Id is set here; the services, icon, event hooks and summary rebuilding are wired
        /// only by the preferred constructor.
        /// </summary>
        [JsonConstructor]
        public EthernetInputVM(int id)
        {
            Id = id;
        }

        [PreferredConstructor]
        public EthernetInputVM(
            int id,
            SoldeNiaFileClass mFileClass,
            IDialogService dialog,
            ILogger logger)
            : this(id)
        {
            this.fileClass = mFileClass ?? throw new ArgumentNullException(nameof(mFileClass));
            this.dialog = dialog ?? throw new ArgumentNullException(nameof(dialog));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            Icon = Application.Current.TryFindResource("Network") as PathGeometry;
            // The file object's start state is copied into IsStarted, so it can overwrite the
            // values StartAsync and StopAsync set.
            fileClass.IsStartedChanged += FileClass_IsStartedChanged;
            statsTimer.Elapsed += StatsTimer_Elapsed;
            // Skipping Summary keeps the rebuild from re-triggering on its own change
            // notification; every other change, including each Buffer poll, rebuilds the text.
            this.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName != nameof(Summary))
                {
                    string newSummary = $"IP Address: {IPAddress}";
                    newSummary += $"\nTransport: {Transport}";
                    newSummary += $"\nParameters: {Parameters}";
                    Summary = newSummary;
                }
            };
        }

        public event EventHandler Connected;

        public event EventHandler Disconnected;

        public event EventHandler HardReset;

        public event EventHandler<bool?> IsStartedChanged;

        public event EventHandler<Size> ResolutionChanged;

        [JsonIgnore]
        public double Buffer
        {
            get => buffer;
            private set => Set(nameof(Buffer), ref buffer, value);
        }

        [JsonIgnore]
        public RelayCommand ConnectCmd => connectCmd ?? (connectCmd = new RelayCommand(async () =>
                                                                      {
                                                                          await StartAsync().ConfigureAwait(false);
                                                                      }, () => !IsStarted ?? false));

        [JsonIgnore]
        public RelayCommand DisconnectCmd => disconnectCmd ?? (disconnectCmd = new RelayCommand(async () =>
                                                                               {
                                                                                   await StopAsync().ConfigureAwait(false);
                                                                               }, () => IsStarted ?? false));

        public bool HasSignal { get; private set; }

        [JsonIgnore]
        public PathGeometry Icon { get; }

        [PrimaryKey]
        public int Id { get; set; }

        public string InputType => ToString();

        public string IPAddress
        {
            get => ipAddress;
            set => Set(nameof(IPAddress), ref ipAddress, value);
        }

        public bool? IsStarted
        {
            get => isStarted;

            set
            {
                // IsStartedChanged fires only when Set reports an actual change, so repeating the
                // same value raises nothing.
                if (Set(nameof(IsStarted), ref isStarted, value))
                {
                    IsStartedChanged?.Invoke(this, value);
                }
            }
        }

        public string Parameters
        {
            get => parameters;

            set => Set(nameof(Parameters), ref parameters, value);
        }

        [JsonIgnore]
        public RelayCommand StopCmd => stopCmd ?? (stopCmd = new RelayCommand(async () =>
                                   {
                                       await StopAsync().ConfigureAwait(false);
                                   }, () => IsStarted ?? false));

        public string Summary
        {
            get => summary;
            private set => Set(nameof(Summary), ref summary, value);
        }

        public TransmissionTypes TransmissionType => TransmissionTypes.IP;

        public string Transport
        {
            get => transport;
            set => Set(nameof(Transport), ref transport, value);
        }

        public bool UseAudioInput
        {
            get => useAudioInput;
            set => Set(nameof(UseAudioInput), ref useAudioInput, value);
        }

        /// <summary>
        /// Copies address, transport and parameters, then starts this instance only if the source
        /// instance was running; IPAddress is copied first so the start uses it.
        /// </summary>
        public async Task ApplySettingsAsync(EthernetInputVM ethernetInputVM)
        {
            IPAddress = ethernetInputVM.IPAddress;
            Transport = ethernetInputVM.Transport;
            Parameters = ethernetInputVM.Parameters;
            if (ethernetInputVM.IsStarted == true)
            {
                await StartAsync(IPAddress);
            }
        }

        /// <summary>
        /// Throws InvalidCastException when clone is not an EthernetInputVM.
        /// </summary>
        public Task ApplySettingsAsync(object clone)
        {
            return ApplySettingsAsync((EthernetInputVM)clone);
        }

        public string GetAddress()
        {
            return IPAddress;
        }

        public MFrame GetFrame()
        {
            return fileClass.GetFrame();
        }

        public IMObject GetMObject()
        {
            return fileClass.GetMObject();
        }

        public string GetName()
        {
            return fileClass.GetName();
        }

        public Size GetResolution()
        {
            return fileClass.GetResolution();
        }

        public void LockResolution(Size resolution)
        {
        }

        public async Task StartAsync(Uri address)
        {
            await logger.LogAsync($"Starting {address?.AbsolutePath}");
            // A null address throws ArgumentNullException; otherwise AbsoluteUri goes to the
            // string overload, which does the work.
            _ = address ?? throw new ArgumentNullException(nameof(address));
            await StartAsync(address.AbsoluteUri);
        }

        public async Task StartAsync(string address)
        {
            await logger.LogAsync($"Starting {address}");
            // null marks the transition, disabling both connect and disconnect until the result is
            // known.
            IsStarted = null;
            // Double quotes around a pasted address are stripped, and the cleaned text is stored
            // back in IPAddress.
            address = address.TrimStart('"').TrimEnd('"');
            IPAddress = address;

            bool result = await Task.Run(async () =>
            {
                try
                {
                    string startAddress = address;
                    // Local file URIs have encoded spaces turned back into spaces before being
                    // handed to the file object.
                    if (startAddress.StartsWith("file://"))
                    {
                        startAddress = address.Replace("%20", " ");
                    }

                    // With Transport "TCP" this yields "rtsp_transport=tcp" followed by a space
                    // and Parameters; with "Default" or an address starting with srt, the string
                    // is just a leading space and Parameters.
                    string netValue = startAddress.StartsWith("srt") || Transport == "Default" ? string.Empty : $"rtsp_transport={Transport.ToLower()}";
                    if (!string.IsNullOrEmpty(Parameters))
                    {
                        netValue += $" {Parameters}";
                    }


                    // The object is named Channel plus Id, e.g. Channel3 for Id 3.
                    fileClass.ObjectNameSet($"Channel{Id}");

                    await fileClass.StartAsync(startAddress, netValue);
                    return true;
                }
                catch (Exception)
                {
                    // Any exception from naming or starting is logged and turned into false, so
                    // the failure reaches the user through the dialog below rather than as an
                    // exception.
                    await logger.LogAsync($"Failed {address}");
                    return false;
                }
            });
            // Set after the background work finishes; the file object's own event may already have
            // set the same value.
            IsStarted = result;
            await logger.LogAsync($"IsStarted {IsStarted}");
            if (!result)
            {
                dialog.Show("Unable to connect to stream. Please try again.", "SoldeNia");
            }
        }

        public async Task StartAsync()
        {
            // Does nothing when IPAddress can't be parsed as a URI, such as when it is null;
            // relative text still passes.
            if (Uri.TryCreate(IPAddress, UriKind.RelativeOrAbsolute, out _))
            {
                await StartAsync(IPAddress);
            }
        }

        public async Task StopAsync()
        {
            // The file object is stopped only if it reports running; IsStarted passes through null
            // and ends false either way.
            IsStarted = null;

            if (fileClass.IsStarted == true)
            {
                await fileClass.StopAsync();
            }

            IsStarted = false;
        }

        public override string ToString() => "IP Camera";

        private void FileClass_IsStartedChanged(object sender, bool? e)
        {
            IsStarted = e;
            // On start, IPAddress is refreshed from the file object so the shown address matches
            // the running one; false or null stops the buffer polling.
            if (e == true)
            {
                statsTimer.Start();
                IPAddress = fileClass.GetAddress();
            }
            else
            {
                statsTimer.Stop();
            }

        }

        private void StatsTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Buffer = fileClass.GetBuffer();
        }
    }
}
