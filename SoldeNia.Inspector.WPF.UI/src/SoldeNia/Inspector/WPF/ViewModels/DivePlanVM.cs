/*
 * Drives a folder-picker tree over a remote directory service. Root is the model node at the top,
 * Directories holds the tree items for its children, and Selected is the chosen item. Whenever
 * Selected changes, its full path is sent to the inspection directory service. A parentless Root
 * lists drives, and any other Root lists its subfolders; an item's children are read only when it
 * is selected.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Inspector.WPF.UI.Extensions;
using SoldeNia.Inspector.WPF.UI.Interfaces;
using SoldeNia.Inspector.WPF.UI.Models;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace SoldeNia.Inspector.WPF.ViewModels
{
    public class DivePlanVM : ObservableObject
    {
        public ObservableCollection<RemoteDirectoryTreeViewItem> Directories { get; } = new ObservableCollection<RemoteDirectoryTreeViewItem>();
        private readonly IDirectoryService directoryService;
        private readonly IInspectionDirectoryService recordingService;
        private RelayCommand<string> createDirectoryAndSelectCmd;
        private RelayCommand<string> createDirectoryCmd;
        private RelayCommand initializeCmd;
        private bool isRefreshing;
        private RelayCommand refreshCmd;
        private RemoteDirectoryInfo root;
        private RelayCommand<RemoteDirectoryTreeViewItem> selectDirectoryCmd;
        private RemoteDirectoryTreeViewItem selected;
        private RelayCommand setRootCmd;

        public DivePlanVM(IDirectoryService directoryService, IInspectionDirectoryService recordingService)
        {
            this.directoryService = directoryService ?? throw new ArgumentNullException(nameof(directoryService));
            this.recordingService = recordingService ?? throw new ArgumentNullException(nameof(recordingService));
            // An empty-named node with no Parent makes Refresh list drives. Its FullName is empty,
            // so a drive "C:" under it has the full path "C:\".
            Root = new RemoteDirectoryInfo() { Name = string.Empty, Parent = null };
            // Refresh is started without being awaited, so the constructor returns before the
            // drive list arrives.
            Refresh();
        }

        public RelayCommand<string> CreateDirectoryAndSelectCmd
        {
            get
            {
                return createDirectoryAndSelectCmd ??= new RelayCommand<string>(
                    async (d) =>
                    {
                        // Only the last segment is taken from the path; for example, "D:\data\new"
                        // gives Name "new".
                        DirectoryInfo dir = new(d);
                        // The parent is captured here because assigning Selected below changes
                        // Selected.
                        var parent = Selected;
                        await directoryService.CreateDirectoryAsync(d);
                        parent.IsExpanded = true;
                        // Assigning Selected sends the new folder's path to the inspection
                        // directory service before the tree is updated.
                        Selected = new RemoteDirectoryTreeViewItem(new RemoteDirectoryInfo() { Name = dir.Name, Parent = parent.Directory });
                        // The new child joins the parent's children, in place of one of the same name.
                        parent.SetSubdirectories(new[] { Selected }.Union(parent.SubDirectories, new RemoteDirectoryTreeViewItemComparer()).ToList());
                        Selected.IsSelected = true;
                    },
                    _ => Selected != null
                );
            }
        }
        public RelayCommand<string> CreateDirectoryCmd
        {
            get
            {
                return createDirectoryCmd ??= new RelayCommand<string>(
                    async (d) => 
                    {
                        if (Selected != null)
                        {
                            // The item is captured so that the work after the await uses the
                            // folder the new folder was made in, even if Selected changes
                            // meanwhile.
                            var item = Selected;
                            // Worked case: FullName "C:\Users" and d "logs" give "C:\Users/logs",
                            // joined with a forward slash.
                            string name = Selected.Directory.FullName + "/" + d;
                            await directoryService.CreateDirectoryAsync(name);
                            // Re-reads the children of the folder it was made in so the new folder
                            // shows up in the tree.
                            var items = await directoryService.GetDirectoriesAsync(item.Directory.FullName);
                            item.SetSubdirectories(items);
                        }
                    },
                    _ => Selected != null
                );
            }
        }
        public bool IsRefreshing
        {
            get => isRefreshing;
            private set => Set(nameof(IsRefreshing), ref isRefreshing, value);
        }
        public RelayCommand SetRootCmd
        {
            get
            {
                return setRootCmd ??= new RelayCommand(
                    async () =>
                    {
                        // Items in the tree carry a Parent, so Refresh takes the subfolder branch
                        // and lists the new Root's children.
                        Root = Selected.Directory;
                        await Refresh();
                    },
                    () => Selected != null
                );
            }
        }
        public RelayCommand RefreshCmd
        {
            get
            {
                return refreshCmd ??= new RelayCommand(
                    async () => await Refresh()
                );
            }
        }
        public RemoteDirectoryInfo Root
        {
            get => root;
            set => Set(nameof(Root), ref root, value);
        }
        public RelayCommand<RemoteDirectoryTreeViewItem> SelectDirectoryCmd
        {
            get
            {
                return selectDirectoryCmd ??= new RelayCommand<RemoteDirectoryTreeViewItem>(
                    async (RemoteDirectoryTreeViewItem i) =>
                    {
                        // A null item is ignored and Selected stays unchanged.
                        if (i == null) return;
                        // Selected is set before the listing is read, so the inspection directory
                        // service learns of the folder even if reading its children fails.
                        Selected = i;
                        // Children are read again on every selection, so an item shows the remote
                        // folder as of its last selection.
                        var items = await directoryService.GetDirectoriesAsync(i.Directory.FullName);
                        i.SetSubdirectories(items);
                        i.IsExpanded = true;
                    }
                );
            }
        }
        public RemoteDirectoryTreeViewItem Selected
        {
            get => selected;
            set
            {
                // Set returns true only when the value actually changes, so selecting the same
                // item again sends nothing; the returned task is not awaited.
                if (Set(nameof(Selected), ref selected, value))
                {
                    recordingService.SetDirectoryAsync(Selected.Directory.FullName);
                }
            }
        }

        private async Task Refresh()
        {
            // A parentless Root is the drive level. Each drive name becomes a node under Root, and
            // the same node objects are wrapped for the tree.
            if (Root.Parent == null)
            {
                var drives = (await directoryService.GetAllDrives()).Select(d => new RemoteDirectoryInfo { Name = d, Parent = Root }).ToList();
                Root.SetSubdirectories(drives);
                Directories.MakeEqualTo(drives.Select(d => new RemoteDirectoryTreeViewItem(d)));
            }
            else
            {
                Root.SetSubdirectories(await directoryService.GetDirectoriesAsync(Root.FullName));
                Directories.MakeEqualTo(Root.SubDirectories.Select(d => new RemoteDirectoryTreeViewItem(d)));
            }
        }
    }
}
