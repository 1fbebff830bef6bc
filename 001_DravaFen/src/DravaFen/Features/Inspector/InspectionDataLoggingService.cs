using Inspector.Features.Results.Models;
using Newtonsoft.Json;
using SymeBex.Interfaces;
using System.IO;

namespace DravaFen.Features.Inspector
{
    public class InspectionDataLoggingService
    {
        readonly ILogger logger;
        string path;
        bool isStarted;
        public string Path => path;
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
