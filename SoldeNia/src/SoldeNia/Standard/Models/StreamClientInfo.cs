namespace SoldeNia.Standard.Models
{
    /// <summary>
    /// A stream client handed out by the activation server.
    /// </summary>
    public class StreamClientInfo
    {
        /// <summary>
        /// Stands for "no stream client yet".
        /// </summary>
        public static StreamClientInfo Empty { get; } = new StreamClientInfo();
    }
}
