namespace SoldeNia.Core.Models
{
    /// <summary>
    /// One of the servers a stream can be sent to.
    /// </summary>
    public class ServerId
    {
    }
}
