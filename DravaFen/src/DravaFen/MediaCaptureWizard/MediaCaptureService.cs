/*
 * Keeps the media capture settings: the folder, the file name, whether a custom folder structure
 * is used and whether the wizard shows. When any of the first three changes, the folder and name
 * are pushed to the frame grab service and the recording view model. Commands open the folder in
 * Explorer, pick a folder, move the wizard to the per-media folders page, or reset to the settings
 * page through the transitioner. ApplySettingsAsync copies a saved clone through the same setters,
 * so the same push runs.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop;
using SoldeNia.Core.Desktop.Services;
using SoldeNia.Standard.Interfaces;
using DravaFen.Services;
using DravaFen.ViewModels;
using SymeBex.Attributes;
using SymeBex.DVR.ViewModels;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;

namespace DravaFen.MediaCaptureWizard
{
	/// <summary>
	/// The MediaCaptureService class provides interfaces to frame capture and media set to save the resulting data
	/// Data is displayed using gallery wizard page
	/// </summary>
	[Obfuscation(Exclude = true)]
	public class MediaCaptureService : ObservableObject, ISetting, IId
	{
		#region Fields

		/// <summary>
		/// Stays null when built through the JSON constructor, which is why the commands call
		/// dialog?.Show.
		/// </summary>
		private SoldeNia.Core.Desktop.Messaging.Interfaces.IDialogService dialog;
		private int id;
		private bool isCustomFolderStructure;
		/// <summary>
		/// Starts empty, which ApplyMediaSettings treats as no folder chosen and skips.
		/// </summary>
		private string mediaCaptureDirectory = "";
		private string mediaFilename;
		private RelayCommand resetMediaWizardCmd;

		private RelayCommand reviewMediaCmd;
		private RelayCommand selectDirectoryCmd;
		private RelayCommand setStructureCmd;
		private bool showMediaCaptureWizard;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Deserialization path; a saved copy only carries the settings.
		/// </summary>
		[JsonConstructor]
		public MediaCaptureService(int id)
		{
			this.id = id;
		}

		[PreferredConstructor]
		public MediaCaptureService(int id, SoldeNia.Core.Desktop.Messaging.Interfaces.IDialogService dialog) : this(id)
		{
			this.dialog = dialog;
		}

		#endregion Constructors

		#region Properties
		[JsonIgnore]
		public RelayCommand ReviewMediaCmd => reviewMediaCmd ??= new RelayCommand(() =>
		{
			// Directory.Exists is false for an empty or missing folder, so the user gets a message
			// instead of Explorer starting.
			if (Directory.Exists(MediaCaptureDirectory))
			{
				try
				{
					// If starting Explorer throws, the catch asks the user to open the folder by
					// hand.
					Process.Start(new ProcessStartInfo { Arguments = MediaCaptureDirectory, FileName = "explorer.exe" });
				}
				catch
				{
					dialog?.Show($"Unable to open {MediaCaptureDirectory}. Try opening manually from Windows Explorer.");
				}
			}
			else
			{
				dialog?.Show($"{MediaCaptureDirectory} Directory does not exist!");
			}
		});

		[JsonIgnore]
		public RelayCommand SetStructureCmd => setStructureCmd ??= new RelayCommand(() =>
		{
			// Setting the flag first makes ApplyMediaSettings return early, so later folder or
			// name changes no longer reach the targets. The transition then shows the folders
			// page.
			IsCustomFolderStructure = true;
			MediaCaptureTransitionerService?.TransitionToViewModel(typeof(Features.MediaCaptureWizard.MediaFoldersFiles));
		});

		[JsonIgnore]
		public TransitionerService MediaCaptureTransitionerService { get; set; }

		[JsonIgnore]
		public BlackboxService BlackboxService { get; set; }
		public SoldeNia.Core.Desktop.Messaging.Interfaces.IDialogService Dialog
		{
			get => dialog;
		}
		[JsonIgnore]
		public RelayCommand SelectDirectoryCmd => selectDirectoryCmd ??= new RelayCommand(() =>
		{
			var folderDialog = new System.Windows.Forms.FolderBrowserDialog();

			// On cancel nothing changes; on OK the setter pushes the new path and the wizard is
			// hidden.
			if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				MediaCaptureDirectory = folderDialog.SelectedPath;
				ShowMediaCaptureWizard = false;
			}
		});
		/// <summary>
		/// With a custom structure each kind of media keeps the folder and name set for it;
		/// otherwise all of them go into MediaCaptureDirectory under MediaFilename.
		/// </summary>
		public bool IsCustomFolderStructure
		{
			get => isCustomFolderStructure;
			set
			{
				if (Set(nameof(IsCustomFolderStructure), ref isCustomFolderStructure, value))
				{
					ApplyMediaSettings();
				}
			}
		}
		public bool ShowMediaCaptureWizard
		{
			get => showMediaCaptureWizard;
			set => Set(nameof(ShowMediaCaptureWizard), ref showMediaCaptureWizard, value);
		}
		[JsonIgnore]
		public RelayCommand ResetMediaWizardCmd => resetMediaWizardCmd ??= new RelayCommand(() =>
		{
			// Turning the custom structure off first pushes the current folder and name once.
			// Emptying the folder next makes the later calls return early, so the targets keep
			// those values.
			IsCustomFolderStructure = false;
			MediaCaptureDirectory = "";
			MediaFilename = null;
			ShowMediaCaptureWizard = true;
			MediaCaptureTransitionerService?.TransitionToViewModel(typeof(Features.MediaCaptureWizard.MediaCaptureSettings));
		});
		/// <summary>
		/// Set from outside; while it is null, ApplyMediaSettings skips it.
		/// </summary>
		[JsonIgnore]
		public FrameGrabService FrameGrabService { get; set; }

		public string MediaCaptureDirectory
		{
			get => mediaCaptureDirectory;
			set
			{
				// Set returns true only when the value changes, so assigning the same path does
				// not push it again.
				if (Set(nameof(MediaCaptureDirectory), ref mediaCaptureDirectory, value))
				{
					ApplyMediaSettings();
				}
			}
		}
		/// <summary>
		/// There is no setter, so Id comes only from a constructor argument.
		/// </summary>
		[PrimaryKey]
		public int Id
		{
			get => id;
		}
		public string MediaFilename
		{
			get => mediaFilename;
			set
			{
				if (Set(nameof(MediaFilename), ref mediaFilename, value))
				{
					ApplyMediaSettings();
				}
			}
		}
		[JsonIgnore]
		public SoldeNiaRecordingVM SoldeNiaRecordingVM { get; set; }

		#endregion Properties

		#region Methods

		/// <summary>
		/// The flag is copied before the folder and name. So if the clone uses a custom structure,
		/// the folder and name are stored without being pushed. A clone of another type throws
		/// InvalidCastException.
		/// </summary>
		public Task ApplySettingsAsync(object clone)
		{
			var c = (MediaCaptureService)clone;
			IsCustomFolderStructure = c.IsCustomFolderStructure;
			MediaCaptureDirectory = c.MediaCaptureDirectory;
			MediaFilename = c.MediaFilename;
			ShowMediaCaptureWizard = c.ShowMediaCaptureWizard;

			return Task.CompletedTask;
		}

		/// <summary>
		/// Points the stills and the recordings of the channel at MediaCaptureDirectory and
		/// MediaFilename, unless a custom structure is set or no folder is chosen.
		/// </summary>
		private void ApplyMediaSettings()
		{
			// Example: custom off, folder D:\Captures and a null name set only the Directory of
			// each present target, leaving its Filename unchanged.
			if (IsCustomFolderStructure || string.IsNullOrEmpty(MediaCaptureDirectory))
			{
				return;
			}

			// Both targets receive this same DirectoryInfo instance.
			var folder = new DirectoryInfo(MediaCaptureDirectory);
			if (FrameGrabService != null)
			{
				FrameGrabService.Directory = folder;
				// A null or empty name leaves the target's current Filename in place.
				if (!string.IsNullOrEmpty(MediaFilename))
				{
					FrameGrabService.Filename = MediaFilename;
				}
			}
			if (SoldeNiaRecordingVM != null)
			{
				SoldeNiaRecordingVM.Directory = folder;
				if (!string.IsNullOrEmpty(MediaFilename))
				{
					SoldeNiaRecordingVM.Filename = MediaFilename;
				}
			}
		}

		#endregion Methods
	}
}
