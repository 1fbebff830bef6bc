/*
 * Keeps the folder shared with frame grab services and recordings, stored as a setting keyed by
 * Id. The full constructor builds a command that opens a folder picker and, on OK, gives the
 * chosen folder to ShareDirectory. An instance from the JSON constructor has no command and no
 * service lists, so it only carries a folder value.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;

using SoldeNia.Standard.Attributes;
using SoldeNia.Standard.Interfaces;

using DravaFen.Services;

using SymeBex.Attributes;
using SymeBex.DVR.Converters;

using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace DravaFen.Features.Rayfin
{
    [Obfuscation(Exclude = true)]
    public class DirectoryVM : ObservableObject, ISetting, IId
    {
        private readonly IEnumerable<FrameGrabService> stillServices;
        private readonly IEnumerable<SymeBex.DVR.ViewModels.SoldeNiaRecordingVM> soldeNiaRecordingVMs;

        private DirectoryInfo directory;
        private RelayCommand? selectDirectoryCmd;

        [JsonIgnore]
        public RelayCommand SelectDirectoryCmd { get; }
        [PrimaryKey] public int Id { get; set; }
        /// <summary>
        /// Converted with StringToDirectoryInfoConverter when the setting is stored or restored.
        /// </summary>
        [PropertyConverter(typeof(StringToDirectoryInfoConverter))]
        public DirectoryInfo Directory
        {
            get => directory;
            // Picking the same folder twice still raises PropertyChanged, since each pick makes a
            // new DirectoryInfo and DirectoryInfo compares by reference.
            set => Set(nameof(Directory), ref directory, value);
        }

        /// <summary>
        /// Used when restoring from JSON; such an instance serves only as a settings source for
        /// ApplySettingsAsync.
        /// </summary>
        [JsonConstructor]
        public DirectoryVM(int id)
        {
            Id = id;
        }

        /// <summary>
        /// The constructor the MvvmLight container uses when it builds this class.
        /// </summary>
        [PreferredConstructor]
        public DirectoryVM(int id, IEnumerable<FrameGrabService> stillServices, IEnumerable<SymeBex.DVR.ViewModels.SoldeNiaRecordingVM> soldeNiaRecordingVMs)
            : this(id)
        {
            this.stillServices = stillServices;
            this.soldeNiaRecordingVMs = soldeNiaRecordingVMs;
            SelectDirectoryCmd = selectDirectoryCmd = new RelayCommand(() =>
            {
                var folderDialog = new System.Windows.Forms.FolderBrowserDialog();

                // Cancelling the dialog leaves this folder and every service's folder unchanged.
                if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    ShareDirectory(new DirectoryInfo(folderDialog.SelectedPath));
                }
            });
        }

        /// <summary>
        /// Restores the shared folder only; each frame grab service and recording keeps the folder it
        /// restored itself.
        /// </summary>
        public Task ApplySettingsAsync(object clone)
        {
            // Throws InvalidCastException if clone is not a DirectoryVM.
            Directory = ((DirectoryVM)clone).Directory;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets the directory here and on every frame grab service and recording.
        /// </summary>
        private void ShareDirectory(DirectoryInfo value)
        {
            Directory = value;
            // Each service and recording gets the same DirectoryInfo instance, not a copy.
            foreach (FrameGrabService stillService in stillServices)
            {
                stillService.Directory = value;
            }
            foreach (SymeBex.DVR.ViewModels.SoldeNiaRecordingVM recordingVM in soldeNiaRecordingVMs)
            {
                recordingVM.Directory = value;
            }
        }
    }
}
