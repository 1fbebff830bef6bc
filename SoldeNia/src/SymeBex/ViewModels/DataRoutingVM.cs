/*
 * Keeps the list of routed communicators shown to the user and hands each one to
 * DataRoutingService together with the currently selected input. Add and Remove keep the
 * collection and the service in step. ApplySettingsAsync reconnects and re-adds the communicators
 * of a loaded clone.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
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
    public class DataRoutingVM : ObservableObject, ISetting, IId
    {
        private readonly DataRoutingService dataService;

        private readonly IDispatcher dispatcher;

        private RelayCommand<ICommunicator?>? addCmd;

        /// <summary>
        /// Whatever is selected here at the moment Add runs is what the routing service receives
        /// with the communicator.
        /// </summary>
        private ISenderReceiver<CommunicationData>? inputToAdd;

        private RelayCommand<ISenderReceiver<CommunicationData>?>? removeCmd;

        public ObservableCollection<ISenderReceiver<CommunicationData>> Communicators { get; } = new();

        [JsonConstructor]
        public DataRoutingVM(int id)
        {
            Id = id;
        }

        [PreferredConstructor]
        public DataRoutingVM(DataRoutingService outputService, int id, IDispatcher dispatcher)
            : this(id)
        {
            this.dataService = outputService ?? throw new ArgumentNullException(nameof(outputService));
            this.dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
        }

        [JsonIgnore]
        public RelayCommand<ICommunicator?> AddCmd => this.addCmd ??= new RelayCommand<ICommunicator?>(c => this.Add(c!), c => c?.IsConnected ?? false);

        [PrimaryKey]
        public int Id { get; set; }

        public ISenderReceiver<CommunicationData>? InputToAdd
        {
            get => this.inputToAdd;
            set => this.Set(ref this.inputToAdd, value);
        }

        [JsonIgnore]
        public RelayCommand<ISenderReceiver<CommunicationData>?> RemoveCmd => this.removeCmd ??= new RelayCommand<ISenderReceiver<CommunicationData>?>(this.Remove!);

        /// <summary>
        /// Unlike the sibling view model, this touches the bound collection directly, so callers
        /// off the UI thread go through the dispatcher, as ApplySettingsAsync does.
        /// </summary>
        public void Add(ISenderReceiver<CommunicationData> communicator)
        {
            this.Communicators.Add(communicator);
            this.dataService.Add(communicator, this.InputToAdd);
        }

        /// <summary>
        /// Copies the clone's communicators into the collection only. The routing service is not
        /// told about them, and no connection is started.
        /// </summary>
        public void ApplySettings(DataRoutingVM clone)
        {
            if (clone is null)
            {
                throw new ArgumentNullException(nameof(clone));
            }

            this.Communicators.AddRange(clone.Communicators);
        }

        /// <summary>
        /// Has no type filter: every communicator in the clone starts connecting without being
        /// awaited and is routed with the current InputToAdd. A non-DataRoutingVM argument throws
        /// InvalidCastException.
        /// </summary>
        public Task ApplySettingsAsync(object clone)
        {
            var clonedDataRoutingVM = (DataRoutingVM)clone;

            foreach (var item in clonedDataRoutingVM.Communicators)
            {
                if (item is ICommunicator c)
                {
                    c.ConnectAsync();
                }

                this.dispatcher.Invoke(() => this.Add(item));
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Starts a disconnect without awaiting it, then removes the communicator from both the
        /// view and the routing service.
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

            this.Communicators.Remove(communicator);
            this.dataService.Remove(communicator);
        }
    }
}
