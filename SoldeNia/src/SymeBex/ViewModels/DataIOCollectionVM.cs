/*
 * Holds the sensor data sources shown to the user and mirrors every Add and Remove into a shared
 * container service. Each source added through Add or ApplySettingsAsync gets a DataReceived
 * subscription. Each event restarts a five-second timer, so IsReceivingData stays true while data
 * keeps arriving and falls back to false after five quiet seconds. Changes to the bound collection
 * are marshalled through the dispatcher.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Extensions;
using SoldeNia.Standard.Extensions;
using SoldeNia.Standard.Interfaces;
using SymeBex.Attributes;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Interfaces;
using SymeBex.Services;

namespace SymeBex.ViewModels
{
    [Obfuscation(Exclude = true)]
    public class DataIOCollectionVM : ObservableObject, ISetting, IId
    {
        /// <summary>
        /// Receives every communicator passed to Add and loses it again in Remove.
        /// </summary>
        private readonly IContainer<ISenderReceiver<CommunicationData>> dataService;

        private readonly IDispatcher dispatcher;

        private RelayCommand<ICommunicator?>? addCmd;

        private RelayCommand<ISenderReceiver<CommunicationData>?>? removeCmd;

        private string? hintText;

        private bool isReceivingData;

        /// <summary>
        /// This is a System.Timers.Timer, so Elapsed, and therefore the reset of IsReceivingData,
        /// runs on a thread-pool thread.
        /// </summary>
        private Timer dataReceivedTimer;

        public ObservableCollection<ISenderReceiver<CommunicationData>> Communicators { get; } = new();

        /// <summary>
        /// Sets only Id. The dispatcher, the data service and the timer are assigned only by the
        /// constructor below.
        /// </summary>
        [JsonConstructor]
        public DataIOCollectionVM(int id)
        {
            Id = id;
        }

        [PreferredConstructor]
        public DataIOCollectionVM(IContainer<ISenderReceiver<CommunicationData>> outputService, int id, IDispatcher dispatcher)
            : this(id)
        {
            this.dataService = outputService ?? throw new ArgumentNullException(nameof(outputService));
            this.dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));

            this.NotifyWhenCollectionChanges<ISenderReceiver<CommunicationData>>(nameof(this.Communicators));

            this.HintText = "Add a sensor data source.";
            this.dataReceivedTimer = new Timer
            {
                Interval = TimeSpan.FromSeconds(5).TotalMilliseconds,
            };
            this.dataReceivedTimer.Elapsed += (_, __) => this.IsReceivingData = false;
        }

        [JsonIgnore]
        public RelayCommand<ICommunicator?> AddCmd => this.addCmd ??= new RelayCommand<ICommunicator?>(c => this.Add(c!), c => c?.IsConnected ?? false);

        [PrimaryKey]
        public int Id { get; set; }

        public bool IsReceivingData
        {
            get => this.isReceivingData;
            private set => this.Set(ref this.isReceivingData, value);
        }

        [JsonIgnore]
        public RelayCommand<ISenderReceiver<CommunicationData>?> RemoveCmd => this.removeCmd ??= new RelayCommand<ISenderReceiver<CommunicationData>?>(this.Remove!);

        public void Add(ISenderReceiver<CommunicationData> communicator)
        {
            // The collection is bound to the view, so it is modified on the dispatcher. The event
            // subscription and the service registration then run on the calling thread.
            this.dispatcher.Invoke(() => this.Communicators.Add(communicator));

            communicator.DataReceived += this.Communicator_DataReceived;

            this.dataService.Add(communicator);
        }

        private void Communicator_DataReceived(object? sender, string e)
        {
            this.IsReceivingData = true;

            // Stopping before Start restarts the countdown. Data at 0 s and again at 3 s keeps the
            // flag true until 8 s.
            if (this.dataReceivedTimer.Enabled)
            {
                this.dataReceivedTimer.Stop();
            }

            this.dataReceivedTimer.Start();
        }

        public string? HintText
        {
            get => this.hintText;
            set { this.Set(ref this.hintText, value); }
        }

        /// <summary>
        /// Moves the clone's sources into this collection and subscribes to their data events. It
        /// neither connects them nor registers them with the data service.
        /// </summary>
        public void ApplySettings(DataIOCollectionVM clone)
        {
            if (clone is null)
            {
                throw new ArgumentNullException(nameof(clone));
            }

            foreach (var item in clone.Communicators)
            {
                item.DataReceived += this.Communicator_DataReceived;
            }

            this.dispatcher.Invoke(() => this.Communicators.AddRange(clone.Communicators));
        }

        /// <summary>
        /// Throws InvalidCastException when the argument is not a DataIOCollectionVM. Each accepted
        /// source starts connecting without being awaited, and the returned task is already
        /// complete.
        /// </summary>
        public virtual Task ApplySettingsAsync(object clone)
        {
            var clonedDataIOCollectionVM = (DataIOCollectionVM)clone;

            foreach (var item in clonedDataIOCollectionVM.Communicators)
            {
                // The test is a case-sensitive substring match on the full type name, including
                // the namespace. Matching sources are neither connected nor added.
                if (item.GetType().FullName!.Contains("DataSync") || item.GetType().FullName!.Contains("QR"))
                {
                    // the filter for data sync input, do not auto add it to the main data set
                }
                else
                {
                    if (item is ICommunicator c)
                    {
                        c.ConnectAsync();
                    }

                    this.dispatcher.Invoke(() => this.Add(item));
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Starts a disconnect without awaiting it. It then removes the source from the view on the
        /// dispatcher, unsubscribes from its data events and drops it from the service.
        /// </summary>
        public void Remove(ISenderReceiver<CommunicationData> communicator)
        {
            if (communicator is null)
            {
                throw new ArgumentNullException(nameof(communicator));
            }

            if (communicator is ICommunicator c)
            {
                c.DisconnectAsync();
            }

            this.dispatcher.Invoke(() => this.Communicators.Remove(communicator));
            communicator.DataReceived -= this.Communicator_DataReceived;

            this.dataService.Remove(communicator);
        }

    }
}
