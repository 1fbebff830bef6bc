using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Rayfin
{
	public class LEDSettingsVM : ObservableObject
	{
		private readonly RestHelper restHelper;

		private int lampBrightness;

		private int strobeBrightness;

		private RelayCommand lampBrightnessUpCmd;

		private RelayCommand lampBrightnessDownCmd;

		private RelayCommand strobeBrightnessUpCmd;

		private RelayCommand strobeBrightnessDownCmd;

		/// <summary>
		/// Like the strobe toggle, this takes the desired state from the view rather than flipping
		/// the current value.
		/// </summary>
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

		/// <summary>
		/// Brightness is bounded from 0 to 100 inclusive; the Can methods disable the step commands
		/// at either end. For example, at 100 Up is disabled and Down is enabled.
		/// </summary>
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
	}
}
