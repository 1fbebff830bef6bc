/*
 * Sends a media source through an encoder to a fixed address. StartAsync gets a transport from the
 * encoder, and StopAsync stops that transport and drops it. StopAsync can run before any start
 * because it checks the transport for null first.
 */
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using MPLATFORMLib;
using SoldeNia.Standard.Enum;
using SymeBex.DVR.Models;

namespace DravaFen.Features.Output
{
	/// <summary>
	/// Output of SoldeNia Inspector System stream via SRT transport.
	/// </summary>
	public class InspectorSRTOutput
	{
		// private readonly
		private readonly IEncoder srt;

		// private
		private string address;
		private bool isStarted;
		private ITransport transport;
		/// <summary>
		/// Passed to the encoder as a delegate, so the encoder reads Address when it calls it.
		/// </summary>
		private string DVROutputConfig() => Address;

		[JsonIgnore] 
		public TransmissionTypes TransmissionType => TransmissionTypes.Inspector;
		public bool IsStarted => isStarted;
		public string Address => address;

		public InspectorSRTOutput(IEncoder srt, string address)
		{
			this.srt = srt;
			this.address = address;
		}

		/// <summary>
		/// Sends source to Address.
		/// </summary>
		public async Task StartAsync(IMObject source)
		{
			transport = await srt.StartAsync(DVROutputConfig, source);
			// Set only after the encoder returns a transport; if StartAsync throws, IsStarted
			// keeps its old value.
			isStarted = true;
		}

		public async Task StopAsync()
		{
			if (transport != null)
			{
				await transport.StopAsync();
				// Cleared so that a second StopAsync does not stop the same transport again.
				transport = null;
			}
			isStarted = false;
		}
	}
}
