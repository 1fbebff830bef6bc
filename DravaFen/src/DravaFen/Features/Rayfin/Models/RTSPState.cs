using System.Collections.Generic;

namespace DravaFen.Features.Rayfin.Models
{
    public class RTSPState
    {
        public int Bitrate { get; set; }
        public string Resolution { get; set; }
        /// <summary>
        /// Resolution name to width and height.
        /// </summary>
        public Dictionary<string, int[]> Resolutions { get; set; }
    }
}
