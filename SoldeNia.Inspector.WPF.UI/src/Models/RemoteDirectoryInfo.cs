/*
 * Models one folder of a remote directory tree as a node that knows its parent and its child
 * nodes. A node's path is never stored: GetFullPath rebuilds it on each call by walking up the
 * Parent chain. A node with no parent starts its path from Root instead. Children are added one at
 * a time with AddSubdirectory or replaced as a sorted set with SetSubdirectories, and both give
 * each child this node as its Parent.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Inspector.WPF.UI.Extensions;
using SoldeNia.Inspector.WPF.UI.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SoldeNia.Inspector.WPF.UI.Models
{
    public class RemoteDirectoryInfo : ObservableObject
    {
        public string Name { get; set; } = "New Directory";
        public string Root { get; set; } = string.Empty;
        public ObservableCollection<RemoteDirectoryInfo> SubDirectories { get; } = new ObservableCollection<RemoteDirectoryInfo>();

        public RemoteDirectoryInfo()
        {
        }

        /// <summary>
        /// Recomputed on every read, so its cost grows with the depth of the Parent chain.
        /// </summary>
        public string FullName => GetFullPath();
        public bool IsExpanded { get; set; }
        public RemoteDirectoryInfo Parent { get; set; }
        public string ParentFullName
        {
            get
            {
                // Without a parent, the last "\Name" segment is cut from the full path. For
                // example, Root "D:\data" and Name "logs" give "D:\data\logs", and removing five
                // characters at index 7 leaves "D:\data".
                if (Parent == null)
                {
                    int last = FullName.LastIndexOf("\\" + Name);
                    return last < 0 ? FullName : FullName.Remove(last, Name.Length + 1);
                }
                else
                    return Parent.FullName;
            }
        }

        public void AddSubdirectory(RemoteDirectoryInfo dir)
        {
            // Parent is set even when a child with the same Name already exists and the new one is
            // not added.
            dir.Parent = this;
            if (!SubDirectories.Any(d => d.Name == dir.Name))
                SubDirectories.Add(dir);
        }
        public string GetFullPath()
        {
            // trim separators on both sides
            var name = Name.Trim('\\').Trim('/');
            string path;
            // Worked case: an empty Root and Name "C:" give "\C:", which is trimmed to "C:" and
            // then becomes "C:\". A child "Users" strips its parent's trailing separator first,
            // giving "C:\Users".
            if (Parent == null)
                path = (Root.Trim('\\').Trim('/') + "\\" + name).Trim('\\');
            else
                path = (Parent.GetFullPath().TrimEnd('\\') + "\\" + name).Trim('\\');
            // a drive keeps its root separator: "C:" alone is the current folder on that drive
            return path.EndsWith(":") ? path + "\\" : path;
        }
        /// <summary>
        /// Replaces the children with the given nodes in Name order and reparents each one to this
        /// node; the property notification signals the collection as a whole.
        /// </summary>
        public void SetSubdirectories(IEnumerable<RemoteDirectoryInfo> dirs)
        {
            var sorted = dirs.OrderBy(d => d.Name).ToList();
            sorted.ForEach(d => d.Parent = this);
            SubDirectories.MakeEqualTo(sorted);
            RaisePropertyChanged(nameof(SubDirectories));
        }
        public void SetSubdirectories(IEnumerable<string> dirs)
        {
            var sorted = dirs.OrderBy(d => d)
                .Select(d => new RemoteDirectoryInfo { Name = d, Parent = this });
            SubDirectories.MakeEqualTo(sorted);
            RaisePropertyChanged(nameof(SubDirectories));
            SetSubdirectories(sorted);
        }
    }
}
