using System;

namespace SymeBex.Attributes
{
    /// <summary>
    /// Marks a method that may be called by a remote text command.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RemoteCommandAttribute : Attribute
    {
    }
}
