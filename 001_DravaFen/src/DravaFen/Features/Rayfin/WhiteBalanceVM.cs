using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Interfaces;

namespace DravaFen.Features.Rayfin {
	public partial class WhiteBalanceVM : ObservableObject {
		/// <summary>
		/// Gain steps for the colour channels are bounded to the range 0 to 3 inclusive.
		/// </summary>
		private const int MaxGain = 3;
		private const int MinGain = 0;
		/// <summary>
		/// Never assigned in this class, so it holds the default false.
		/// </summary>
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

		/// <summary>
		/// Fire-and-forget: the returned task is not awaited, so the command returns before the
		/// update finishes and any failure is not seen here.
		/// </summary>
		private void ExecuteUpdateG( int g ) {
			UpdateGAsync( g );
		}

		public float Green => g;

		/// <summary>
		/// Not awaited; consecutive commands may overlap while earlier updates are still running.
		/// </summary>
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
		/// <summary>
		/// Read-only to bindings; only this class changes the backing field.
		/// </summary>
		public bool IsAuto => isAuto;
	}
}
