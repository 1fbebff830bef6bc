// Stand-in for the video SDK's MPLATFORMLib.MPlaylistClass (a playlist of files or named objects). It keeps its
// items in order; nothing is decoded, so items have no length and their frames are blank.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace MPLATFORMLib
{
    public class MPlaylistClass : MObjectBase
    {
        private readonly List<MItem> items = new List<MItem>();

        /// <summary>
        /// Loads the file as the playlist: it becomes the only item.
        /// </summary>
        public void FileNameSet(string bsName, string bsProps)
        {
            lock (items)
            {
                items.Clear();
                items.Add(new MItem(bsName, null));
            }
        }

        /// <summary>
        /// Inserts the item at pnIndex (past the end or negative appends) and returns its index there.
        /// </summary>
        public void PlaylistAdd(object pExternalObject, string bsPath, string bsCommand, ref int pnIndex, out MItem ppItem)
        {
            ppItem = new MItem(bsPath, pExternalObject);
            lock (items)
            {
                if (pnIndex < 0 || pnIndex > items.Count)
                {
                    pnIndex = items.Count;
                }
                items.Insert(pnIndex, ppItem);
            }
        }

        /// <summary>
        /// Items have no length here, so each starts at 0 in the playlist.
        /// </summary>
        public void PlaylistGetByIndex(int nIndex, out double pdblPos, out string pbsPath, out MItem ppItem)
        {
            lock (items)
            {
                if (nIndex < 0 || nIndex >= items.Count)
                {
                    throw new COMException($"No playlist item at index {nIndex}.");
                }
                ppItem = items[nIndex];
            }
            pdblPos = 0;
            pbsPath = ppItem.Path;
        }
    }
}
