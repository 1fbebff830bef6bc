/*
 * Supplies a thumbnail for a playlist on a thread-pool thread. With no timecode it takes the frame
 * at position 0 of the first item. Otherwise it finds the item under the timecode, converts the
 * timecode to a position inside that item and takes that frame. Either way the frame is scaled to
 * 160x90 by Helpers.MFrame2Bitmap.
 */
using SymeBex.FenreRia.Extensions;
using MPLATFORMLib;
using SoldeNia.Standard.Interfaces;
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Helpers
{
    public class MPlaylistThumbnailGrabber : IThumbnailService
    {
        private readonly MPlaylistClass playlist;
        private readonly DateTime timecode;

        /// <summary>
        /// The timecode stays default here, so GetThumbnailAsync takes the first-item path.
        /// </summary>
        public MPlaylistThumbnailGrabber(FileInfo file)
        {
            if (file is null)
                throw new ArgumentNullException(nameof(file));
            playlist = new MPlaylistClass();
            playlist.FileNameSet(file.FullName, string.Empty);
        }

        /// <summary>
        /// new DateTime() equals default(DateTime), so this also selects the first-item path.
        /// </summary>
        public MPlaylistThumbnailGrabber(MPlaylistClass playlist) : this(playlist, new DateTime())
        {
        }

        public MPlaylistThumbnailGrabber(MPlaylistClass playlist, DateTime timecode)
        {
            this.playlist = playlist;
            this.timecode = timecode;
        }

        public Task<Bitmap> GetThumbnailAsync()
        {
            return Task.Run(() =>
            {
                MFrame frame;
                // A default timecode selects the first item; any other value is looked up in the
                // playlist.
                if (timecode == default)
                {
                    // Only the item at index 0 is kept; the other outputs are discarded.
                    playlist.PlaylistGetByIndex(0, out double _, out string _, out MItem item);
                    item.FileFrameGet(0, 0, out frame);
                    // The item wrapper is released as soon as its frame has been taken.
                    Helpers.ReleaseComObj(item);
                }
                else
                {
                    var(item, _) = MPlayer.GetPlayerWithTimeCode(playlist, timecode);
                    // When no item covers the timecode, the task returns null and no frame is
                    // read.
                    if (item == default)
                        return default;
                    var itemTime = MPlayer.TimecodeToPosition(item, timecode);
                    // The position inside the item is passed as seconds.
                    item.FileFrameGet(itemTime.TotalSeconds, 0, out frame);
                    Helpers.ReleaseComObj(item);
                }
                // The bitmap is a copy, so the frame is released.
                Bitmap thumbnail = Helpers.MFrame2Bitmap(ref frame, out M_VID_PROPS _vidProps, 160, 90);
                frame.FrameRelease();
                return thumbnail;
            });
        }
    }
}
