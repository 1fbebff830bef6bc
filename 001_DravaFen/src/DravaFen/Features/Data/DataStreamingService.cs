using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MLCHARGENLib;
using SoldeNia.Core.Features.Playout;
using DravaFen.Controllers;
using DravaFen.Features.Data.Mapping;
using DravaFen.ViewModels;
using HubConnection = Microsoft.AspNetCore.SignalR.Client.HubConnection;

namespace DravaFen.Features.Data {
	public class DataStreamingService {
		private readonly HubConnection clientHub;
		private readonly SoldeNiaMultiStreamingVM videoStream;
		/// <summary>
		/// Static, so every instance shares it; it starts empty.
		/// </summary>
		private static string lastSent = string.Empty;
	}
}
