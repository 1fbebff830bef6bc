/*
 * Wraps a FileInfo and prints it as a path through FilesFolders: the parsed name without extension
 * is combined with the original folder and extension by FileWithSeqNum, and a null file prints as
 * "null".
 */
using SoldeNia.Standard.Helpers;
using System.IO;

namespace SoldeNia.Core.Desktop
{
    public class ParsedFile
    {
        readonly FileInfo file;
        public ParsedFile(FileInfo file)
        {
            this.file = file;
        }

        public override string ToString()
        {
            if (file == null) return "null";
            return FilesFolders.FileWithSeqNum(Path.GetFileNameWithoutExtension(FilesFolders.ParseFilename(file.FullName)), Path.GetDirectoryName(file.FullName), Path.GetExtension(file.FullName),false).FullName;
        }
    }
}
