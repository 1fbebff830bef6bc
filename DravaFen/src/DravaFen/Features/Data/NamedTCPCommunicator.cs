/*
 * Extends the observable TCP client with a Name that callers can read and replace at any time,
 * adding no other behaviour.
 */
using System.Reflection;
using System.Timers;
using System.Windows;
using ProtectionRuntime;
using SoldeNia.Core.Desktop.Communicators;
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Core.Desktop.Models;
using DravaFen.API;
using DravaFen.ViewModels;

namespace DravaFen.Features.Data
{
	[Obfuscation(Exclude = true)]
	public class NamedTCPCommunicator : SoldeNiaObservableTCPClient
	{
		private string name;

		/// <summary>
		/// The setter only assigns the field and raises no property-change notification.
		/// </summary>
		public string Name { get => name; set => name = value; }
	}
}
