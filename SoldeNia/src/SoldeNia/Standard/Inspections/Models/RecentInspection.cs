/*
 * One entry in the list of recent inspections, stored with its folder as the primary key.
 */
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Windows.Media.Imaging;
using SoldeNia.Standard.Converters;
using SymeBex.Attributes;

namespace SoldeNia.Standard.Inspections.Models
{
    public class RecentInspection : ObservableObject
    {
        [PrimaryKey]
        [JsonConverter(typeof(DirectoryInfoJsonConverter))]
        public DirectoryInfo Path { get; set; }

        /// <summary>
        /// This is read from the file system on every access, so it follows the folder's last
        /// access time. A null Path makes Directory.GetLastAccessTime throw.
        /// </summary>
        public DateTime LastOpened { get => Directory.GetLastAccessTime(Path?.FullName); }

        BitmapSource thumbnail;
        [JsonIgnore]
        public BitmapSource Thumbnail
        {
            get => thumbnail;
            set => Set(nameof(Thumbnail), ref thumbnail, value);
        }
    }
}
