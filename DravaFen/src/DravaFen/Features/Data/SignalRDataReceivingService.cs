/*
 * An observable object that holds a SignalR hub connection, a relay service, a dispatcher, a
 * presentation input, a stream key and an observable Senders collection. All fields except
 * streamKey are readonly, and Senders has only a getter, so those can be given values only in a
 * constructor or an initializer.
 */
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Windows;
using ProtectionRuntime;
using GalaSoft.MvvmLight;
using Microsoft.AspNetCore.SignalR.Client;
using QRCoder;
using SoldeNia.Core.Desktop.Communicators;
using SoldeNia.Core.Desktop.Interfaces;
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Core.Desktop.Models;
using DravaFen.API;
using DravaFen.Features.Data;
using DravaFen.Services;
using DravaFen.ViewModels;
using SymeBex.DVR.Models;
using SymeBex.DVR.ViewModels;
using SymeBex.Interfaces;
using SymeBex.Models;
using SymeBex.Services;
using SymeBex.FenreRia.ViewModels;
using SymeBex.SubCUI;
using SymeBex.ViewModels;
using EmbedIOWebServerService = SymeBex.FenreRia.Services.EmbedIOWebServerService;
using Point = System.Drawing.Point;

namespace DravaFen.Features.Data
{
	/// <summary>
	/// Deriving from ObservableObject lets property setters raise change notifications for WPF
	/// bindings.
	/// </summary>
	public class SignalRDataReceivingService : ObservableObject
	{
		// Readonly
		private readonly HubConnection clientHub;
		private readonly DataRelayService dataOutputService;
		private readonly IDispatcher dispatcher;
		private readonly PresentationInputVM input;

		// private
		private string streamKey;

		// public
		public ObservableCollection<RelaySender> Senders { get; }
	}
}
