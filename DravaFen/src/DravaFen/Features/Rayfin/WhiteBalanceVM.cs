/*
 * Drives white balance settings through a REST endpoint: each command posts the wanted mode or
 * red, green and blue gains, and the state the server returns is applied to the bindable
 * properties on the dispatcher. The local r, g and b fields change only through Apply, so each
 * step command computes its new value from the last state the server reported. GetState reads the
 * current state without sending a change.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Interfaces;
using System;
using System.Threading.Tasks;
using DravaFen.Features.Rayfin.Models;

namespace DravaFen.Features.Rayfin {
	public partial class WhiteBalanceVM : ObservableObject {
		/// <summary>
		/// SendGains clamps every gain to the range 0 to 3; for example r = 2.95 with Up gives
		/// 3.05, which is sent as 3.
		/// </summary>
		private const int MaxGain = 3;
		private const int MinGain = 0;
		private static readonly bool DefaultWhiteBalance;
		private readonly IDispatcher dispatcher;
		private float b;
		private RelayCommand bDownCmd;
		private RelayCommand bUpCmd;
		private float g;
		private RelayCommand gDownCmd;
		private RelayCommand gUpCmd;
		private bool isAuto;
		private float r;
		private RelayCommand rDownCmd;
		private RestHelper restHelper;
		private RelayCommand rUpCmd;
		private RelayCommand toggleWhiteBalanceCmd;
		private RelayCommand<int> updateBCmd;
		private RelayCommand<int> updateGCmd;
		private RelayCommand<int> updateRCmd;

		public float Red => r;
		public RelayCommand GUpCmd { get; }
		public RelayCommand<int> UpdateGCmd { get; }
		public RelayCommand RDownCmd { get; }

		private void ExecuteUpdateG( int g ) {
			UpdateGAsync( g );
		}

		public float Green => g;

		private void ExecuteUpdateR( int r ) {
			UpdateRAsync( r );
		}

		public RelayCommand GDownCmd { get; }
		public RelayCommand RUpCmd { get; }
		public RelayCommand ToggleWhiteBalanceCmd { get; }

		private void ExecuteUpdateB( int b ) {
			UpdateBAsync( b );
		}

		public RelayCommand BUpCmd { get; }
		public RelayCommand<int> UpdateRCmd { get; }
		public RelayCommand BDownCmd { get; }
		public float Blue => b;
		public RelayCommand<int> UpdateBCmd { get; }
		public bool IsAuto => isAuto;

		/// <summary>
		/// How much one Up or Down changes a gain.
		/// </summary>
		private const float GainStep = 0.1f;

		public WhiteBalanceVM( RestHelper restHelper, IDispatcher dispatcher ) {
			this.restHelper = restHelper;
			this.dispatcher = dispatcher;
			// Each step reads r, g and b when the command runs, and those change only when a reply
			// is applied, so two quick presses before the first reply both send the same value,
			// such as 1.1 from 1.0.
			RUpCmd = rUpCmd = new RelayCommand( async () => await SendGains( r + GainStep, g, b ) );
			RDownCmd = rDownCmd = new RelayCommand( async () => await SendGains( r - GainStep, g, b ) );
			GUpCmd = gUpCmd = new RelayCommand( async () => await SendGains( r, g + GainStep, b ) );
			GDownCmd = gDownCmd = new RelayCommand( async () => await SendGains( r, g - GainStep, b ) );
			BUpCmd = bUpCmd = new RelayCommand( async () => await SendGains( r, g, b + GainStep ) );
			BDownCmd = bDownCmd = new RelayCommand( async () => await SendGains( r, g, b - GainStep ) );
			UpdateRCmd = updateRCmd = new RelayCommand<int>( ExecuteUpdateR );
			UpdateGCmd = updateGCmd = new RelayCommand<int>( ExecuteUpdateG );
			UpdateBCmd = updateBCmd = new RelayCommand<int>( ExecuteUpdateB );
			ToggleWhiteBalanceCmd = toggleWhiteBalanceCmd = new RelayCommand( async () => await ToggleWhiteBalance() );
		}

		/// <summary>
		/// The Update values are gains in hundredths, as the RGBConverter gives them.
		/// </summary>
		private Task UpdateRAsync( int r ) => SendGains( r / 100f, g, b );

		/// <summary>
		/// Same scaling as for red: a value of 150 becomes a green gain of 1.5, while red and blue
		/// are resent as they stand.
		/// </summary>
		private Task UpdateGAsync( int g ) => SendGains( r, g / 100f, b );

		private Task UpdateBAsync( int b ) => SendGains( r, g, b / 100f );

		public async Task ToggleWhiteBalance() {
			// The new mode is the inverse of the locally known isAuto, so the toggle follows the
			// last applied state rather than whatever the server holds now.
			Apply( await restHelper.PostAsync<WhiteBalanceState>( "whitebalance/mode", new { value = !isAuto } ) );
		}

		public async Task GetState() {
			Apply( await restHelper.GetAsync<WhiteBalanceState>( "whitebalance" ) );
		}

		private async Task SendGains( float red, float green, float blue ) {
			// All three gains go in every request, so changing one resends the other two as they
			// were last applied.
			WhiteBalanceState state = await restHelper.PostAsync<WhiteBalanceState>( "whitebalance/gains", new {
				red = Math.Clamp( red, MinGain, MaxGain ),
				green = Math.Clamp( green, MinGain, MaxGain ),
				blue = Math.Clamp( blue, MinGain, MaxGain )
			} );
			Apply( state );
		}

		private void Apply( WhiteBalanceState state ) {
			// Properties are set through the dispatcher so bindings update on its thread; each Set
			// notifies only when the value differs.
			dispatcher.Invoke( () => {
				Set( nameof( IsAuto ), ref isAuto, state.IsAuto );
				Set( nameof( Red ), ref r, state.Red );
				Set( nameof( Green ), ref g, state.Green );
				Set( nameof( Blue ), ref b, state.Blue );
			} );
		}
	}
}
