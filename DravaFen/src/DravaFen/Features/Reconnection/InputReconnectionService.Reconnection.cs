using DravaFen.Features.Clients;
using DravaFen.ViewModels;

namespace DravaFen.Features.Reconnection {
	public partial class InputReconnectionService {
		public InputReconnectionService( PresentationInputVM input, PresentationSourcesService presentationSourcesService ) {
			Input = input;
			this.presentationSourcesService = presentationSourcesService;
			Input.Connected += Input_Connected;
			Input.Disconnected += Input_Disconnected;
		}

		/// <summary>
		/// A dropped link starts reconnecting; a stop by the user does not.
		/// </summary>
		private void StartReconnection( ) {
			if ( userStopped )
				return;
			SetIsReconnecting( true );
		}

		private void StopReconnection( ) {
			SetIsReconnecting( false );
		}

		private void SetIsReconnecting( bool value ) {
			if ( Set( nameof( IsReconnecting ), ref isReconnecting, value ) )
				IsReconnectingChanged?.Invoke( this, value );
		}
	}
}
