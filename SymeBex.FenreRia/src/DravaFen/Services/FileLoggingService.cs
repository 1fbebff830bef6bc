using SymeBex.Interfaces;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace DravaFen.Services
{
    /// <summary>
    /// Writes each log entry as a time-stamped line to a file, creating its folder when needed.
    /// </summary>
    public class FileLoggingService : ILogger
    {
        private static readonly SemaphoreSlim Sync = new SemaphoreSlim(1, 1);
        private readonly FileInfo file;

        /// <summary>
        /// With append false the file is started afresh; with true earlier entries are kept.
        /// </summary>
        public FileLoggingService(FileInfo file, bool append)
        {
            this.file = file ?? throw new ArgumentNullException(nameof(file));
            if (!append && file.Exists)
            {
                file.Delete();
            }
        }

        public Task LogAsync(string data)
        {
            return LogAsync(data, file);
        }

        public async Task LogAsync(string data, FileInfo file)
        {
            await Sync.WaitAsync().ConfigureAwait(false);
            try
            {
                file.Directory?.Create();
                await File.AppendAllTextAsync(file.FullName, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {data}{Environment.NewLine}").ConfigureAwait(false);
            }
            finally
            {
                Sync.Release();
            }
        }
    }
}
