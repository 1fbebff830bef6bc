using SoldeNia.Inspector.WPF.UI.Interfaces;
using SoldeNia.Inspector.WPF.UI.ViewModels;

namespace DravaFen.Services;

public class DirectoryService : IDirectoryService
{
    public DirectoryService()
    {
    }

    [Serializable]
    private sealed class PathSelectors
    {
        /// <summary>
        /// Static and null until assigned; the Instance methods can serve as the values.
        /// </summary>
        public static Func<string, DirectoryInfo> DirectoryInfoFactory;
        public static Predicate<DirectoryInfo> DirectoryFilter;
        public static Func<DirectoryInfo, string> DirectoryNameSelector;
        public static Func<DriveInfo, string> DriveNameSelector;
        public static readonly PathSelectors Instance = new PathSelectors();

        /// <summary>
        /// Gives the final folder name only, not the full path.
        /// </summary>
        internal string SelectDirectoryName(DirectoryInfo d)
        {
            return d.Name;
        }

        /// <summary>
        /// Drive names are the root form, such as a letter with separator.
        /// </summary>
        internal string SelectDriveName(DriveInfo d)
        {
            return d.Name;
        }

        internal DirectoryInfo CreateDirectoryInfo(string d)
        {
            return new DirectoryInfo(d);
        }
    }
}
