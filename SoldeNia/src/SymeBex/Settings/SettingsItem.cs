using System.Collections.Generic;

namespace SymeBex.Settings
{
    /// <summary>
    /// One entry of a settings file: its name, its text and its attributes.
    /// </summary>
    public class SettingsItem
    {
        public SettingsItem(string name, string value, Dictionary<string, string> attributes)
        {
            Name = name;
            Value = value;
            Attributes = attributes;
        }

        public string Name { get; }

        public string Value { get; }

        public Dictionary<string, string> Attributes { get; }
    }
}
