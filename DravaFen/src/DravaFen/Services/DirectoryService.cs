/*
 * Serves IDirectoryService by running file-system calls on the thread pool: drive names,
 * subdirectory names of a path and directory creation. Each query builds its list inside Task.Run,
 * so enumeration happens off the caller's thread. Projection delegates are cached in static fields
 * of a nested helper on first use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SoldeNia.Inspector.WPF.UI.Interfaces;
using SoldeNia.Inspector.WPF.UI.ViewModels;

namespace DravaFen.Services;

public class DirectoryService : IDirectoryService
{
    public DirectoryService()
    {
    }

    public Task<IEnumerable<string>> GetAllDrives()
    {
        // Names come from DriveInfo.Name, such as "C:\" on Windows.
        return Task.Run(() => (IEnumerable<string>)DriveInfo.GetDrives()
            .Select(PathSelectors.DriveNameSelector ??= PathSelectors.Instance.SelectDriveName).ToList());
    }

    public Task<IEnumerable<string>> GetDirectoriesAsync(string path)
    {
        // Full paths become DirectoryInfo and then Name, so a path ending in \a\b yields "b"; an
        // exception such as a missing path comes back as a faulted task.
        return Task.Run(() => (IEnumerable<string>)Directory.GetDirectories(path)
            .Select(PathSelectors.DirectoryInfoFactory ??= PathSelectors.Instance.CreateDirectoryInfo)
            .Select(PathSelectors.DirectoryNameSelector ??= PathSelectors.Instance.SelectDirectoryName).ToList());
    }

    public Task CreateDirectoryAsync(string path)
    {
        // Creates any missing parent folders too and does nothing when the directory already
        // exists.
        return Task.Run(() => Directory.CreateDirectory(path));
    }

    /// <summary>
    /// The ??= at each call site fills a field once; simultaneous first calls may each assign,
    /// replacing one equivalent delegate with another.
    /// </summary>
    [Serializable]
    private sealed class PathSelectors
    {
        public static Func<string, DirectoryInfo> DirectoryInfoFactory;
        public static Predicate<DirectoryInfo> DirectoryFilter;
        public static Func<DirectoryInfo, string> DirectoryNameSelector;
        public static Func<DriveInfo, string> DriveNameSelector;
        public static readonly PathSelectors Instance = new PathSelectors();

        internal string SelectDirectoryName(DirectoryInfo d)
        {
            return d.Name;
        }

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
