using Newtonsoft.Json;
using System;

namespace SymeBex.Converters
{
    /// <summary>
    /// Saves a value left at its default (an empty size, a frame rate of 0) as "Auto", the
    /// automatic choice, and reads "Auto" back as that default.
    /// </summary>
    public class AutoSettingConverter : JsonConverter
    {
        const string Auto = "Auto";

        public override bool CanConvert(Type objectType) => objectType.IsValueType;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null || value.Equals(Activator.CreateInstance(value.GetType())))
                writer.WriteValue(Auto);
            else
                serializer.Serialize(writer, value);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.String && (string)reader.Value == Auto)
                return Activator.CreateInstance(objectType);
            return serializer.Deserialize(reader, objectType);
        }
    }
}
