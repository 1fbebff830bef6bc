using Newtonsoft.Json;
using System;
using System.Text.RegularExpressions;

namespace SymeBex.Converters
{
    /// <summary>
    /// Saves a regular expression as its pattern; a saved pattern that is no longer a valid
    /// regular expression is read back as null.
    /// </summary>
    public class StringToRegex : JsonConverter<string>
    {
        public override void WriteJson(JsonWriter writer, string value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }

        public override string ReadJson(JsonReader reader, Type objectType, string existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var pattern = reader.Value as string;
            if (pattern == null)
                return null;
            try
            {
                return new Regex(pattern).ToString();
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}
