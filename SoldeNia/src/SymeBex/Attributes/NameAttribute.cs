using System;

namespace SymeBex.Attributes
{
    /// <summary>
    /// The name a constructor parameter is filled by: an IOCParameter of that name, or the
    /// instance registered under that key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class NameAttribute : Attribute
    {
        public NameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
