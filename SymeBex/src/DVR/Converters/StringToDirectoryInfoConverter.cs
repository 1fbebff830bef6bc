using Newtonsoft.Json;
using System;
using System.IO;

namespace SymeBex.DVR.Converters
{
    /// <summary>
    /// Keeps a DirectoryInfo setting as its full path, and null as null.
    /// </summary>
    public class StringToDirectoryInfoConverter : JsonConverter<DirectoryInfo>
    {
        public override DirectoryInfo ReadJson(JsonReader reader, Type objectType, DirectoryInfo existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var path = reader.Value as string;

            return string.IsNullOrEmpty(path) ? null : new DirectoryInfo(path);
        }

        public override void WriteJson(JsonWriter writer, DirectoryInfo value, JsonSerializer serializer)
        {
            writer.WriteValue(value?.FullName);
        }
    }
}
