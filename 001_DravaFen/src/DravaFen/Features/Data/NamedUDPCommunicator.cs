using System.Reflection;
using SoldeNia.Core.Desktop.Communicators;
using DravaFen.DataAccessLayer.Enums;
using SymeBex.Attributes;

namespace DravaFen.Features.Data {
	/// <summary>
	/// Excluded from renaming so the public member names stay stable for reflection and binding.
	/// </summary>
	[Obfuscation( Exclude = true )]
	public class NamedUDPCommunicator : SoldeNiaObservableUDP {
		private string name;

		/// <summary>
		/// Parameterless constructor; the name field is left null.
		/// </summary>
		public NamedUDPCommunicator() {
		}

		public string Name => name;
	}
}
