using System;

namespace SymeBex.Settings
{
    /// <summary>
    /// Marks a property that SavableObject writes to and reads from its settings file.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class Savable : Attribute
    {
        /// <summary>
        /// When set, the key uses this name instead of the property's.
        /// </summary>
        public string SaveAsName { get; set; }
    }
}
