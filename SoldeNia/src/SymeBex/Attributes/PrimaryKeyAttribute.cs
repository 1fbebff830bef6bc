using System;

namespace SymeBex.Attributes
{
    /// <summary>
    /// Marks the property that tells stored objects of one type apart.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }
}
