/*
 * Collects the inputs that are currently reconnecting into one observable list for the UI. Each
 * InputReconnectionService passed in at construction raises IsReconnectingChanged. The handler
 * adds or removes that service on the dispatcher, then recomputes IsReconnecting from the list's
 * count. Commands and help-panel state are exposed as bindable properties beside it.
 */
using System.Collections.ObjectModel;
using System.Timers;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using DravaFen.Features.Reconnection;
using SymeBex.Interfaces;

namespace DravaFen.Features {
	public class MultiInputReconnectionService : ObservableObject {
		private readonly IDispatcher dispatcher;
		private readonly System.Collections.Generic.IEnumerable<InputReconnectionService> inputReconnectionServices;
		private Timer additionalHelpTimer;
		private bool isReconnecting;
		private bool isStopExecuting;
		private bool showAdditionalHelp;
		private bool isAdditionalHelpMinimized;
		private RelayCommand stopCmd;
		private RelayCommand<bool> toggleAdditionalHelpCmd;

		/// <summary>
		/// Lists each input while it reconnects; IsReconnecting is true while any does.
		/// </summary>
		public MultiInputReconnectionService( IDispatcher dispatcher, System.Collections.Generic.IEnumerable<InputReconnectionService> inputReconnectionServices ) {
			this.dispatcher = dispatcher;
			this.inputReconnectionServices = inputReconnectionServices;
			ReconnectingInputs = new ObservableCollection<InputReconnectionService>( );
			// Handlers are attached once, while enumerating the sequence here, so only the
			// services present at construction are tracked.
			foreach ( var service in inputReconnectionServices )
				service.IsReconnectingChanged += InputReconnectionService_IsReconnectingChanged;
		}

		private void InputReconnectionService_IsReconnectingChanged( object sender, bool e ) {
			// Running the update through the dispatcher keeps changes to the bound
			// ReconnectingInputs collection on the dispatcher's thread.
			dispatcher.Invoke( ( ) => {
				var service = (InputReconnectionService)sender;
				if ( e )
					ReconnectingInputs.Add( service );
				else
					ReconnectingInputs.Remove( service );
				// IsReconnecting comes from the count, not from e, so with two inputs reconnecting
				// it stays true until both have reported false; Set raises a change only when the
				// value flips.
				Set( nameof( IsReconnecting ), ref isReconnecting, ReconnectingInputs.Count > 0 );
			} );
		}

		private bool CanExecuteStop( ) => !IsStopExecuting;

		public RelayCommand StopCmd { get; }

		public ObservableCollection<InputReconnectionService> ReconnectingInputs { get; }

		public bool IsReconnecting => isReconnecting;

		public RelayCommand<bool> ToggleAdditionalHelpCmd => toggleAdditionalHelpCmd ??= new RelayCommand<bool>( ToggleAdditionalHelp );

		public bool IsStopExecuting => isStopExecuting;

		public bool IsAdditionalHelpMinimized {
			get => isAdditionalHelpMinimized;
			private set => Set( ref isAdditionalHelpMinimized, value );
		}

		public bool ShowAdditionalHelp => showAdditionalHelp;

		private void ToggleAdditionalHelp( bool b ) => IsAdditionalHelpMinimized = b;
	}
}
