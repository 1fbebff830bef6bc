/*
 * Base for view models that persist their [Savable] public properties to an ISettingsService.
 * SaveSettings walks the properties by reflection and writes each marked one through Save, under a
 * key built from the SettingsID and optionally nested under ID. LoadSettings hands the same key
 * parts to SoldeNiaPropertySettings to read the values back. With no settings service, both
 * directions return without doing anything.
 */
using GalaSoft.MvvmLight;
using SymeBex.Interfaces;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace SoldeNia.Core.Desktop.Settings
{
    public class SavableObject : ObservableObject, ILoadable
    {
        protected readonly ISettingsService settings;
        private readonly IDispatcher dispatcher;
        /// <summary>
        /// When true, every key is placed under ID followed by a backslash.
        /// </summary>
        readonly bool nest;

        public SavableObject(ISettingsService settings, IDispatcher dispatcher, bool nest = false) : this(settings, string.Empty, dispatcher, nest)
        {
        }

        public SavableObject(ISettingsService settings, string id, IDispatcher dispatcher, bool nest = false) : this(settings, new SettingsID(id),dispatcher, nest)
        {

        }
        public SavableObject(ISettingsService settings, SettingsID id, IDispatcher dispatcher, bool nest = false)
        {
            this.settings = settings;
            this.SettingsID = id;
            this.dispatcher = dispatcher;
            this.nest = nest;
        }

        public string ID => SettingsID.ID;
        public SettingsID SettingsID { get; set; }

        public virtual async Task LoadSettingsAsync(string path)
        {
            // The store is opened at path first, so the load that follows reads from that file.
            settings?.Open(path, false);
            await LoadSettingsAsync();
        }
        public virtual async Task LoadSettingsAsync()
        {
            // Loading runs on a pool thread.
            await Task.Run(() => LoadSettings());
        }

        public virtual void SaveSettings()
        {
            var properties = GetType().GetProperties();

            void addToSave(PropertyInfo property)
            {
                var attributes = property.GetCustomAttributes(true).OfType<Savable>();
                if (attributes.FirstOrDefault() != null)
                {
                    Save(property.Name, property.GetValue(this));
                }
            }

            foreach (var property in properties)
            {
                addToSave(property);
            }
        }

        protected void Save<T>(string propertyName, T value)
        {
            // propertyName must name a public property of the runtime type, or GetProperty returns
            // null and this line throws.
            var attributes = GetType().GetProperty(propertyName).GetCustomAttributes(true).OfType<Savable>();
            var attribute = attributes.FirstOrDefault();
            if (settings == null || attribute == null)
                return;
            // A non-empty SaveAsName on the attribute replaces the property name in the key.
            string name = string.IsNullOrEmpty(attribute.SaveAsName) ? propertyName : attribute.SaveAsName;
            // Example: nest true, ID "Cam", Prefix "A_", Suffix "_Z" and property Format give the
            // key "Cam\A_FormatCam_Z".
            settings.Update((nest ? ID + "\\" : string.Empty) + SettingsID.Prefix + name + SettingsID.ID + SettingsID.Suffix, value);
        }

        private void LoadSettings()
        {
            if (settings == null)
                return;
            // Reads the keys Save writes: nesting and Prefix before the name, ID and Suffix after.
            SoldeNiaPropertySettings.LoadSettings(this, settings, dispatcher, (nest ? ID + "\\" : string.Empty) + SettingsID.Prefix, SettingsID.ID + SettingsID.Suffix);
        }
    }
}
