using SymeBex.FenreRia.Models;
using SoldeNia.Standard.Interfaces;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Timer = System.Timers.Timer;
using SymeBex.SubCUI.Interfaces;
using DravaFen.Messages;
using System.Windows.Threading;
using SymeBex.DVR.Models;
using GalaSoft.MvvmLight.CommandWpf;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace DravaFen.Features.Edge
{
	/// <summary>
	/// Settings for one WebRTC output of an edge server. The commands are excluded from JSON so
	/// that only state is persisted.
	/// </summary>
	public class EdgeWebRTCOutputVM : ObservableObject, ISetting, IId
	{
		
		private readonly EdgeServerModel model;
		
		private readonly SoldeNiaWebRTCOutput output;
		
		private readonly SoldeNiaPreview preview;
		
		private int bitrate;
		
		private bool isStreaming;
		
		private RelayCommand startCmd;
		
		private RelayCommand stopCmd;
		
		/// <summary>
		/// This records the streaming state before a change, so the stream can be resumed after
		/// settings are applied.
		/// </summary>
		private bool wasStreaming;
		
		[JsonIgnore]
		public RelayCommand StartCmd => startCmd;
		
		public int Bitrate => bitrate;
		
		[JsonIgnore]
		public RelayCommand StopCmd => stopCmd;
		
		public bool IsStreaming => isStreaming;
		
		public int Id { get; set; }
		
		public string Address { get; private set; }
		
		/// <summary>
		/// This completes at once and applies nothing, so the clone passed in is ignored.
		/// </summary>
		public Task ApplySettingsAsync(object clone)
		{
			return Task.CompletedTask;
		}
	}
}
