using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.Standard.Interfaces;
using DravaFen.Features.Channels;
using DravaFen.Services;
using SymeBex.Attributes;
using SymeBex.Extensions;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Edge
{
	public class EdgeServerVM : ObservableObject, IId, ISetting
	{
		#region Fields

		private readonly IDispatcher dispatcher;
		private readonly EdgeServerModel edgeServer;
		private readonly Func<IEnumerable<string>> names;
		private string address;
		private RelayCommand connectCmd;
		private RelayCommand disconnectCmd;
		private HubConnection hubConnection;
		private bool isConnected;
		private NetworkStatsService networkStatsService;
		private PeerService peerService;
		private RelayCommand<SelectionChangedEventArgs> selectIdentityCmd;

		/// <summary>
		/// Each output view model is paired with a function that supplies its name when asked.
		/// </summary>
		private readonly (EdgeWebRTCOutputVM VM, Func<string> Name)[] outputs;

		#endregion Fields

		#region Constructors

		public EdgeServerVM(IDispatcher dispatcher, EdgeServerModel edgeServer, Func<IEnumerable<string>> names, (EdgeWebRTCOutputVM VM, Func<string> Name)[] outputs)
		{
			this.dispatcher = dispatcher;
			this.edgeServer = edgeServer;
			this.names = names;
			this.outputs = outputs;
			// Starts the hub connection made for the current Address.
			ConnectCmd = new RelayCommand(async () =>
			{
				await hubConnection.StartAsync();
				IsConnected = true;
			}, () => hubConnection != null && !IsConnected);
		}

		#endregion Constructors

		#region Properties
		/// <summary>
		/// Maps each identity to its source names.
		/// </summary>
		public Dictionary<EdgeIdentity, IEnumerable<string>> Sources { get; } = new();

		[JsonIgnore]
		public RelayCommand ConnectCmd { get; }

		public NetworkStatsService NetworkStatsService
		{
			get => networkStatsService;
		}
		public ObservableCollection<string> Channels { get; } = new();

		public string Address
		{
			get => address;
			// Setting stores the address and starts EdgeService.Create on a worker thread, which
			// replaces the stats, hub and peer services when it finishes.
			set
			{
				address = value;
				Task.Run(async () => (networkStatsService, hubConnection, peerService) = await EdgeService.Create(this, value));
			}
		}

		public RelayCommand<SelectionChangedEventArgs> SelectIdentityCmd
		{
			get => selectIdentityCmd ?? (selectIdentityCmd = new RelayCommand<SelectionChangedEventArgs>((e) =>
			{
				// An empty AddedItems means nothing was selected, so the event is marked handled
				// and no hub call is made.
				if (e.AddedItems.Count < 1)
					e.Handled = true;
				else
					hubConnection
					.InvokeAsync("SelectIdentity", (string)e.AddedItems[0])
							.ContinueWith((task) =>
							{
						dispatcher.Invoke(() => {
									// Cleared on the dispatcher with the refill below, so code
									// bound to Channels sees both from the UI thread.
									Channels.Clear();
									var channelNames = names();
									// A null result from names is shown as one error entry in
									// Channels instead of leaving the list empty.
									if (channelNames != null)
									{
										foreach (var name in channelNames)
										{
											Channels.Add(name);
										}
									}
									else
									{
										Channels.Add("Error: Edge Server names returned null");
									}
						});

							});
			}));
		}

		public event EventHandler<bool> IsConnectedChanged;

		[JsonIgnore]
		public RelayCommand DisconnectCmd
		{
			get => disconnectCmd ?? (disconnectCmd = new RelayCommand(
				() =>
				{
						// Reset is not awaited, so IsConnected turns false before the server has
						// answered. Without a connection there is nothing to reset.
						hubConnection?.InvokeAsync("Reset");
					IsConnected = false;
				},
				() => IsConnected));
		}

		public bool IsConnected
		{
			get => isConnected;
			set
			{
				// The event is raised only on a real change, so setting the same value twice
				// notifies listeners once.
				if (isConnected != value)
				{
					isConnected = value;
					IsConnectedChanged?.Invoke(this, value);
				}
			}
		}

		public int Id { get; set; }

		#endregion Properties

		/// <summary>
		/// Takes the saved address, which connects the services to that edge server again.
		/// </summary>
		public Task ApplySettingsAsync(object clone)
		{
			Address = ((EdgeServerVM)clone).Address;
			return Task.CompletedTask;
		}
	}
}
