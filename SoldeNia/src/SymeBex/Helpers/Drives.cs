using System.IO;

namespace SymeBex.Helpers
{
    public static class Drives
    {
        /// <summary>
        /// Free space as a fraction of the drive's total size (0.01 is 1%).
        /// </summary>
        public static double DrivePercentRemaining(DriveInfo drive) => (double)drive.AvailableFreeSpace / drive.TotalSize;
    }
}
