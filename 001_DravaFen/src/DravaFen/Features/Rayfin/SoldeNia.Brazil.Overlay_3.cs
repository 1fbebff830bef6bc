using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.CommandWpf;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;

namespace DravaFen.Features.Rayfin
{
	/// <summary>
	/// Groups one camera's sub-view-models. All but RayfinInput are excluded from JSON, so only the
	/// input settings are serialized.
	/// </summary>
	public class RayfinService : ObservableObject
	{
		private readonly RayfinIPService rayfinIPService;

		[JsonIgnore]
		public PanAndTiltVM PanAndTilt { get; }

		[JsonIgnore]
		public WhiteBalanceVM WhiteBalance { get; }

		[JsonIgnore]
		public RayfinNetworkVM Network { get; }

		[JsonIgnore]
		public AuxDevicesVM AuxDevicesVM { get; }

		public RayfinRTSPInputVM RayfinInput { get; }

		[JsonIgnore]
		public LaserSettingsVM LaserSettings { get; }

		[JsonIgnore]
		public LEDSettingsVM LEDSettings { get; }

		[JsonIgnore]
		public RayfinControlVM RayfinControl { get; }
	}
}
