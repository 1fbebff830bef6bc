using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MLCHARGENLib;
using DravaFen.ViewModels;
using HubConnection = Microsoft.AspNetCore.SignalR.Client.HubConnection;

namespace DravaFen.Features.Data {
	public class DataStreamingService {
		private readonly HubConnection clientHub;
		private readonly SoldeNiaMultiStreamingVM videoStream;
		/// <summary>
		/// Kept per instance, so one channel's data does not hold back another's; it starts empty.
		/// </summary>
		private string lastSent = string.Empty;
	}
}
