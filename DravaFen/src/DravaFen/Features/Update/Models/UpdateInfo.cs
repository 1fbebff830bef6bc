namespace DravaFen.Features.Update.Models
{
    /// <summary>
    /// The version.json of a storage container: the newest version and the zip file that holds it.
    /// </summary>
    public class UpdateInfo
    {
        public string Version { get; set; }
        public string File { get; set; }
    }
}
