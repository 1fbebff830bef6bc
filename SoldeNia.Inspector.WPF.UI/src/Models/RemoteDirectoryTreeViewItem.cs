/*
 * Wraps a folder node for a tree view, adding expanded and selected flags that raise change
 * notifications. Building an item from a node also builds items for that node's whole existing
 * subtree, so a prepared model tree can be shown at once. When an item's children are replaced,
 * the same node objects are also passed to the wrapped node's SetSubdirectories. This keeps the
 * view tree and the model tree pointing at one set of nodes.
 */
using GalaSoft.MvvmLight;
using SoldeNia.Inspector.WPF.UI.Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SoldeNia.Inspector.WPF.UI.Models
{
    public class RemoteDirectoryTreeViewItem : ObservableObject
    {
        private RemoteDirectoryInfo directory;
        private bool isExpanded;
        private bool isSelected;
        public ObservableCollection<RemoteDirectoryTreeViewItem> SubDirectories { get; } = new ObservableCollection<RemoteDirectoryTreeViewItem>();

        /// <summary>
        /// Creates a new RemoteDirectoryTreeViewItem and adds all subdirectories of the passed RemoteDirectoryInfo
        /// </summary>
        public RemoteDirectoryTreeViewItem(RemoteDirectoryInfo dir)
        {
            Directory = dir;
            var items = dir.SubDirectories
                    .Select(d => new RemoteDirectoryTreeViewItem(d));
            SubDirectories.AddRange(items);
        }

        public RemoteDirectoryInfo Directory { get => directory; set => Set(nameof(Directory), ref directory, value); }
        public bool IsExpanded { get => isExpanded; set => Set(nameof(IsExpanded), ref isExpanded, value); }
        public bool IsSelected { get => isSelected; set => Set(nameof(IsSelected), ref isSelected, value); }

        public void SetSubdirectories(IEnumerable<RemoteDirectoryTreeViewItem> dirs)
        {
            var sorted = dirs.OrderBy(d => d.Directory.Name).ToList();
            // Each child node is reparented to this item's node, so its full path is built under
            // this folder.
            sorted.ForEach(d => d.Directory.Parent = Directory);
            SubDirectories.MakeEqualTo(sorted);
            RaisePropertyChanged(nameof(SubDirectories));

            Directory.SetSubdirectories(dirs.Select(d => d.Directory));
        }
        public void SetSubdirectories(IEnumerable<string> dirs)
        {
            // Built once, so the folder model holds the same objects as the tree items.
            var sorted = dirs.OrderBy(d => d)
                .Select(d => new RemoteDirectoryTreeViewItem(new RemoteDirectoryInfo { Name = d, Parent = Directory })).ToList();
            SubDirectories.MakeEqualTo(sorted);
            RaisePropertyChanged(nameof(SubDirectories));
            Directory.SetSubdirectories(sorted.Select(d => d.Directory));
        }

        /// <summary>
        /// The text form is the folder's full path, such as C:\Users.
        /// </summary>
        public override string ToString()
        {
            return Directory.GetFullPath();
        }
    }
}
