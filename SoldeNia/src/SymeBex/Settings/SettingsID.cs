namespace SymeBex.Settings
{
    /// <summary>
    /// The id a savable object's keys are built from: Prefix + name + ID + Suffix.
    /// </summary>
    public class SettingsID
    {
        public SettingsID(string id, string prefix = "", string suffix = "")
        {
            ID = id ?? string.Empty;
            Prefix = prefix ?? string.Empty;
            Suffix = suffix ?? string.Empty;
        }

        public string ID { get; set; }

        public string Prefix { get; set; }

        public string Suffix { get; set; }

        public static implicit operator string(SettingsID id) => id?.ID;

        public static implicit operator SettingsID(string id) => new SettingsID(id);

        public override string ToString() => ID;
    }
}
