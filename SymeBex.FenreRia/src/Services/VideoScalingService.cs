using MPLATFORMLib;
using SymeBex.FenreRia.Models;
using System.Drawing;
using System.Runtime.InteropServices;

namespace SymeBex.FenreRia.Services
{
    public class VideoScalingService
    {
        public static string Auto = "Auto";

        public PreviewPlaylist GetScaledSource(IMObject o, Size resolution)
        {
            return GetScaledSource(o, resolution, 0);
        }

        public PreviewPlaylist GetScaledSource(IMObject o, int framerate)
        {
            return GetScaledSource(o, default, framerate);
        }

        public PreviewPlaylist GetScaledSource(IMObject o, Size resolution, int framerate)
        {
            PreviewPlaylist previewPlaylist = new PreviewPlaylist();
            o.ObjectNameGet(out string name);
            int index = 0;
            previewPlaylist.PlaylistAdd(null, "mp://" + name, "copy", ref index, out MItem item);
            // The added item is not kept, so its COM reference is released here.
            if (item != null && Marshal.IsComObject(item))
                Marshal.ReleaseComObject(item);

            previewPlaylist.FormatVideoGet(eMFormatType.FORMAT_VIDEO_DEVICE, out M_VID_PROPS s, out _, out _);

            //set frame size and frame rate
            if (resolution != default)
            {
                s.nWidth = resolution.Width;
                s.nHeight = resolution.Height;
            }

            if (framerate != 0)
                s.dblRate = framerate;
            else
                s.dblRate = 30;
            previewPlaylist.FormatVideoSet(eMFormatType.FORMAT_VIDEO_DEVICE, ref s);
            // Playback starts through FilePlayStart rather than StartAsync, so the returned
            // playlist's IsStarted stays null.
            previewPlaylist.FilePlayStart();

            return previewPlaylist;
        }
    }
}
