using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SoldeNia.Standard.Interfaces;
using DravaFen.API.Interfaces;
using DravaFen.Features.Inspector;
using SymeBex.Attributes;
using SymeBex.Interfaces;
using SymeBex.FenreRia.ViewModels;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using SoldeNia.Core.Desktop;
using SoldeNia.Standard.Attributes;
using SymeBex.DVR.Converters;

namespace DravaFen.Services
{
    /// <summary>
    /// Public names must stay as they are because settings are bound by name.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]  // Exclude this class from obfuscation
    public class FrameGrabService : ObservableObject, ISetting, IId, IInspectionFramegrabService, IPictureTaker
    {
        private readonly IDispatcher dispatcher;
        private readonly PreviewVM preview;
        private string filename;
        private DirectoryInfo path;
        private RelayCommand selectDirectoryCmd;
        private RelayCommand takeFramegrabCmd;

        /// <summary>
        /// Deserialization path; without a preview no still can be taken.
        /// </summary>
        [JsonConstructor]
        public FrameGrabService(int id)
        {
            Id = id;
        }

        [PreferredConstructor]
        public FrameGrabService(int id, PreviewVM preview, IDispatcher dispatcher)
        {
            Id = id;
            this.preview = preview ?? throw new ArgumentNullException(nameof(preview));
            this.dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
        }

        public event EventHandler FrameGrabTaken;

        public string Filename { get => filename; set => Set(nameof(Filename), ref filename, value); }

        /// <summary>
        /// Commands are not saved to the settings JSON.
        /// </summary>
        [JsonIgnore]
        public RelayCommand TakeFrameGrabCmd => takeFramegrabCmd ??= new RelayCommand(async () => await TakeFramegrabAsync());
        [JsonIgnore]
        public RelayCommand SelectDirectoryCmd => selectDirectoryCmd ??= new RelayCommand(() =>
        {
            var folderDialog = new System.Windows.Forms.FolderBrowserDialog();

            if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Directory = new DirectoryInfo(folderDialog.SelectedPath);
            }
        });

        public string GetFileExtension()
        {
            // Frame grabs are always saved as PNG.
            return ".png";
        }


        [PropertyConverter(typeof(StringToDirectoryInfoConverter))]
        public DirectoryInfo Directory { get => path; set => Set(nameof(Directory), ref path, value); }

        /// <summary>
        /// Identifies this settings record in storage.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }

        public Task ApplySettingsAsync(object clone)
        {
            var c = (FrameGrabService)clone;
            Directory = c.Directory;
            Filename = c.Filename;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Saves the preview's still into Directory, named by Filename (date tokens expanded, a
        /// number added when the name is taken). Without a folder the user is asked for one.
        /// </summary>
        public async Task TakeFramegrabAsync()
        {
            if (Directory == null)
            {
                dispatcher.Invoke(() => SelectDirectoryCmd.Execute(null));
            }

            if (Directory == null)
            {
                return;
            }

            Directory.Create();
            await TakePicture(GetPath());
        }

        /// <summary>
        /// The next free file in Directory named by Filename, date and channel tokens expanded, with
        /// the given extension (the frame grab's when none is given).
        /// </summary>
        public string GetPath(string extension = null)
        {
            var name = string.IsNullOrEmpty(Filename) ? $"${{yyyy}}${{MM}}${{dd}}-${{hh}}${{mm}}${{ss}}-channel{Id}" : Filename.Replace("${channel}", $"channel{Id}");
            return new ParsedFile(new FileInfo(Path.Combine(Directory.FullName, name + (extension ?? GetFileExtension())))).ToString();
        }

        /// <summary>
        /// Saves the preview's still at path; FrameGrabTaken is raised when it was written.
        /// </summary>
        public async Task TakePicture(string path)
        {
            if (await preview.TakeFramegrabAsync(path))
            {
                FrameGrabTaken?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
