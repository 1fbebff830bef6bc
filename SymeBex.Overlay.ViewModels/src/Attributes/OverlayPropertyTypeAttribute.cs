using System;
using SymeBex.Overlay.Enums;

namespace SymeBex.Overlay.Attributes
{
    /// <summary>
    /// Marks an overlay property whose changes are sent to the char-gen item, and says what it sets.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class OverlayPropertyTypeAttribute : Attribute
    {
        public OverlayPropertyTypeAttribute(OverlayPropertyTypes propertyType)
        {
            PropertyType = propertyType;
        }

        public OverlayPropertyTypes PropertyType { get; }
    }
}
