using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Extras;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using SoldeNia.Core.Commands;
using SoldeNia.Core.Conversion;
using SoldeNia.Core.Desktop;
using SoldeNia.Core.Desktop.Dialog;
using SoldeNia.Core.Desktop.Services;
using SoldeNia.Standard.Interfaces;
using DravaFen.Services;
using DravaFen.ViewModels;
using SymeBex.Attributes;
using SymeBex.DVR.ViewModels;
using System.Reflection;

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

		private SoldeNia.Core.Desktop.Messaging.Interfaces.IDialogService dialog;
		private int id;
		private bool isCustomFolderStructure;
		/// <summary>
		/// Starts empty rather than null so the path can be used before a folder is picked.
		/// </summary>
		private string mediaCaptureDirectory = "";
		private string mediaFilename;
		private RelayCommand resetMediaWizardCmd;

		private RelayCommand reviewMediaCmd;
		private RelayCommand selectDirectoryCmd;
		private RelayCommand setStructureCmd;
		private bool showMediaCaptureWizard;

		#endregion Fields

		#region Properties
		/// <summary>
		/// Commands and injected services are left out of JSON so only the settings values are
		/// saved.
		/// </summary>
		[JsonIgnore]
		public RelayCommand ReviewMediaCmd { get; }

		[JsonIgnore]
		public RelayCommand SetStructureCmd { get; }

		[JsonIgnore]
		public TransitionerService MediaCaptureTransitionerService { get; set; }

		[JsonIgnore]
		public BlackboxService BlackboxService { get; set; }
		/// <summary>
		/// Read-only here; the dialog service is held in a private field.
		/// </summary>
		public SoldeNia.Core.Desktop.Messaging.Interfaces.IDialogService Dialog
		{
			get => dialog;
		}
		[JsonIgnore]
		public RelayCommand SelectDirectoryCmd { get; }
		/// <summary>
		/// Only a getter is shown, so this flag is not set through the property.
		/// </summary>
		public bool IsCustomFolderStructure
		{
			get => isCustomFolderStructure;
		}
		public bool ShowMediaCaptureWizard
		{
			get => showMediaCaptureWizard;
		}
		[JsonIgnore]
		public RelayCommand ResetMediaWizardCmd { get; }
		[JsonIgnore]
		public FrameGrabService FrameGrabService { get; set; }

		public string MediaCaptureDirectory
		{
			get => mediaCaptureDirectory;
		}
		/// <summary>
		/// Marked as the key used to identify this setting record.
		/// </summary>
		[PrimaryKey]
		public int Id
		{
			get => id;
		}
		public string MediaFilename
		{
			get => mediaFilename;
		}
		[JsonIgnore]
		public SoldeNiaRecordingVM SoldeNiaRecordingVM { get; set; }

		#endregion Properties
	}
}
