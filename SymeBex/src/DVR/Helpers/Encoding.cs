using System;
using System.Drawing;

namespace SymeBex.DVR.Helpers
{
    public static class Encoding
    {
        /// <summary>
        /// Bitrate in megabits per second for recording a picture of this size at 30 frames per
        /// second: 0.05 bits per pixel for H.265, 0.1 for H.264 and 0.15 for any other codec, and
        /// at least 1.
        /// </summary>
        public static int GetBitrate(Size resolution, string codec)
        {
            var name = (codec ?? string.Empty).ToLowerInvariant();
            var bitsPerPixel = name.Contains("265") || name.Contains("hevc") ? 0.05 : name.Contains("264") ? 0.1 : 0.15;

            return Math.Max(1, (int)Math.Ceiling(resolution.Width * resolution.Height * 30 * bitsPerPixel / 1000000));
        }
    }
}
