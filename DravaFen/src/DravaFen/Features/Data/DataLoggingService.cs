using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using SoldeNia.Standard.Attributes;
using SoldeNia.Standard.Interfaces;
using SymeBex.Attributes;
using SymeBex.DVR.Converters;
using SymeBex.Enums;
using SymeBex.Interfaces;
using SymeBex.Services;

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
		/// Used when reading the setting from JSON; such an instance has no logger and logs nothing.
		/// </summary>
		[JsonConstructor]
		public DataLoggingService( int id ) {
			Id = id;
		}

		/// <summary>
		/// Every line the relayed data sources receive goes to the log file while the channels record.
		/// </summary>
		[PreferredConstructor]
		public DataLoggingService( int id, ILogger logger, MultiRecordingService multiRecordingService, DataRelayService dataRelay ) : this( id ) {
			this.logger = logger;
			this.multiRecordingService = multiRecordingService;
			dataRelay.DataReceived += DataRelay_DataReceived;
		}

		/// <summary>
		/// Commands are runtime-only and must stay out of the persisted JSON.
		/// </summary>
		[JsonIgnore]
		public RelayCommand SelectDirectoryCmd => selectDirectoryCmd ??= new RelayCommand( SelectDirectory );

		public string Filename { get => filename; set => Set( nameof( Filename ), ref filename, value ); }

		/// <summary>
		/// Storage key for this setting record.
		/// </summary>
		[PrimaryKey]
		public int Id { get; set; }

		[PropertyConverter( typeof( StringToDirectoryInfoConverter ) )]
		public DirectoryInfo Directory { get => directory; set => Set( nameof( Directory ), ref directory, value ); }

		/// <summary>
		/// Opening needs a chosen directory; until one is selected, the command stays disabled.
		/// </summary>
		private bool CanOpen( ) => Directory != null;

		[JsonIgnore]
		public RelayCommand OpenCmd => openCmd ??= new RelayCommand( Open, CanOpen );

		public Task ApplySettingsAsync( object clone ) {
			var c = (DataLoggingService)clone;
			Directory = c.Directory;
			Filename = c.Filename;
			return Task.CompletedTask;
		}

		/// <summary>
		/// Shows the log folder.
		/// </summary>
		private void Open( ) {
			Process.Start( new ProcessStartInfo( Directory.FullName ) { UseShellExecute = true } );
		}

		private void SelectDirectory( ) {
			var folderDialog = new FolderBrowserDialog( );
			if ( folderDialog.ShowDialog( ) == DialogResult.OK ) {
				Directory = new DirectoryInfo( folderDialog.SelectedPath );
			}
		}

		/// <summary>
		/// Nothing is written outside a recording or before a folder and file name are chosen.
		/// </summary>
		private void DataRelay_DataReceived( object sender, string e ) {
			if ( multiRecordingService.RecordingState != RecordingStates.Recording || Directory == null || string.IsNullOrEmpty( Filename ) ) {
				return;
			}

			logger.LogAsync( e, new FileInfo( Path.Combine( Directory.FullName, Filename ) ) );
		}
	}
}
