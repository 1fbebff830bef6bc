/*
 * Treats two folder nodes as equal when their Name strings match, whatever their parents; two
 * nulls compare equal, and a null name hashes to 0.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace SoldeNia.Inspector.WPF.UI.Models
{
    public class RemoteDirectoryInfoNameComparer : IEqualityComparer<RemoteDirectoryInfo>
    {
        public bool Equals(RemoteDirectoryInfo x, RemoteDirectoryInfo y)
        {
            return x?.Name == y?.Name;
        }

        public int GetHashCode([DisallowNull] RemoteDirectoryInfo obj)
        {
            return obj.Name?.GetHashCode() ?? 0;
        }
    }
}
