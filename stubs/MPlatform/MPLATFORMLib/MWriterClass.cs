// Stand-in for the video SDK's MPLATFORMLib.MWriterClass (encodes an object to a file or stream). Nothing is
// encoded or sent: started on a file name it creates that (empty) file; it keeps its name, properties, settings
// and attached objects. No encoders exist here, so its option lists are empty.
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.InteropServices;

namespace MPLATFORMLib
{
    public class MWriterClass : MObjectBase
    {
        private readonly ConcurrentDictionary<string, string> config = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, object> objects = new ConcurrentDictionary<string, object>();
        private string writerName = string.Empty;

        public void WriterNameSet(string bsName, string bsProps)
        {
            writerName = bsName ?? string.Empty;
        }

        /// <summary>
        /// Creates the file named by WriterNameSet (a name with "://" is a stream address and is left alone).
        /// </summary>
        public override void ObjectStart(object pSourceObject)
        {
            if (writerName.Length > 0 && !writerName.Contains("://"))
            {
                File.Create(writerName).Dispose();
            }
            base.ObjectStart(pSourceObject);
        }

        public void ObjectSet(string bsName, object pObject)
        {
            objects[bsName] = pObject;
        }

        /// <summary>
        /// Keeps the setting; with no encoders the chosen value has no attributes.
        /// </summary>
        public void ConfigSet(string bsName, string bsValue, out string pbsAttributes)
        {
            config[bsName] = bsValue;
            pbsAttributes = string.Empty;
        }

        public void ConfigGetCount(string bsName, out int pnCount)
        {
            pnCount = 0;
        }

        public void ConfigGetByIndex(string bsName, int nIndex, out string pbsValue)
        {
            throw new COMException($"No {bsName} option at index {nIndex}.");
        }
    }
}
