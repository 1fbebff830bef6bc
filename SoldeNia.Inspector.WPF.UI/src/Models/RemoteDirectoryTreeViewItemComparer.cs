/*
 * Matches two tree items by the Name of the folder each wraps, whatever their parents; two null
 * items compare equal, and a null name hashes to 0.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace SoldeNia.Inspector.WPF.UI.Models
{
    public class RemoteDirectoryTreeViewItemComparer : IEqualityComparer<RemoteDirectoryTreeViewItem>
    {
        public bool Equals(RemoteDirectoryTreeViewItem x, RemoteDirectoryTreeViewItem y)
        {
            return x?.Directory.Name == y?.Directory.Name;
        }

        public int GetHashCode([DisallowNull] RemoteDirectoryTreeViewItem obj)
        {
            return obj.Directory.Name?.GetHashCode() ?? 0;
        }
    }
}
