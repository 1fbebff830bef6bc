using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using SoldeNia.Standard.Attributes;
using SoldeNia.Standard.Interfaces;
using SymeBex.Attributes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace SoldeNia.Standard.Services
{
    /// <summary>
    /// Keeps objects in one JSON file, listed under their type's name and told apart by their
    /// [PrimaryKey] property (one object per type when it has none). Properties with a
    /// [PropertyConverter] are written with that converter. Every change is written at once.
    /// </summary>
    public class JsonCRUD : ICRUD
    {
        private readonly object sync = new object();
        private readonly string path;
        private readonly JObject store;
        private readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ContractResolver = new PropertyConverterResolver(),
        });

        public JsonCRUD(string path)
        {
            this.path = path;
            store = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }

        public IEnumerable<T> ReadAll<T>()
        {
            lock (sync)
            {
                return Entries(typeof(T)).Select(e => e.ToObject<T>(serializer)).ToList();
            }
        }

        public void Update<T>(T item)
        {
            lock (sync)
            {
                var entries = Entries(item.GetType());
                var entry = JObject.FromObject(item, serializer);
                var existing = Find(entries, item.GetType(), entry);
                if (existing != null)
                    existing.Replace(entry);
                else
                    entries.Add(entry);
                Write();
            }
        }

        public void Delete<T>(T item)
        {
            lock (sync)
            {
                var entries = Entries(item.GetType());
                Find(entries, item.GetType(), JObject.FromObject(item, serializer))?.Remove();
                Write();
            }
        }

        private JArray Entries(Type type)
        {
            if (!(store[type.FullName] is JArray entries))
                store[type.FullName] = entries = new JArray();
            return entries;
        }

        private static JToken Find(JArray entries, Type type, JObject entry)
        {
            var key = type.GetProperties().FirstOrDefault(p => p.GetCustomAttribute<PrimaryKeyAttribute>() != null)?.Name;
            return key == null
                ? entries.FirstOrDefault()
                : entries.FirstOrDefault(e => JToken.DeepEquals(e[key], entry[key]));
        }

        private void Write()
        {
            var directory = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(directory);
            File.WriteAllText(path, store.ToString());
        }

        private class PropertyConverterResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                var converter = member.GetCustomAttribute<PropertyConverterAttribute>();
                if (converter != null)
                    property.Converter = (JsonConverter)Activator.CreateInstance(converter.ConverterType);
                return property;
            }
        }
    }
}
