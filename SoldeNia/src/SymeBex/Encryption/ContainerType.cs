namespace SymeBex.Encryption
{
    /// <summary>
    /// The kind of a CodeMeter licence container.
    /// </summary>
    public enum ContainerType
    {
        Unknown,
        CmAct,
        CmStick,
        CmCloud
    }
}
