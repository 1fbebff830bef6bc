// Stand-in for the video SDK's MPLATFORMLib.MMixerClass (mixes streams into one picture). Nothing is mixed: it
// keeps the streams added to it and a root element holding the elements added under it.
using System.Collections.Concurrent;
using System.Runtime.InteropServices;

namespace MPLATFORMLib
{
    public class MMixerClass : MObjectBase
    {
        private readonly MElement root = new MElement(string.Empty, "scene", string.Empty);
        private readonly ConcurrentDictionary<string, MItem> streams = new ConcurrentDictionary<string, MItem>();

        /// <summary>
        /// The mixer has one top element, the scene, at index 0.
        /// </summary>
        public void ElementsGetByIndex(int nIndex, out MElement ppElement)
        {
            if (nIndex != 0)
            {
                throw new COMException($"No element at index {nIndex}.");
            }
            ppElement = root;
        }

        /// <summary>
        /// Adds (or replaces) the stream under its id.
        /// </summary>
        public void StreamsAdd(string bsStreamID, object pExternalObject, string bsPath, string bsProps, out MItem ppItem, double dblTimeForChange)
        {
            ppItem = new MItem(bsPath, pExternalObject);
            streams[bsStreamID] = ppItem;
        }
    }
}
