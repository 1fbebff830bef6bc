using System.IO;
using System.Reflection;
using System.Windows.Forms;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SoldeNia.Standard.Interfaces;
using DravaFen.Attributes;
using SymeBex.Attributes;
using SymeBex.Interfaces;

namespace DravaFen.Features.Data {
	/// <summary>
	/// Excluded from renaming so the reflection and JSON member names stay stable for the saved
	/// setting.
	/// </summary>
	[Obfuscation( Exclude = true )]
	public class DataLoggingService : ObservableObject, ISetting, IId {
		private readonly ILogger logger;
		private readonly MultiRecordingService multiRecordingService;
		private DirectoryInfo directory;
		private string filename;
		private RelayCommand openCmd;
		private RelayCommand selectDirectoryCmd;

		/// <summary>
		/// Commands are runtime-only and must stay out of the persisted JSON.
		/// </summary>
		[JsonIgnore]
		public RelayCommand SelectDirectoryCmd { get; }

		public string Filename => filename;

		/// <summary>
		/// Storage key for this setting record.
		/// </summary>
		[PrimaryKey]
		public int Id { get; set; }

		public DirectoryInfo Directory => directory;

		/// <summary>
		/// Opening needs a chosen directory; until one is selected, the command stays disabled.
		/// </summary>
		private bool CanOpen( ) => Directory != null;

		[JsonIgnore]
		public RelayCommand OpenCmd { get; }
	}
}
