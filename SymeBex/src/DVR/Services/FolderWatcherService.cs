using System;
using System.IO;
using System.Linq;
using System.Timers;

namespace SymeBex.DVR.Services
{
    /// <summary>
    /// Watches the total size of the files in one folder and raises LimitExceeded while it is over
    /// GBLimit, on SetFolder and every 10 seconds after.
    /// </summary>
    public class FolderWatcherService
    {
        private readonly object checking = new object();
        private readonly Timer timer = new Timer(TimeSpan.FromSeconds(10).TotalMilliseconds);
        private DirectoryInfo folder;

        public FolderWatcherService()
        {
            timer.Elapsed += (_, __) => Check();
        }

        public event EventHandler LimitExceeded;

        /// <summary>
        /// Gigabytes of 1,000,000,000 bytes.
        /// </summary>
        public float GBLimit { get; set; } = 100;

        /// <summary>
        /// Null stops the watching.
        /// </summary>
        public void SetFolder(DirectoryInfo folder)
        {
            this.folder = folder;

            if (folder == null)
            {
                timer.Stop();
                return;
            }

            timer.Start();
            Check();
        }

        /// <summary>
        /// Raises LimitExceeded again after each raise that freed space, until the folder is under
        /// the limit.
        /// </summary>
        private void Check()
        {
            lock (checking)
            {
                var size = GetSize();

                while (size > GBLimit * 1e9)
                {
                    LimitExceeded?.Invoke(this, EventArgs.Empty);

                    var after = GetSize();
                    if (after >= size)
                    {
                        return;
                    }

                    size = after;
                }
            }
        }

        private long GetSize()
        {
            var location = folder == null ? null : new DirectoryInfo(folder.FullName);

            return location?.Exists == true ? location.GetFiles().Sum(f => f.Length) : 0;
        }
    }
}
