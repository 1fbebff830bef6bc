namespace SymeBex.Messaging.Models
{
    public enum MessageTypes
    {
        Debug,
        Error,
        Load,
    }
}
