using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SymeBex.Interfaces;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Rayfin
{
	public class LaserSettingsVM : ObservableObject
	{
		private readonly RestHelper restHelper;

		private readonly IDispatcher dispatcher;

		/// <summary>
		/// The parameter arrives as a string from the view.
		/// </summary>
		private RelayCommand<string> mantaRayInvertCmd;

		/// <summary>
		/// The bool parameter is the requested on/off state, not a toggle of the current state.
		/// </summary>
		private RelayCommand<bool> toggleLaserCmd;

		private bool laserIsOn;

		private bool isInverted;

		[JsonIgnore]
		public bool LaserIsOn => laserIsOn;

		[JsonIgnore]
		public RelayCommand<string> MantaRayInvertCmd => mantaRayInvertCmd;

		[JsonIgnore]
		public bool IsInverted => isInverted;

		[JsonIgnore]
		public RelayCommand<bool> ToggleLaserCmd => toggleLaserCmd;
	}
}
