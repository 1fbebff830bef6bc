namespace SymeBex.Enums
{
    /// <summary>
    /// Ready is the idle state a recorder starts in; Default names the same state.
    /// </summary>
    public enum RecordingStates
    {
        Ready = 0,
        Default = Ready,
        Starting,
        Recording,
        Stopping,
    }
}
