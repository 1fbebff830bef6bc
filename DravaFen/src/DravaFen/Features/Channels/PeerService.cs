namespace DravaFen.Features.Channels
{
    /// <summary>
    /// The peer connections to remote channels, as the edge server and the presentation sources hold them.
    /// </summary>
    public class PeerService
    {
    }
}
