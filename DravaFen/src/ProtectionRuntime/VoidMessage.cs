/*
 * Declares an empty message type that GetMessageKind maps to its own tag.
 */
namespace ProtectionRuntime
{
    public class VoidMessage
    {
    }
}
