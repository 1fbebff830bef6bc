using System;

namespace SoldeNia.Standard.Attributes
{
    /// <summary>
    /// Names the JsonConverter the settings store writes and reads this property with.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyConverterAttribute : Attribute
    {
        public PropertyConverterAttribute(Type converterType)
        {
            ConverterType = converterType;
        }

        public Type ConverterType { get; }
    }
}
