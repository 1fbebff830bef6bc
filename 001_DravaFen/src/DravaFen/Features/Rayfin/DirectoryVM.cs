using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;

using SoldeNia.Standard.Attributes;
using SoldeNia.Standard.Interfaces;

using DravaFen.Services;

using SymeBex.Attributes;
using SymeBex.DVR.Converters;

using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace DravaFen.Features.Rayfin
{
    [Obfuscation(Exclude = true)]
    public class DirectoryVM : ObservableObject, ISetting, IId
    {
        /// <summary>
        /// Several frame grab services and recording view models share the one chosen directory.
        /// </summary>
        private readonly IEnumerable<FrameGrabService> stillServices;
        private readonly IEnumerable<SymeBex.DVR.ViewModels.SoldeNiaRecordingVM> soldeNiaRecordingVMs;

        /// <summary>
        /// The converter on Directory lets the setting be stored as a string and read back as a
        /// DirectoryInfo.
        /// </summary>
        private DirectoryInfo directory;
        private RelayCommand? selectDirectoryCmd;

        /// <summary>
        /// The command is excluded from JSON so that only the setting values are serialized.
        /// </summary>
        [JsonIgnore]
        public RelayCommand SelectDirectoryCmd { get; }
        /// <summary>
        /// Id is the primary key under which this setting is stored.
        /// </summary>
        [PrimaryKey] public int Id { get; set; }
        [PropertyConverter(typeof(StringToDirectoryInfoConverter))]
        public DirectoryInfo Directory => directory;
    }
}
