/*
 * Holds a process-wide static list of BlackBoxDrive entries, each a name and a count, which any
 * code may read or replace.
 */
using System.Collections.Generic;
using System.IO;


namespace SymeBex.DVROverlay
{
    public static class BlackBox
    {
        public static List<BlackBoxDrive> BlackBoxDrives { get => blackBoxDrives; set => blackBoxDrives = value; }
        private static List<BlackBoxDrive> blackBoxDrives = new List<BlackBoxDrive>();
        private static List<FileInfo> videos = new List<FileInfo>();
    }

    public class BlackBoxDrive
    {
        public int AmountRecording { get; set; }
        public string Name { get; set; }
    }
}
