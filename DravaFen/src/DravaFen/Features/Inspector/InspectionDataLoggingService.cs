using Newtonsoft.Json;
using SymeBex.Communicators.DataTypes;
using SymeBex.Interfaces;
using System;
using System.IO;
using System.Threading.Tasks;

namespace DravaFen.Features.Inspector
{
    public class InspectionDataLoggingService
    {
        readonly ILogger logger;
        string path;
        bool isStarted;
        public string Path => path;

        public InspectionDataLoggingService(ILogger logger)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public void Start()
        {
            isStarted = true;
        }

        /// <summary>
        /// While started, appends data to the file at Path as one JSON object per line; a
        /// failed write goes to the logger.
        /// </summary>
        public async Task LogAsync(object data)
        {
            if (!isStarted || string.IsNullOrEmpty(path))
            {
                return;
            }

            try
            {
                await File.AppendAllTextAsync(path, JsonConvert.SerializeObject(data) + Environment.NewLine);
            }
            catch (Exception ex)
            {
                await logger.LogAsync($"Inspection data log {path}: {ex.Message}");
            }
        }
        /// <summary>
        /// Handler of the data inputs' DataReceived: each line is logged as it arrives.
        /// </summary>
        public async void DataReceived(object sender, string line) => await LogAsync(new CommunicationData(line));

        /// <summary>
        /// Stop only clears the started flag and leaves the path alone.
        /// </summary>
        public void Stop()
        {
            isStarted = false;
        }

        /// <summary>
        /// The path is stored without checks; null or empty is kept as given.
        /// </summary>
        public void SetPath(string path)
        {
            this.path = path;
        }
    }
}
