using System.Reflection;
using SoldeNia.Core.Desktop.Communicators;
using SymeBex.Attributes;

namespace DravaFen.Features.Data {
	/// <summary>
	/// Excluded from renaming so the public member names stay stable for reflection and binding.
	/// </summary>
	[Obfuscation( Exclude = true )]
	public class NamedUDPCommunicator : SoldeNiaObservableUDP {
		private string name;

		/// <summary>
		/// Parameterless constructor; the name is given through Name.
		/// </summary>
		public NamedUDPCommunicator() {
		}

		public string Name { get => name; set => name = value; }
	}
}
