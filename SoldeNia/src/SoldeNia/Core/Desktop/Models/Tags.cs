namespace SoldeNia.Core.Desktop.Models
{
    /// <summary>
    /// A named piece of a file-name template, such as "Date(${yyyy})".
    /// </summary>
    public class Tags
    {
        public Tags(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }

        public string Value { get; }

        /// <summary>
        /// The template token for a tag name, which FilesFolders.ParseFilename fills in: "yyyy"
        /// gives "${yyyy}".
        /// </summary>
        public static string GetTag(string name)
        {
            return "${" + name + "}";
        }
    }
}
