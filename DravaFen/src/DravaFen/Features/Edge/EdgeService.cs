using DravaFen.Features.Channels;
using Microsoft.AspNetCore.SignalR.Client;
using SymeBex.FenreRia.Services;
using System;
using System.Threading.Tasks;

namespace DravaFen.Features.Edge
{
	/// <summary>
	/// Builds the services that talk to one edge server.
	/// </summary>
	public static class EdgeService
	{
		/// <summary>
		/// Network statistics against the server's host, a hub connection to the address (started by
		/// the view model's ConnectCmd; a close marks the view model disconnected) and the peer service.
		/// </summary>
		public static Task<(NetworkStatsService, HubConnection, PeerService)> Create(EdgeServerVM edgeServerVM, string address)
		{
			var uri = new Uri(address);
			var networkStatsService = new NetworkStatsService { Server = uri.Host };
			var hubConnection = new HubConnectionBuilder().WithUrl(uri).Build();
			hubConnection.Closed += (e) =>
			{
				edgeServerVM.IsConnected = false;
				return Task.CompletedTask;
			};
			return Task.FromResult((networkStatsService, hubConnection, new PeerService()));
		}
	}
}
