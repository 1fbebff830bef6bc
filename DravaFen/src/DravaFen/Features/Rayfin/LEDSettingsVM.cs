/*
 * Controls a camera's lamp and strobe over REST. Each command posts one value to an led route, and
 * the reply, a full LEDState, is written into the four observable properties. Brightness steps
 * move by one and are clamped to 0–100 before sending, and the can-execute checks stop the buttons
 * at those bounds. Every reply passes through Apply, so the displayed values are the ones the
 * device reported. Failures in a send are shown through the dialog service instead of being
 * thrown.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using DravaFen.Features.Rayfin.Models;
using SoldeNia.Core.Desktop.Messaging.Interfaces;

namespace DravaFen.Features.Rayfin
{
	public class LEDSettingsVM : ObservableObject
	{
		private readonly RestHelper restHelper;

		private readonly IDialogService dialogService;

		private int lampBrightness;

		private int strobeBrightness;

		private RelayCommand lampBrightnessUpCmd;

		private RelayCommand lampBrightnessDownCmd;

		private RelayCommand strobeBrightnessUpCmd;

		private RelayCommand strobeBrightnessDownCmd;

		private RelayCommand<bool> toggleLampCmd;

		private bool lampIsOn;

		private bool isStrobeEnabled;

		private RelayCommand<bool> toggleStrobeCmd;

		public RelayCommand LampBrightnessDownCmd => lampBrightnessDownCmd;

		[JsonIgnore]
		public RelayCommand<bool> ToggleStrobeCmd => toggleStrobeCmd;

		[JsonIgnore]
		public bool IsStrobeEnabled => isStrobeEnabled;

		[JsonIgnore]
		public bool LampIsOn => lampIsOn;

		public RelayCommand StrobeBrightnessDownCmd => strobeBrightnessDownCmd;

		public int LampBrightness => lampBrightness;

		[JsonIgnore]
		public RelayCommand<bool> ToggleLampCmd => toggleLampCmd;

		private bool CanStrobeBrightnessUp()
		{
			return StrobeBrightness < 100;
		}

		public int StrobeBrightness => strobeBrightness;

		private bool CanStrobeBrightnessDown()
		{
			return StrobeBrightness > 0;
		}

		public RelayCommand LampBrightnessUpCmd => lampBrightnessUpCmd;

		private bool CanLampBrightnessDown()
		{
			return LampBrightness > 0;
		}

		public RelayCommand StrobeBrightnessUpCmd => strobeBrightnessUpCmd;

		private bool CanLampBrightnessUp()
		{
			return LampBrightness < 100;
		}

		public LEDSettingsVM(RestHelper restHelper, IDialogService dialogService)
		{
			this.restHelper = restHelper;
			this.dialogService = dialogService;
			lampBrightnessUpCmd = new RelayCommand(async () => await LampBrightnessUp(), CanLampBrightnessUp);
			lampBrightnessDownCmd = new RelayCommand(async () => await LampBrightnessDown(), CanLampBrightnessDown);
			strobeBrightnessUpCmd = new RelayCommand(async () => await StrobeBrightnessUp(), CanStrobeBrightnessUp);
			strobeBrightnessDownCmd = new RelayCommand(async () => await StrobeBrightnessDown(), CanStrobeBrightnessDown);
			toggleLampCmd = new RelayCommand<bool>(async on => await ToggleLamp(on));
			toggleStrobeCmd = new RelayCommand<bool>(async on => await ToggleStrobe(on));
		}

		public Task ToggleLamp(bool on) => Send("led/lamp", on);

		public Task ToggleStrobe(bool on) => Send("led/strobe", on);

		/// <summary>
		/// The route receives the new absolute value, not a step. Example: at 42 this sends 43, and
		/// at 100 the clamp keeps it at 100.
		/// </summary>
		public Task LampBrightnessUp() => Send("led/lamp/brightness", Math.Min(LampBrightness + 1, 100));

		public Task LampBrightnessDown() => Send("led/lamp/brightness", Math.Max(LampBrightness - 1, 0));

		public Task StrobeBrightnessUp() => Send("led/strobe/brightness", Math.Min(StrobeBrightness + 1, 100));

		public Task StrobeBrightnessDown() => Send("led/strobe/brightness", Math.Max(StrobeBrightness - 1, 0));

		/// <summary>
		/// Unlike Send, this read does not catch exceptions, so they reach the caller.
		/// </summary>
		public async Task GetState()
		{
			Apply(await restHelper.GetAsync<LEDState>("led"));
		}

		private async Task Send(string route, object value)
		{
			try
			{
				// The value is wrapped in an anonymous object, so the request body holds a single
				// member named value. If the post throws, Apply is skipped and the properties keep
				// their last reported values.
				Apply(await restHelper.PostAsync<LEDState>(route, new { value }));
			}
			catch (Exception e)
			{
				// When no dialog service was given, the failure is swallowed without any message.
				dialogService?.Show($"The Rayfin did not take the command: {e.Message}", "Rayfin");
			}
		}

		private void Apply(LEDState state)
		{
			Set(nameof(LampIsOn), ref lampIsOn, state.LampIsOn);
			Set(nameof(IsStrobeEnabled), ref isStrobeEnabled, state.IsStrobeEnabled);
			Set(nameof(LampBrightness), ref lampBrightness, state.LampBrightness);
			Set(nameof(StrobeBrightness), ref strobeBrightness, state.StrobeBrightness);
			// The can-execute checks read the brightness properties, so all four commands are told
			// to requery after each update. This enables or disables the up and down buttons at 0
			// and 100.
			lampBrightnessUpCmd.RaiseCanExecuteChanged();
			lampBrightnessDownCmd.RaiseCanExecuteChanged();
			strobeBrightnessUpCmd.RaiseCanExecuteChanged();
			strobeBrightnessDownCmd.RaiseCanExecuteChanged();
		}
	}
}
