/*
 * Supplies a thumbnail for one media file. The constructors either bind a new MFileClass to a file
 * path or take an existing one, and GetThumbnailAsync reads the frame at position 0 and scales it
 * to 160x90 through Helpers.MFrame2Bitmap.
 */
using System;
using System.Drawing;
using MPLATFORMLib;
using System.Threading.Tasks;
using SoldeNia.Standard.Interfaces;
using System.IO;

namespace SymeBex.FenreRia.Helpers
{
    public class MFileThumbnailGrabber : IThumbnailService
    {
        private readonly MFileClass mFile;
        private readonly DateTime timecode;

        public MFileThumbnailGrabber(FileInfo file)
        {
            mFile = new MFileClass();
            // The full path is used, so the object does not depend on the current directory.
            mFile.FileNameSet(file.FullName, string.Empty);
        }

        public MFileThumbnailGrabber(MFileClass mFile)
        {
            this.mFile = mFile;
        }

        public MFileThumbnailGrabber(MFileClass mFile, DateTime timecode)
        {
            this.mFile = mFile;
            this.timecode = timecode;
        }

        /// <summary>
        /// The call is chained so the timecode is stored first, and the file name is set on the new
        /// object afterwards.
        /// </summary>
        public MFileThumbnailGrabber(FileInfo file, DateTime timecode) : this(new MFileClass(), timecode)
        {
            mFile.FileNameSet(file.FullName, string.Empty);
        }

        /// <summary>
        /// The body has no await, so the frame is read and converted on the calling thread and a
        /// completed task is returned.
        /// </summary>
        public async Task<Bitmap> GetThumbnailAsync()
        {
            // The path is read back from the media object, so instances built from an existing
            // MFileClass are checked the same way. A missing file returns null without asking for
            // a frame.
            mFile.FileNameGet(out string fileName);
            if (new FileInfo(fileName).Exists)
            {
                mFile.FileFrameGet(0, 0, out MFrame frame);
                // 160x90 is a 16:9 thumbnail; source frames of another aspect ratio are stretched
                // to fit. The bitmap is a copy, so the frame is released.
                Bitmap thumbnail = Helpers.MFrame2Bitmap(ref frame, out M_VID_PROPS _vidProps, 160, 90);
                frame.FrameRelease();
                return thumbnail;
            }
            return default;
        }
    }
}
