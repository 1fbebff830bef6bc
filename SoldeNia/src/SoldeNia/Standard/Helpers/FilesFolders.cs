using System;
using System.IO;

namespace SoldeNia.Standard.Helpers
{
    public static class FilesFolders
    {
        /// <summary>
        /// Replaces the date and time tokens ${yyyy} ${MM} ${dd} ${hh} ${mm} ${ss} with the
        /// current time; ${hh} is the 24-hour clock so names made in the morning and afternoon
        /// don't collide.
        /// </summary>
        public static string ParseFilename(string filename)
        {
            var now = DateTime.Now;
            return filename
                .Replace("${yyyy}", now.ToString("yyyy"))
                .Replace("${MM}", now.ToString("MM"))
                .Replace("${dd}", now.ToString("dd"))
                .Replace("${hh}", now.ToString("HH"))
                .Replace("${mm}", now.ToString("mm"))
                .Replace("${ss}", now.ToString("ss"));
        }

        /// <summary>
        /// The first file in directory named name, name_1, name_2 … with the extension that
        /// doesn't exist yet. With alwaysNumber the plain name is skipped.
        /// </summary>
        public static FileInfo FileWithSeqNum(string name, string directory, string extension, bool alwaysNumber)
        {
            extension = string.IsNullOrEmpty(extension) || extension.StartsWith(".") ? extension : "." + extension;
            var file = new FileInfo(Path.Combine(directory, name + extension));
            int number = 0;
            while ((alwaysNumber && number == 0) || file.Exists)
            {
                number++;
                file = new FileInfo(Path.Combine(directory, $"{name}_{number}{extension}"));
            }

            return file;
        }
    }
}
