namespace SymeBex.Interfaces
{
    /// <summary>
    /// An item whose additions and changes are logged by its ILogDataContainer.
    /// </summary>
    public interface ILogData
    {
    }
}
