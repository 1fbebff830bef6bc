using System.Collections.Generic;
using System.Linq;
using SoldeNia.Inspector.WPF.UI.Models;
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
    }
}
