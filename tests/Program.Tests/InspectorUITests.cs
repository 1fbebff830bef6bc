using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SoldeNia.Inspector.WPF.UI.Interfaces;
using SoldeNia.Inspector.WPF.UI.Models;
using SoldeNia.Inspector.WPF.ViewModels;
using Xunit;

namespace Program.Tests
{
    // The folder models build Windows paths from strings only, so they are checked with Windows paths here too.
    public class InspectorUITests
    {
        [Fact]
        public void DriveRootKeepsItsSeparatorAndSortsItsSubfolders()
        {
            // As the dive plan lists drives: each drive name under a nameless, parentless root.
            var machine = new RemoteDirectoryInfo { Name = string.Empty };
            var drive = new RemoteDirectoryInfo { Name = "C:\\", Parent = machine };
            drive.SetSubdirectories(new[] { "Videos", "Dives" });

            Assert.Equal("C:\\", drive.FullName);
            Assert.Equal(new[] { "C:\\Dives", "C:\\Videos" }, drive.SubDirectories.Select(d => d.FullName));
            Assert.All(drive.SubDirectories, d => Assert.Same(drive, d.Parent));
        }

        [Fact]
        public void FolderUnderRootJoinsPathsAndSortsGivenFolders()
        {
            var dive = new RemoteDirectoryInfo { Root = "D:\\Inspections\\", Name = "Dive 1" };
            dive.SetSubdirectories(new[] { new RemoteDirectoryInfo { Name = "Stills" }, new RemoteDirectoryInfo { Name = "Clips" } });

            Assert.Equal("D:\\Inspections\\Dive 1", dive.FullName);
            Assert.Equal(new[] { "D:\\Inspections\\Dive 1\\Clips", "D:\\Inspections\\Dive 1\\Stills" },
                dive.SubDirectories.Select(d => d.FullName));
        }

        [Fact]
        public void ComparersFindEqualItemsInHashSets()
        {
            var dives = new RemoteDirectoryInfo { Root = "C:\\", Name = "Dives" };
            var sameDives = new RemoteDirectoryInfo { Root = "C:\\", Name = "Dives" };
            var otherDives = new RemoteDirectoryInfo { Root = "D:\\", Name = "Dives" };

            var byPath = new HashSet<RemoteDirectoryInfo>(new RemoteDirectoryInfoPathComparer()) { dives };
            Assert.Contains(sameDives, byPath);
            Assert.DoesNotContain(otherDives, byPath);

            var byName = new HashSet<RemoteDirectoryInfo>(new RemoteDirectoryInfoNameComparer()) { dives };
            Assert.Contains(otherDives, byName);

            var items = new HashSet<RemoteDirectoryTreeViewItem>(new RemoteDirectoryTreeViewItemComparer()) { new RemoteDirectoryTreeViewItem(dives) };
            Assert.Contains(new RemoteDirectoryTreeViewItem(otherDives), items);
        }

        /// <summary>Folders kept by full path; a listing set in Pending waits for the test to give it.</summary>
        private class FakeFolders : IDirectoryService, IInspectionDirectoryService
        {
            public readonly Dictionary<string, List<string>> Folders = new() { ["C:\\"] = new() { "Dives", "Reports" }, ["C:\\Dives"] = new() { "Dive 1" }, ["C:\\Reports"] = new() { "2024" } };
            public readonly Dictionary<string, TaskCompletionSource<IEnumerable<string>>> Pending = new();
            public readonly TaskCompletionSource CreateGate = new();

            public Task<IEnumerable<string>> GetAllDrives() => Task.FromResult<IEnumerable<string>>(new[] { "C:\\" });
            public Task<IEnumerable<string>> GetDirectoriesAsync(string path) =>
                Pending.Remove(path, out var listing) ? listing.Task : Task.FromResult<IEnumerable<string>>(Folders[path].ToList());
            public async Task CreateDirectoryAsync(string path)
            {
                await CreateGate.Task;
                var i = path.LastIndexOfAny(new[] { '\\', '/' });
                Folders[path.Remove(i)].Add(path.Substring(i + 1));
            }
            public Task SetDirectoryAsync(string directory) => Task.CompletedTask;
        }

        // Run off the test's context, so each listing the test gives goes on at once into the command.
        private static Task OnPool(System.Action<FakeFolders, DivePlanVM, RemoteDirectoryTreeViewItem> test) => Task.Run(() =>
        {
            var folders = new FakeFolders();
            var vm = new DivePlanVM(folders, folders);
            vm.SelectDirectoryCmd.Execute(vm.Directories.Single());
            test(folders, vm, vm.Directories.Single());
        });

        private static string[] Names(RemoteDirectoryTreeViewItem item) => item.SubDirectories.Select(d => d.Directory.Name).ToArray();

        [Fact]
        public Task ListingStaysWithTheFolderItWasAskedFor() => OnPool((folders, vm, drive) =>
        {
            var dives = drive.SubDirectories[0];
            var reports = drive.SubDirectories[1];
            var divesListing = folders.Pending["C:\\Dives"] = new TaskCompletionSource<IEnumerable<string>>();
            vm.SelectDirectoryCmd.Execute(dives);
            vm.SelectDirectoryCmd.Execute(reports);
            divesListing.SetResult(new[] { "Dive 1" });

            Assert.Same(reports, vm.Selected);
            Assert.Equal(new[] { "2024" }, Names(reports));
            Assert.Equal(new[] { "Dive 1" }, Names(dives));
        });

        [Fact]
        public Task CreatedFolderIsListedAfterItExists() => OnPool((folders, vm, drive) =>
        {
            var dives = drive.SubDirectories[0];
            vm.SelectDirectoryCmd.Execute(dives);
            vm.CreateDirectoryCmd.Execute("Dive 2");
            folders.CreateGate.SetResult();

            Assert.Equal(new[] { "Dive 1", "Dive 2" }, Names(dives));
        });

        [Fact]
        public Task CreatedAndSelectedFolderIsInTheTree() => OnPool((folders, vm, drive) =>
        {
            var dives = drive.SubDirectories[0];
            vm.SelectDirectoryCmd.Execute(dives);
            folders.CreateGate.SetResult();
            vm.CreateDirectoryAndSelectCmd.Execute(Path.Combine(dives.Directory.FullName, "Dive 2"));

            Assert.Equal("C:\\Dives\\Dive 2", vm.Selected.Directory.FullName);
            Assert.Contains(vm.Selected, dives.SubDirectories);
            Assert.Contains(vm.Selected.Directory, dives.Directory.SubDirectories);
        });
    }
}
