/*
 * Wraps a WebRTC output so that a view can start and stop streaming to an edge server address.
 * IsStreaming decides which of the two commands is enabled. When the server model raises
 * AddressChanged, the handler stops a running stream, stores the new address and starts the stream
 * again. Starting pushes the stored address and the bitrate read at construction into the output,
 * then starts it with the preview.
 */
using SymeBex.FenreRia.Models;
using SoldeNia.Standard.Interfaces;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Timer = System.Timers.Timer;
using System.Windows.Threading;
using SymeBex.DVR.Models;
using GalaSoft.MvvmLight.CommandWpf;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace DravaFen.Features.Edge
{
	public class EdgeWebRTCOutputVM : ObservableObject, ISetting, IId
	{
		
		private readonly EdgeServerModel model;
		
		private readonly SoldeNiaWebRTCOutput output;
		
		private readonly SoldeNiaPreview preview;
		
		private int bitrate;
		
		private bool isStreaming;
		
		private RelayCommand startCmd;
		
		private RelayCommand stopCmd;
		
		private bool wasStreaming;
		
		public EdgeWebRTCOutputVM(EdgeServerModel model, SoldeNiaWebRTCOutput output, SoldeNiaPreview preview)
		{
			this.model = model;
			this.output = output;
			this.preview = preview;
			bitrate = output.BitRate;
			// Both can-execute checks read IsStreaming, so Start is enabled only while stopped and
			// Stop only while running.
			startCmd = new RelayCommand(() => StartAsync(), () => !IsStreaming);
			stopCmd = new RelayCommand(() => StopAsync(), () => IsStreaming);
			this.model.AddressChanged += Model_AddressChanged;
		}
		
		/// <summary>
		/// A new edge server address is streamed to at once if the output was streaming.
		/// </summary>
		private async void Model_AddressChanged(object sender, System.Net.IPAddress e)
		{
			// The running state is captured before stopping because StopAsync clears IsStreaming,
			// and the restart below needs the earlier value.
			wasStreaming = IsStreaming;
			if (wasStreaming)
				await StopAsync();
			Address = e.ToString();
			if (wasStreaming)
				await StartAsync();
		}
		
		private async Task StartAsync()
		{
			output.PropsSet("soldenia:address", Address);
			output.BitRate = Bitrate;
			await output.StartAsync(preview);
			// The flag is set only after the output's start completes, so if StartAsync throws,
			// IsStreaming stays false.
			Set(nameof(IsStreaming), ref isStreaming, true);
		}
		
		private async Task StopAsync()
		{
			await output.StopAsync();
			Set(nameof(IsStreaming), ref isStreaming, false);
		}
		
		[JsonIgnore]
		public RelayCommand StartCmd => startCmd;
		
		public int Bitrate => bitrate;
		
		[JsonIgnore]
		public RelayCommand StopCmd => stopCmd;
		
		public bool IsStreaming => isStreaming;
		
		public int Id { get; set; }
		
		public string Address { get; private set; }
		
		public Task ApplySettingsAsync(object clone)
		{
			return Task.CompletedTask;
		}
	}
}
