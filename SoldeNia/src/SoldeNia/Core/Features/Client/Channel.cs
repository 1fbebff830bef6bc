namespace SoldeNia.Core.Features.Client
{
    /// <summary>
    /// One channel of a cloud presentation that a presentation input can play.
    /// </summary>
    public class Channel
    {
    }
}
