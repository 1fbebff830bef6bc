/*
 * Keeps the list of recently opened inspection folders in step with a CRUD store. The constructor
 * loads the stored entries and keeps the five most recently accessed. It starts thumbnail
 * generation without waiting for it, and listens for the wizard opening an inspection so that new
 * folders are added and stored. RemoveProjectCmd deletes an entry from both the store and the
 * list.
 */
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SymeBex.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SoldeNia.Standard.Inspections.ViewModels;
using SoldeNia.Standard.Inspections.Models;
using SoldeNia.Standard.Interfaces;
using SymeBex.Attributes;
using SoldeNia.Standard.Converters;
using SoldeNia.Standard.Extensions;
using SoldeNia.Standard.Helpers;
using SymeBex.Helpers;

namespace SoldeNia.Standard.Inspections.Services
{
    public class RecentInspectionsService
    {
        public ObservableCollection<RecentInspection> RecentInspections { get; } = new ObservableCollection<RecentInspection>();

        private readonly IDispatcher dispatcher;
        private readonly ICRUD recentProjectsCRUD;
        private readonly Func<FileInfo, IThumbnailService> thumbnailGrabberFactory;

        public RecentInspectionsService(ICRUD recentProjectsCRUD, Func<FileInfo, IThumbnailService> thumbnailGrabberFactory, InspectionWizardVM inspectionWizardVM, IDispatcher dispatcher)
        {
            this.recentProjectsCRUD = recentProjectsCRUD;
            this.thumbnailGrabberFactory = thumbnailGrabberFactory;
            this.dispatcher = dispatcher;
            // Entries are ordered by each folder's last access time at construction: of seven
            // stored folders, only the five accessed most recently are shown, and the other two
            // stay in the store.
            RecentInspections.AddRange(recentProjectsCRUD.ReadAll<RecentInspection>().OrderByDescending(i => i.LastOpened).Take(5));
            // Discarding the task lets the constructor return at once, and thumbnails appear as
            // each one finishes.
            _ = GenerateThumbnailsAsync();
            inspectionWizardVM.InspectionOpening += InspectionWizardVM_InspectionOpening;
        }

        private RelayCommand<DirectoryInfo> removeProjectCmd;
        public RelayCommand<DirectoryInfo> RemoveProjectCmd
        {
            get
            {
                // The command is created on first use and then reused.
                return removeProjectCmd ?? (removeProjectCmd = new RelayCommand<DirectoryInfo>(f => RemoveProject(f)));
            }
        }

        private async Task GenerateThumbnailsAsync()
        {
            // ToList takes a snapshot, so entries added while the loop awaits do not disturb the
            // enumeration.
            foreach (RecentInspection item in RecentInspections.ToList())
            {
                // A folder deleted or moved since it was listed is skipped, so the rest still get
                // their thumbnails.
                if (!item.Path.Exists)
                {
                    continue;
                }

                // Picks the first subfolder whose lowercased name contains "video", such as
                // "Video_01".
                DirectoryInfo videoFolder = item.Path.GetDirectories().FirstOrDefault(d => d.Name.ToLower().Contains("video"));
                if (videoFolder == null)
                {
                    continue;
                }

                // The extension comparison is case-sensitive, so ".MP4" is not picked.
                FileInfo video = videoFolder.GetFiles().FirstOrDefault(v => v.Extension == ".mp4" || v.Extension == ".mpg");
                if (video == null)
                {
                    continue;
                }

                // ConfigureAwait(false) may resume off the UI thread, which is why the assignment
                // below goes through the dispatcher.
                System.Drawing.Bitmap thumbnailBitmap = await thumbnailGrabberFactory.Invoke(video).GetThumbnailAsync().ConfigureAwait(false);
                // The assignment lambda yields a value, so the generic Invoke is chosen and its
                // result is discarded.
                _ = dispatcher.Invoke(() => item.Thumbnail = BitmapHelpers.BitmapToImageSource(thumbnailBitmap));
                // The image is a copy decoded on load, so the GDI+ bitmap is no longer needed.
                thumbnailBitmap.Dispose();
            }
        }

        private void InspectionWizardVM_InspectionOpening(object sender, DirectoryInfo e)
        {
            RecentInspection inspection = new RecentInspection() { Path = e };

            // Paths are compared by their full name, so a folder is listed once however it is
            // opened.
            if (!RecentInspections.Any(i => i.Path.FullName == inspection.Path.FullName))
            {
                // A new entry goes to the end of the list and is written to the store at once.
                RecentInspections.Add(inspection);
                recentProjectsCRUD.Update(inspection);
            }
        }

        private void RemoveProject(DirectoryInfo d)
        {
            // A null folder, or one that is not in the list, is ignored.
            if (d == null)
            {
                return;
            }

            // Same full-name comparison as above.
            RecentInspection item = RecentInspections.FirstOrDefault(i => i.Path.FullName == d.FullName);

            if (item == null)
            {
                return;
            }

            recentProjectsCRUD.Delete(item);
            RecentInspections.Remove(item);
        }
    }
}
