/*
 * Groups the view-models that control one camera and gives them all the RestHelper taken from the
 * IP service, so they talk to the same address. The address moves in a loop: when the network
 * view-model reports a new IP, that IP is written to the input. The input's IP change then updates
 * the IP service and refreshes every sub-view-model. GetStateAsync runs all the reads at once.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.CommandWpf;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;
using System;
using System.Threading.Tasks;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SymeBex.Interfaces;

namespace DravaFen.Features.Rayfin
{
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

		/// <summary>
		/// The sub-view-models share the camera address of the IP service, which follows the input's
		/// IP and the address the camera takes after a network change.
		/// </summary>
		public RayfinService(RayfinIPService rayfinIPService, RayfinRTSPInputVM rayfinInput, IDialogService dialog, IDispatcher dispatcher, Func<string> pathGrabber, Action takeFramegrab)
		{
			this.rayfinIPService = rayfinIPService;
			RestHelper restHelper = rayfinIPService.RestHelper;
			RayfinInput = rayfinInput;
			PanAndTilt = new PanAndTiltVM(restHelper);
			WhiteBalance = new WhiteBalanceVM(restHelper, dispatcher);
			Network = new RayfinNetworkVM(restHelper);
			AuxDevicesVM = new AuxDevicesVM(restHelper);
			LaserSettings = new LaserSettingsVM(restHelper, dispatcher);
			LEDSettings = new LEDSettingsVM(restHelper, dialog);
			RayfinControl = new RayfinControlVM(rayfinInput.Id, restHelper, dialog, dispatcher, pathGrabber, takeFramegrab);
			rayfinInput.PropertyChanged += (_, e) =>
			{
				if (e.PropertyName == nameof(RayfinRTSPInputVM.IP))
				{
					rayfinIPService.IPAddress = rayfinInput.IP;
					// The refresh is started without being awaited, so the handler returns at once
					// and errors from the reads are not observed here.
					_ = GetStateAsync();
				}
			};
			Network.IPChanged += (_, _) => rayfinInput.IP = Network.IPAddress;
		}

		/// <summary>
		/// Reads every setting of the camera into the sub-view-models.
		/// </summary>
		public Task GetStateAsync()
		{
			// The reads run concurrently. The returned task faults if any read fails, but the
			// other reads still run to completion.
			return Task.WhenAll(RayfinControl.GetState(), WhiteBalance.GetState(), Network.GetState(), AuxDevicesVM.GetState(),
				LaserSettings.GetState(), LEDSettings.GetState(), PanAndTilt.GetState(), RayfinInput.GetQualityAsync());
		}
	}
}
