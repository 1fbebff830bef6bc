// Stand-in for the video SDK's MPLATFORMLib.MFrame (one video frame). No video is captured, so a frame is blank
// (black, 32 bits a pixel) at the size of the object it came from; saved, it is written as a BMP image.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace MPLATFORMLib
{
    public class MFrame
    {
        private readonly M_VID_PROPS props;
        private byte[] pixels;

        internal MFrame(M_VID_PROPS vidProps)
        {
            props = vidProps;
            if (props.nRowBytes == 0)
            {
                props.nRowBytes = props.nWidth * 4;
            }
            // Pinned so the address handed out by FrameVideoGetBytes stays valid while the frame is held.
            pixels = GC.AllocateArray<byte>(props.nRowBytes * Math.Abs(props.nHeight), pinned: true);
        }

        public void FrameVideoGetBytes(out int pcbSize, out long pbVideo)
        {
            pcbSize = pixels?.Length ?? 0;
            pbVideo = pcbSize == 0 ? 0 : Marshal.UnsafeAddrOfPinnedArrayElement(pixels, 0).ToInt64();
        }

        public void FrameAVPropsGet(out M_AV_PROPS pAVProps)
        {
            pAVProps = new M_AV_PROPS { vidProps = props };
        }

        /// <summary>
        /// Writes the blank frame as a 32-bit BMP, whatever the file's extension.
        /// </summary>
        public void FrameVideoSaveToFile(string bsFileName)
        {
            var width = props.nWidth;
            var height = Math.Abs(props.nHeight);
            var size = width * 4 * height;
            using var writer = new BinaryWriter(File.Create(bsFileName));
            writer.Write((byte)'B');
            writer.Write((byte)'M');
            writer.Write(54 + size);
            writer.Write(0);
            writer.Write(54);
            writer.Write(40);
            writer.Write(width);
            writer.Write(height);
            writer.Write((short)1);
            writer.Write((short)32);
            writer.Write(0);
            writer.Write(size);
            writer.Write(2835);
            writer.Write(2835);
            writer.Write(0);
            writer.Write(0);
            writer.Write(new byte[size]);
        }

        public void FrameRelease()
        {
            pixels = null;
        }
    }
}
