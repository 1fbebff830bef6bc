/*
 * Controls a camera's laser over REST. The toggle and invert commands each post a boolean, and the
 * LaserState returned by a post or by GetState is applied to the two observable properties. Apply
 * runs through the dispatcher because the awaited call may resume off the UI thread.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SymeBex.Interfaces;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using DravaFen.Features.Rayfin.Models;

namespace DravaFen.Features.Rayfin
{
	public class LaserSettingsVM : ObservableObject
	{
		private readonly RestHelper restHelper;

		private readonly IDispatcher dispatcher;

		private RelayCommand<string> mantaRayInvertCmd;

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

		public LaserSettingsVM(RestHelper restHelper, IDispatcher dispatcher)
		{
			this.restHelper = restHelper;
			this.dispatcher = dispatcher;
			toggleLaserCmd = new RelayCommand<bool>(async on => await Send("laser", on));
			// The invert parameter arrives as a string and is parsed as a boolean. Only true or
			// false, in any letter case, are accepted; any other text makes bool.Parse throw.
			mantaRayInvertCmd = new RelayCommand<string>(async inverted => await Send("laser/invert", bool.Parse(inverted)));
		}

		public async Task GetState()
		{
			LaserState state = await restHelper.GetAsync<LaserState>("laser");
			dispatcher.Invoke(() => Apply(state));
		}

		private async Task Send(string route, bool value)
		{
			LaserState state = await restHelper.PostAsync<LaserState>(route, new { value });
			dispatcher.Invoke(() => Apply(state));
		}

		private void Apply(LaserState state)
		{
			Set(nameof(LaserIsOn), ref laserIsOn, state.LaserIsOn);
			Set(nameof(IsInverted), ref isInverted, state.IsInverted);
		}
	}
}
