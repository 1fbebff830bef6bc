using MPLATFORMLib;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SymeBex.FenreRia.Extensions
{
    /// <summary>
    /// Finds where a wall-clock time falls in a playlist of recorded files. Each file starts at its creation
    /// time and runs until the next file starts.
    /// </summary>
    public static class MPlayer
    {
        private static readonly ConditionalWeakTable<MItem, StrongBox<DateTime>> Starts = new();

        /// <summary>
        /// The item recording at the timecode and the time it started; (null, default) when the timecode is
        /// before every item.
        /// </summary>
        public static (MItem item, DateTime start) GetPlayerWithTimeCode(MPlaylistClass playlist, DateTime timecode)
        {
            (MItem item, DateTime start) found = default;
            for (int i = 0; ; i++)
            {
                MItem item;
                string path;
                try
                {
                    playlist.PlaylistGetByIndex(i, out _, out path, out item);
                }
                catch (COMException)
                {
                    break;
                }

                if (item is null)
                {
                    break;
                }

                DateTime start = File.GetCreationTime(path);
                if (start <= timecode && start >= found.start)
                {
                    found = (item, start);
                }
            }

            if (found.item is not null)
            {
                Starts.AddOrUpdate(found.item, new StrongBox<DateTime>(found.start));
            }
            return found;
        }

        /// <summary>
        /// Offset of the timecode into an item found by <see cref="GetPlayerWithTimeCode"/>.
        /// </summary>
        public static TimeSpan TimecodeToPosition(MItem item, DateTime timecode)
        {
            return Starts.TryGetValue(item, out var start) ? timecode - start.Value : TimeSpan.Zero;
        }
    }
}
