using System.Collections.Generic;

namespace SoldeNia.Core.Models
{
    /// <summary>
    /// A capture card and the video formats each of its inputs offers.
    /// </summary>
    public class CaptureCardDescription
    {
        public CaptureCardDescription(string name, Dictionary<string, IEnumerable<string>> formats)
        {
            Name = name;
            Formats = formats;
        }

        public string Name { get; }

        public Dictionary<string, IEnumerable<string>> Formats { get; }
    }
}
