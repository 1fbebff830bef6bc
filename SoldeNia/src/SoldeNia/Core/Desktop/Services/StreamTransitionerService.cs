namespace SoldeNia.Core.Desktop.Services
{
    /// <summary>
    /// The transitioner of the stream area.
    /// </summary>
    public class StreamTransitionerService : TransitionerService
    {
    }
}
