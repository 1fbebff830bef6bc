/*
 * Tracks reconnection for one presentation input: the input's disconnect event starts a
 * reconnection, its connect event stops it, and a user stop only records the fact in userStopped.
 */
using System;
using System.Timers;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Core.Features.Client;
using DravaFen.Features.Clients;
using DravaFen.ViewModels;

namespace DravaFen.Features.Reconnection {
	public partial class InputReconnectionService : ObservableObject {
		private readonly string filename;
		private readonly PresentationSourcesService presentationSourcesService;
		private Timer inputTimer;
		private bool isReconnecting;
		private RelayCommand stopCmd;
		private bool userStopped;

		public PresentationInputVM Input { get; }

		private void Input_Disconnected( object sender, EventArgs e ) {
			StartReconnection();
		}

		public RelayCommand StopCmd { get; }

		public bool IsReconnecting => isReconnecting;

		private void Input_UserStopped( object sender, EventArgs e ) {
			userStopped = true;
		}

		private void Input_Connected( object sender, EventArgs e ) {
			StopReconnection();
		}

		/// <summary>
		/// MultiInputReconnectionService subscribes to this, listing the service while the value is
		/// true and dropping it when false.
		/// </summary>
		public event EventHandler<bool> IsReconnectingChanged;
	}
}
