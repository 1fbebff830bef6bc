/*
 * Treats two folder nodes as equal when GetFullPath yields the same string, so folders with the
 * same name under different parents differ; two null nodes compare equal.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace SoldeNia.Inspector.WPF.UI.Models
{
    public class RemoteDirectoryInfoPathComparer : IEqualityComparer<RemoteDirectoryInfo>
    {
        public bool Equals(RemoteDirectoryInfo x, RemoteDirectoryInfo y)
        {
            return x?.GetFullPath() == y?.GetFullPath();
        }

        public int GetHashCode([DisallowNull] RemoteDirectoryInfo obj)
        {
            return obj.GetFullPath().GetHashCode();
        }
    }
}
