using Newtonsoft.Json;
using SymeBex.Settings.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace SymeBex.Settings
{
    /// <summary>
    /// A settings file in XML under a "SoldeNia" root. A key "A\B" is element B inside element
    /// A; values are kept as invariant text (JSON for types with no text converter). Every
    /// change is written to the file at once.
    /// </summary>
    public class SubCXDoc : ISettingsService
    {
        const string RootName = "SoldeNia";
        readonly object sync = new object();
        XDocument document;

        public SubCXDoc(string fileName, bool clear)
        {
            Open(fileName, clear);
        }

        public string FileName { get; private set; }

        /// <summary>
        /// Reads the file, or starts an empty one when it does not exist or clear is set.
        /// </summary>
        public void Open(string path, bool clear)
        {
            lock (sync)
            {
                FileName = path;
                document = !clear && File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement(RootName));
            }
        }

        public void Update(string key, object value)
        {
            Update(key, value, null, true);
        }

        /// <summary>
        /// Sets the value (left as it is when null) and the given attributes of the key's entry,
        /// creating it when missing; save writes the file.
        /// </summary>
        public void Update(string key, object value, Dictionary<string, string> attributes, bool save)
        {
            lock (sync)
            {
                var element = document.Root;
                foreach (var name in key.Split('\\').Select(XmlConvert.EncodeLocalName))
                {
                    var child = element.Element(name);
                    if (child == null)
                        element.Add(child = new XElement(name));
                    element = child;
                }
                if (value != null)
                    element.Value = ToText(value);
                foreach (var attribute in attributes ?? new Dictionary<string, string>())
                    element.SetAttributeValue(attribute.Key, attribute.Value);
                if (save)
                    Save();
            }
        }

        public bool TryLoad<T>(string key, out T value)
        {
            value = default;
            lock (sync)
            {
                var element = Find(key);
                // An entry that never had a value (saved as null, or a parent) loads nothing.
                if (element == null || element.HasElements || element.IsEmpty)
                    return false;
                var converter = TypeDescriptor.GetConverter(typeof(T));
                value = converter.CanConvertFrom(typeof(string))
                    ? (T)converter.ConvertFromInvariantString(element.Value)
                    : JsonConvert.DeserializeObject<T>(element.Value);
                return true;
            }
        }

        /// <summary>
        /// The entries directly inside the parent (the root when parent is "SoldeNia"), in file
        /// order.
        /// </summary>
        public IEnumerable<SettingsItem> LoadAll(string parent)
        {
            lock (sync)
            {
                var element = parent == RootName ? document.Root : Find(parent);
                if (element == null)
                    return Enumerable.Empty<SettingsItem>();
                return element.Elements().Select(e => new SettingsItem(
                    XmlConvert.DecodeName(e.Name.LocalName),
                    e.HasElements ? null : e.Value,
                    e.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value))).ToList();
            }
        }

        /// <summary>
        /// Moves a top-level entry to the start of the file.
        /// </summary>
        public void MoveToTop(string key)
        {
            Move(key, true);
        }

        /// <summary>
        /// Moves a top-level entry to the end of the file.
        /// </summary>
        public void MoveToBottom(string key)
        {
            Move(key, false);
        }

        private void Move(string key, bool toTop)
        {
            lock (sync)
            {
                var element = document.Root.Element(XmlConvert.EncodeLocalName(key));
                if (element == null)
                    return;
                element.Remove();
                if (toTop)
                    document.Root.AddFirst(element);
                else
                    document.Root.Add(element);
                Save();
            }
        }

        private XElement Find(string key)
        {
            var element = document.Root;
            foreach (var name in key.Split('\\').Select(XmlConvert.EncodeLocalName))
            {
                element = element.Element(name);
                if (element == null)
                    return null;
            }
            return element;
        }

        private void Save()
        {
            if (string.IsNullOrEmpty(FileName))
                return;
            var directory = Path.GetDirectoryName(Path.GetFullPath(FileName));
            Directory.CreateDirectory(directory);
            document.Save(FileName);
        }

        private static string ToText(object value)
        {
            var converter = TypeDescriptor.GetConverter(value.GetType());
            return converter.CanConvertTo(typeof(string)) && converter.CanConvertFrom(typeof(string))
                ? converter.ConvertToInvariantString(value)
                : JsonConvert.SerializeObject(value);
        }
    }
}
