namespace SymeBex
{
    /// <summary>
    /// The timer recording services time their work with.
    /// </summary>
    public class PrecisionTimer : System.Timers.Timer
    {
    }
}
